/*
 * Runs the sample program's runTests with the working directory set to the folder that holds
 * images, restoring the old directory in finally. The captured output is split at each "Scanning
 * File: " header. Each part is matched in order against Expected: file name, outcome marker,
 * number of Barcode lines, and each barcode's text.
 */
using System;
using System.IO;
using System.Linq;
using SELTANIA.Vision.PDF417;
using Xunit;

namespace SELTANIA.Vision.Tests
{
    public class SampleProgramTests
    {
        /// <summary>
        /// Markers each part must contain. Plain also pins the newline before the Barcode line.
        /// </summary>
        const string Plain = "\nBarcode  found Value", Corrected = "errors corrected", Failed = "CONTAINS ERRORS";

        // picture, outcome, then the texts of its barcodes from index 3 on
        static readonly string[][] Expected = {
            new[] { "macropdf.jpg", Plain, "ro PDF417 segment 3 of 4" },
            new[] { "pdf2_180.jpg", Plain, Pictures.PDF2.Substring(3) },
            new[] { "pdf2_270.jpg", Plain, Pictures.PDF2.Substring(3) },
            new[] { "pdf2_90.jpg", Plain, Pictures.PDF2.Substring(3) },
            new[] { "pdf8.jpg", Plain, "l narrow symbol, few columns" },
            new[] { "pdf7.jpg", Plain, "h error correction level" },
            new[] { "pdf6.jpg", Plain, "lo, world! (lower case; punctuation?) {a|b} @home" },
            new[] { "pdf5.png", Plain, "15926535897932384626433832795028841971693993751" },
            new[] { "pdf4.png", Plain, new string(Enumerable.Range(3, 37).Select(i => (char)(90 + i * 4)).ToArray()) },
            new[] { "pdf3.jpg", Plain, "m A12 qty 7, 20240315 lot 88001234567890 batch B" },
            new[] { "pdf2.jpg", Plain, Pictures.PDF2.Substring(3) },
            new[] { "PDF417_1.png", Plain, "ll symbol 2px" },
            new[] { "pdf2_corrupt3.jpg", Failed },
            new[] { "pdf2_corrupt2.jpg", Corrected, Pictures.PDF2.Substring(3) },
            new[] { "pdf2_corrupt.jpg", Corrected, Pictures.PDF2.Substring(3) },
            new[] { "pdfbig.jpg", Plain, string.Concat(Enumerable.Range(1, 8).Select(i => "Line " + i + " of a large PDF417 symbol with several hundred characters. ")).Substring(3) },
            new[] { "pdf_multiple.png", Plain, "st symbol of three", "ond symbol 4455667788990011", "rd symbol of three" },
            new[] { "pdf417scan.jpg", Plain, "nned PDF417 label 2024-03-15 ref 7781" },
        };

        [Fact]
        public void RunTestsPrintsTheOutcomeOfEveryPicture()
        {
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Pictures.Root());
            string output;
            // Newlines are normalised to \n so the markers and texts below hold on any platform.
            try { output = Pictures.Capture(() => new PDF417Sample().runTests()).Replace(Environment.NewLine, "\n"); }
            finally { Directory.SetCurrentDirectory(cwd); }

            // The text before the first header is skipped, so parts[i] lines up with Expected[i].
            string[] parts = output.Split(new[] { "Scanning File: " }, StringSplitOptions.None).Skip(1).ToArray();
            Assert.Equal(Expected.Length, parts.Length);
            for (int i = 0; i < parts.Length; i++) {
                string[] e = Expected[i];
                Assert.StartsWith(e[0] + "\n", parts[i]);
                Assert.DoesNotContain(" at ", parts[i]);
                // One Barcode line is expected per text after index 1, with a minimum of 1,
                // because the failed picture has no text but still prints a line. Splitting gives
                // one more piece than there are matches.
                Assert.Equal(Math.Max(1, e.Length - 2), parts[i].Split(new[] { "\nBarcode " }, StringSplitOptions.None).Length - 1);
                Assert.Contains(e[1], parts[i]);
                // Each text must end its line, so a prefix of a longer value does not pass.
                foreach (string text in e.Skip(2)) Assert.Contains(text + "\n", parts[i]);
            }
            // The Macro PDF fields of macropdf.jpg, the first part, must print in this order and
            // layout.
            Assert.Contains("Segment index: 00002\n     Segment file Id 17-53\n     Segment total count: 00004\n     Filename: invoice.txt\n" +
                "     File size: 0000012345\n     TimeStamp: 1700000000\n     Sender: SELTANIA\n     Adresse: Accounts\n", parts[0]);
            Assert.EndsWith("END.\n", output);
        }
    }
}
