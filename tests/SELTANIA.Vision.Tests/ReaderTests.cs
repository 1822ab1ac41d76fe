/*
 * Reads the committed PDF417 pictures end to end through PDF417Reader: rotated copies, several
 * symbols in one picture, Macro PDF fields, damaged files, and pdf2.jpg damaged in memory. Texts
 * are compared from index 3 on through Pictures.Text. GetConfidence tells repaired symbols, above
 * 0, from those past repair, below 0. ReadPdf2 loads the picture, lets the test paint over it, and
 * expects exactly one result.
 */
using System;
using System.Drawing;
using System.Linq;
using SELTANIA.Vision.PDF417;
using Xunit;

namespace SELTANIA.Vision.Tests
{
    public class ReaderTests
    {
        [Fact]
        public void TheFourOrientationsGiveTheSameText()
        {
            foreach (string name in new[] { "pdf2.jpg", "pdf2_90.jpg", "pdf2_180.jpg", "pdf2_270.jpg" }) {
                PDF417Data[] r = Pictures.Read(name);
                Assert.Single(r);
                Assert.Equal(Pictures.PDF2.Substring(3), Pictures.Text(r[0]));
                // The length check still covers the first three values that Pictures.Text leaves
                // out.
                Assert.Equal(Pictures.PDF2.Length, r[0].GetValue().Length);
            }
        }

        [Fact]
        public void SeveralSymbolsGiveOneResultEach()
        {
            // Sorted, because the order in which the reader finds the symbols is not checked.
            string[] texts = Pictures.Read("pdf_multiple.png").Select(Pictures.Text).OrderBy(t => t).ToArray();
            Assert.Equal(new[] { "ond symbol 4455667788990011", "rd symbol of three", "st symbol of three" }, texts);
        }

        [Fact]
        public void MacroPdfFieldsComeBack()
        {
            PDF417Data d = Pictures.Read("macropdf.jpg").Single();
            Assert.Equal("00002", d.GetMacroPDFField(PDF417Data.MACROPDF_SEGMENT));
            Assert.Equal("17-53", d.GetMacroPDFField(PDF417Data.MACROPDF_FILEID));
            Assert.Equal("00004", d.GetMacroPDFField(PDF417Data.MACROPDF_SEGMENT_COUNT));
            Assert.Equal("invoice.txt", d.GetMacroPDFField(PDF417Data.MACROPDF_FILENAME));
            Assert.Equal("0000012345", d.GetMacroPDFField(PDF417Data.MACROPDF_FILESIZE));
            Assert.Equal("1700000000", d.GetMacroPDFField(PDF417Data.MACROPDF_TIMESTAMP));
            Assert.Equal("SELTANIA", d.GetMacroPDFField(PDF417Data.MACROPDF_SENDER));
            Assert.Equal("Accounts", d.GetMacroPDFField(PDF417Data.MACROPDF_ADRESSEE));
            // A field the symbol lacks and an index past the known fields both come back null.
            Assert.Null(d.GetMacroPDFField(PDF417Data.MACROPDF_CHECKSUM));
            Assert.Null(d.GetMacroPDFField(9));
            Assert.Equal("ro PDF417 segment 3 of 4", Pictures.Text(d));
        }

        [Fact]
        public void DamagedSymbolsAreRepairedOrReportedPastRepair()
        {
            foreach (string name in new[] { "pdf2_corrupt.jpg", "pdf2_corrupt2.jpg" }) {
                PDF417Data d = Pictures.Read(name).Single();
                Assert.True(d.GetConfidence() > 0, name);
                Assert.Equal(Pictures.PDF2.Substring(3), Pictures.Text(d));
            }
            PDF417Data broken = Pictures.Read("pdf2_corrupt3.jpg").Single();
            Assert.True(broken.GetConfidence() < 0);
            // A symbol past repair still gives a result, only with the wrong text.
            Assert.NotEqual(Pictures.PDF2.Substring(3), Pictures.Text(broken));
        }

        // pdf2.jpg: 3 pixels a module; 12 rows of 12 pixels from y = 30; the left row indicator at x = 81..131
        static PDF417Data ReadPdf2(Action<Bitmap> damage)
        {
            Bitmap b = Pictures.Load("pdf2.jpg");
            damage(b);
            // Single fails the test unless the damaged picture still gives exactly one symbol.
            return new PDF417Reader().Read(new RImage(b)).Single();
        }

        static void Paint(Bitmap b, Color c, int x, int y, int w, int h)
        {
            // Paints pixel by pixel, x across and y down, so w and h are in pixels: 3 x 12 is one
            // module by one row.
            for (int i = x; i < x + w; i++)
                for (int j = y; j < y + h; j++) b.SetPixel(i, j, c);
        }

        [Fact]
        public void AnUnreadableRowIndicatorOrANoisyScanLineSpoilsNoOtherRow()
        {
            // rows 3 and 9: the indicator's fourth bar one module to the right, a pattern of no codeword
            PDF417Data d = ReadPdf2(b => {
                // Row 3 begins at y = 30 + 3 * 12 = 66, and row 9 at 30 + 9 * 12 = 138.
                Paint(b, Color.White, 111, 66, 3, 12);
                Paint(b, Color.Black, 126, 66, 3, 12);
                Paint(b, Color.White, 120, 138, 3, 12);
                Paint(b, Color.Black, 126, 138, 3, 12);
            });
            Assert.True(d.GetConfidence() > 0);
            Assert.Equal(Pictures.PDF2.Substring(3), Pictures.Text(d));

            // one line of pixels that change colour at every pixel
            d = ReadPdf2(b => { for (int x = 100; x < 420; x++) b.SetPixel(x, 60, x % 2 == 0 ? Color.Black : Color.White); });
            // Row 2 spans y = 54..65, so only the scan at y = 60 in that row is noisy, and the
            // whole text must still come back.
            Assert.Equal(Pictures.PDF2.Substring(3), Pictures.Text(d));
        }
    }
}
