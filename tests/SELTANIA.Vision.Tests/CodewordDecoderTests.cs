using System.Threading.Tasks;
using SELTANIA.Vision.Barcode.PDF417;
using SELTANIA.Vision.PDF417;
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
            // The first codeword equals the total number of codewords, itself included.
            Assert.Equal("PDF1234567890123" + (char)200 + "AOK", Text(new PDF417CWDecoder(), cws));
        }

        static string Text(PDF417CWDecoder d, int[] cws)
        {
            string s = "";
            // Each decoded value becomes one char, so byte 252 appears as ü.
            foreach (int c in d.Decode(cws)) s += (char)c;
            return s;
        }

        [Fact]
        public void ByteRunOf924StopsAtTheNextModeAndTextHoldsTheGraveAccent()
        {
            // "Grüße!" as six bytes in five codewords, then text "OK", or a Macro block (segment 1, file id 123)
            Assert.Equal("Grüße!OK", Text(new PDF417CWDecoder(), new[] { 9, 924, 119, 662, 859, 614, 89, 900, 430 }));
            // The same decoder is kept so macroPDFFields can be read after Decode.
            PDF417CWDecoder d = new PDF417CWDecoder();
            Assert.Equal("Grüße!", Text(d, new[] { 11, 924, 119, 662, 859, 614, 89, 928, 111, 101, 123 }));
            // The segment index is zero-padded to five digits.
            Assert.Equal("00001", d.macroPDFFields[PDF417Data.MACROPDF_SEGMENT]);
            Assert.Equal("123", d.macroPDFFields[PDF417Data.MACROPDF_FILEID]);
            Assert.Equal("~`|^\\_", Text(new PDF417CWDecoder(), new[] { 7, 879, 878, 891, 864, 755, 239 }));
        }

        [Fact]
        public void TextGoesOnAfterReaderInitialisationOrAMacroTerminatorAndKeepsShiftedBytesOver127()
        {
            // 921 then "AB"; "AB", 922 then "AB": each decode must end
            string[] texts = new string[2];
            // The 10-second wait makes a decode that never ends fail instead of hanging the run.
            Assert.True(Task.Run(() => {
                texts[0] = Text(new PDF417CWDecoder(), new[] { 3, 921, 1 });
                texts[1] = Text(new PDF417CWDecoder(), new[] { 4, 1, 922, 1 });
            }).Wait(10000), "Decode does not end");
            // Text after 921 or 922 is still decoded.
            Assert.Equal(new[] { "AB", "ABAB" }, texts);

            // "AB" and 913 with the byte 252, in the text and in a Macro file name
            PDF417CWDecoder d = new PDF417CWDecoder();
            Assert.Equal("ABü", Text(d, new[] { 13, 1, 913, 252, 928, 111, 101, 123, 923, 0, 1, 913, 252 }));
            Assert.Equal("ABü", d.macroPDFFields[PDF417Data.MACROPDF_FILENAME]);
        }

        [Fact]
        public void MainRunsItsSelfCheckToTheEnd()
        {
            string output = Pictures.Capture(() => PDF417CWDecoder.main(new string[0]));
            string nl = System.Environment.NewLine;
            Assert.StartsWith("result = " + nl + ", 65" + nl + ", 66" + nl + ", 67" + nl, output);
            // " at " would appear in a printed stack trace.
            Assert.DoesNotContain(" at ", output);
        }
    }
}
