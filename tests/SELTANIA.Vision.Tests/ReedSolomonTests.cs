/*
 * Checks PDF417RS.Decode on one level-1 word of four data and four error-correction codewords.
 * Decode repairs rec in place and returns the number of codewords it fixed, or -1 past repair.
 */
using SELTANIA.Vision.Barcode.PDF417.RS;
using Xunit;

namespace SELTANIA.Vision.Tests
{
    public class ReedSolomonTests
    {
        // four data codewords and their four error correction codewords (level 1)
        static readonly int[] Good = { 4, 453, 179, 430, 42, 163, 389, 686 };

        static int Decode(int[] errors, out int[] rec)
        {
            rec = (int[])Good.Clone();
            // Adding 100 mod 929 always changes the codeword: 686 becomes 786, and 889 would
            // become 60.
            foreach (int i in errors) rec[i] = (rec[i] + 100) % 929;
            return new PDF417RS().Decode(rec, 4);
        }

        [Fact]
        public void RepairsUpToHalfTheEcCodewordsAndGivesUpPastThat()
        {
            int[] rec;
            Assert.Equal(0, Decode(new int[0], out rec));
            Assert.Equal(1, Decode(new[] { 1 }, out rec));
            Assert.Equal(Good, rec);
            Assert.Equal(2, Decode(new[] { 0, 6 }, out rec));
            Assert.Equal(Good, rec);
            Assert.Equal(1, Decode(new[] { 7 }, out rec));
            Assert.Equal(Good, rec);
            Assert.Equal(2, Decode(new[] { 2, 7 }, out rec));
            Assert.Equal(Good, rec);
            // Four error-correction codewords repair at most two errors, so three or four give -1.
            Assert.Equal(-1, Decode(new[] { 0, 2, 5 }, out rec));
            // past repair, with a root of the error locator that points outside the word
            Assert.Equal(-1, Decode(new[] { 0, 1, 2 }, out rec));
            Assert.Equal(-1, Decode(new[] { 1, 3, 4, 6 }, out rec));
        }
    }
}
