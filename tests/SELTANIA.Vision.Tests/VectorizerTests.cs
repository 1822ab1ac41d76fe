/*
 * Checks the vectorizers on small drawn pictures. PAVectorizer turns each thresholded bar into an
 * ImageObject with an area, a perimeter and a getPA line. Vectorizer traces a thin drawn line into
 * one Line. VectorizedImage exports draw lines over a back image as PNG or JPEG. Bars builds the
 * three-bar picture that these tests and the debugger test share.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SELTANIA.Vision.Recognition;
using SELTANIA.Vision.Util;
using Xunit;

namespace SELTANIA.Vision.Tests
{
    public class VectorizerTests
    {
        // three dark bars, 6 x 50 pixels, on white
        internal static Bitmap Bars()
        {
            Bitmap b = new Bitmap(100, 80, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(b)) {
                g.Clear(Color.White);
                // Bars start at x = 20, 40 and 60, each 6 wide and 50 high from y = 15, so each
                // holds 300 pixels.
                for (int x = 20; x <= 60; x += 20) g.FillRectangle(Brushes.Black, x, 15, 6, 50);
            }
            return b;
        }

        [Fact]
        public void PAVectorizerGivesOneObjectPerBarWithItsAxisAlongTheBar()
        {
            VectorizedImage vi = new PAVectorizer().vectorize(ImageTools.toBackWhite(new RImage(Bars())));
            AreaWalker walker = new AreaWalker(ImageTools.toBackWhite(new RImage(Bars())), new RPoint(20, 15), true);
            int walked = 0;
            while (walker.getNextPoint() != null) walked++;
            // Walking from the first bar's corner (20, 15) yields 300 points, the bar's area.
            Assert.Equal(300, walked);
            Assert.Equal(3, vi.getObjects().size());
            Assert.Equal(3, vi.getLinesAsArray().Length);
            for (int i = 0; i < 3; i++) {
                ImageObject bar = (ImageObject)vi.getObjects().elementAt(i);
                Assert.Equal(300, bar.getArea());
                // 108 is the count of the bar's outline pixels, 2 * 6 + 2 * 48, with each corner
                // counted once.
                Assert.Equal(108, bar.getPerimeterLength());
                Line pa = bar.getPA();
                // Bar i spans x = 20i + 20 to 20i + 25, with its centre at 20i + 22.5.
                Assert.InRange(pa.getMiddlePoint().x, 20 * i + 22, 20 * i + 24);
                // x1 and x2 differ by at most one pixel, so the line runs along the bar, with a
                // length near its 50-pixel height.
                Assert.InRange(Math.Abs(pa.x1 - pa.x2), 0, 1);
                Assert.InRange(pa.getLength(), 40, 52);
            }
        }

        [Fact]
        public void VectorizerTracesADrawnLineFromEndToEnd()
        {
            Bitmap b = new Bitmap(100, 80, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(b)) {
                g.Clear(Color.White);
                g.DrawLine(Pens.Black, 10, 10, 70, 40);
            }
            Line l = (Line)new Vectorizer().vectorize(new RImage(b)).getLines().elementAt(0);
            // The traced line must start exactly at the drawn start point, but its end may fall
            // one pixel short.
            Assert.Equal(new[] { 10.0, 10.0 }, new[] { l.x1, l.y1 });
            Assert.InRange(l.x2, 69, 70);
            Assert.InRange(l.y2, 39, 40);
            // getAngle gives degrees from the arctangent of the slope, about atan(30 / 60) = 26.57
            // here.
            Assert.Equal(Math.Atan((l.y2 - l.y1) / (l.x2 - l.x1)) * 180 / Math.PI, l.getAngle(), 4);
        }

        [Fact]
        public void ExportsDrawTheLinesOnTheBackImage()
        {
            Bitmap back = Bars();
            VectorizedImage vi = new PAVectorizer().vectorize(ImageTools.toBackWhite(new RImage(Bars())));
            RPoint middle = ((Line)vi.getLines().elementAt(1)).getMiddlePoint();   // the second bar's
            string png = Path.Combine(Path.GetTempPath(), "lines.png"), jpg = Path.Combine(Path.GetTempPath(), "lines.jpg");
            File.Delete(png);
            File.Delete(jpg);
            // The PNG gets every line, and the JPEG gets only the second bar's line.
            vi.exportToPNG(png, null, back, 0, 0);
            Vector one = new Vector();
            one.addElement(vi.getLines().elementAt(1));
            vi.exportToJPG(jpg, one, back, 0, 0);
            foreach (string file in new[] { png, jpg }) {
                using (Bitmap saved = new Bitmap(file)) {
                    Assert.Equal(file == png ? ImageFormat.Png.Guid : ImageFormat.Jpeg.Guid, saved.RawFormat.Guid);
                    Assert.Equal(back.Size, saved.Size);
                    // the second of all lines is green; the first of the one line given is red
                    Color c = saved.GetPixel((int)middle.x, (int)middle.y);
                    // JPEG compression shifts colours, so the JPEG only needs strong red over low
                    // green, while the PNG must match the exact green.
                    Assert.True(file == png ? c.ToArgb() == Color.FromArgb(0, 128, 0).ToArgb() : c.R > 120 && c.G < 80, file);
                    // (5, 5) lies outside every bar, so it shows the white back image.
                    Assert.True(saved.GetPixel(5, 5).G > 200);  // white back image
                }
            }
        }
    }
}
