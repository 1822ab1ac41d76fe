using SELTANIA.Vision.Barcode.PDF417;
using Xunit;

namespace SELTANIA.Vision.Tests
{
    public class CodewordDecoderTests
    {
        [Fact]
        public void DecodeGivesBackTextNumericAndByteCompaction()
        {
            // "PDF" in text, 902 and 1234567890123 in numeric, 901 and two bytes, 900 and "OK" in text
            int[] cws = { 14, 453, 179, 902, 17, 110, 836, 811, 223, 901, 200, 65, 900, 430 };
            string s = "";
            foreach (int c in new PDF417CWDecoder().Decode(cws)) s += (char)c;
            Assert.Equal("PDF1234567890123" + (char)200 + "AOK", s);
        }

        [Fact]
        public void MainRunsItsSelfCheckToTheEnd()
        {
            string output = Pictures.Capture(() => PDF417CWDecoder.main(new string[0]));
            string nl = System.Environment.NewLine;
            Assert.StartsWith("result = " + nl + ", 65" + nl + ", 66" + nl + ", 67" + nl, output);
            Assert.DoesNotContain(" at ", output);
        }
    }
}
