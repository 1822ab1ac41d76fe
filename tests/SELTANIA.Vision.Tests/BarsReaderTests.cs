/*
 * Checks how BarsReader turns a found bar pattern into widths, using the sample PDF417 picture and
 * some drawn bars. FindBars vectorizes a thresholded image and runs Barcode1DFinder with minbars 4
 * and supportBrokenBars off. Each test then passes the Barcode1DObject results to
 * convertBarsToWidths with the area, central-line or histogram algorithm. The second test also
 * measures connected regions from a seed point and exports a found barcode as a PNG.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using SELTANIA.Vision.Recognition;
using SELTANIA.Vision.Util;
using Xunit;

namespace SELTANIA.Vision.Tests
{
    public class BarsReaderTests
    {
        // as PDF417Reader.FindPDF417 finds the start and stop patterns
        static Vector FindBars(RImage image)
        {
            VectorizedImage vi = new PAVectorizer().vectorize(image);
            Barcode1DFinder finder = new Barcode1DFinder(null);
            finder.minbars = 4;
            finder.supportBrokenBars = false;
            return finder.findBarcodes(vi, image, true);
        }

        [Fact]
        public void AreasAndCentralLineGiveTheWidthsOfTheStartAndStopPatterns()
        {
            RImage image = ImageTools.toBackWhite(new RImage(Pictures.Load("pdf2.jpg")));
            BarsReader reader = new BarsReader(null);
            string oldDebugFile = "c:\\a\\scanline.png";
            // The debug file is deleted first, so its absence after the loop shows that no width
            // conversion wrote it while debug is off.
            File.Delete(oldDebugFile);
            double[] start = null, stop = null, startAreas = null;
            foreach (Barcode1DObject bc in FindBars(image)) {
                double[] areas = reader.convertBarsToWidths(BarsReader.ALG_AREAS, image, bc);
                // The area algorithm gives one width for every bar and every gap between two bars,
                // so n bars give 2n - 1 widths.
                Assert.Equal(bc.bars.size() * 2 - 1, areas.Length);
                double[] line = reader.convertBarsToWidths(BarsReader.ALG_LINE, image, bc);
                // The central line gives whole module counts, with the narrowest element scaled to
                // 1.
                Assert.Equal(1, line.Min());
                Assert.All(line, w => Assert.Equal(Math.Round(w), w));
                // Results are told apart by their first width: 8 for the start pattern and 7 for
                // the stop pattern. Other found bars are not checked further.
                if (line[0] == 8) { start = line; startAreas = areas; }
                if (line[0] == 7) stop = line;
            }
            Assert.False(File.Exists(oldDebugFile), "the central line is saved outside debug mode");
            Assert.Equal(new double[] { 8, 1, 1, 1, 1, 1, 1, 3 }, start.Take(8));
            Assert.Equal(new double[] { 7, 1, 1, 3, 1, 1, 1, 2, 1 }, stop);
            // Area widths are in pixels, so each is divided by the second width, a one-module gap,
            // and then rounded. For example, with 3-pixel modules, 24 / 3 gives 8.
            double module = startAreas[1];
            Assert.Equal(new double[] { 8, 1, 1, 1, 1, 1, 1 }, startAreas.Take(7).Select(w => Math.Round(w / module)));
        }

        [Fact]
        public void AreaSizeHistogramProfileAndPngExport()
        {
            BarsReader reader = new BarsReader(null);

            // a 10 x 40 bar, and a block that touches its corner only: not of the same area; a 10 x 20 bar on the left edge
            Bitmap bars = new Bitmap(100, 100);
            using (Graphics g = Graphics.FromImage(bars)) {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, 20, 20, 10, 40);
                g.FillRectangle(Brushes.Black, 30, 60, 5, 5);
                g.FillRectangle(Brushes.Black, 0, 70, 10, 20);
            }
            // The count shows the walk joins side neighbours only: the 10 x 40 bar gives 400,
            // without the 25 pixels of the corner block. The left-edge bar gives 10 x 20 = 200.
            Assert.Equal(400, reader.getAreaSize(ImageTools.toBackWhite(new RImage(bars)), new RPoint(25, 30), RImage.FOREGROUND));
            Assert.Equal(200, reader.getAreaSize(ImageTools.toBackWhite(new RImage(bars)), new RPoint(5, 80), RImage.FOREGROUND));

            Bitmap picture = Pictures.Load("pdf2.jpg");
            RImage image = ImageTools.toBackWhite(new RImage(picture));
            Barcode1DObject bc = (Barcode1DObject)FindBars(image).elementAt(0);
            double[] widths = null;
            // The histogram algorithm prints its profile to the console and returns null, so the
            // test captures the output and checks only for the separator.
            string profile = Pictures.Capture(() => widths = reader.convertBarsToWidths(BarsReader.ALG_HISTOGRAM, image, bc));
            Assert.Null(widths);
            Assert.Contains(" , ", profile);

            string file = Path.Combine(Path.GetTempPath(), "bars.png");
            File.Delete(file);
            bc.exportToPNG(file, picture);
            using (Bitmap png = new Bitmap(file)) {
                Assert.Equal(ImageFormat.Png.Guid, png.RawFormat.Guid);
                RPoint middle = bc.getBarsArray()[0].getMiddlePoint();
                // The exported PNG paints the first bar green at its middle point, over the
                // picture passed in.
                Assert.Equal(Color.Green.ToArgb(), png.GetPixel((int)middle.x, (int)middle.y).ToArgb());
            }
        }
    }
}
