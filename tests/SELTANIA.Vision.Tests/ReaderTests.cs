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
                Assert.Equal(Pictures.PDF2.Length, r[0].GetValue().Length);
            }
        }

        [Fact]
        public void SeveralSymbolsGiveOneResultEach()
        {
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
            Assert.NotEqual(Pictures.PDF2.Substring(3), Pictures.Text(broken));
        }
    }
}
