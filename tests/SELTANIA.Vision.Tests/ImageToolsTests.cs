/*
 * Tests the grey-level tools on synthetic stripe pictures. Histogram's equalize and stretch change
 * an RImage in place, RImage reads several pixel formats and copies itself, and both thresholds
 * map bars to FOREGROUND and gaps to BACKGROUND. getPixel takes the row first and the column
 * second, as the loops show.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SELTANIA.Vision.Util;
using Xunit;

namespace SELTANIA.Vision.Tests
{
    public class ImageToolsTests
    {
        // vertical stripes of the given greys, each one w pixels wide and 2.5 w high
        static RImage Stripes(int w, params int[] greys)
        {
            // Height is w * 5 / 2 in integer maths, so w = 4 gives 10 rows and w = 40 gives 100.
            Bitmap b = new Bitmap(greys.Length * w, w * 5 / 2, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(b))
                for (int i = 0; i < greys.Length; i++)
                    g.FillRectangle(new SolidBrush(Color.FromArgb(greys[i], greys[i], greys[i])), i * w, 0, w, b.Height);
            return new RImage(b);
        }

        [Fact]
        public void EqualizeSpreadsFewGreyLevelsOverTheRange()
        {
            RImage image = Stripes(40, 100, 110, 120, 130);
            new Histogram(image).equalize();
            int last = -1;
            for (int x = 20; x < 160; x += 40) {
                // Row 50, column x: the middle of each 40-pixel stripe, at columns 20, 60, 100 and
                // 140.
                int p = image.getPixel(50, x);
                // A grey pixel has equal red, green and blue bytes, and the levels must rise from
                // stripe to stripe.
                Assert.True(p >> 16 == (p & 0xff) && ((p >> 8) & 0xff) == (p & 0xff), "grey");
                Assert.True((p & 0xff) > last);
                last = p & 0xff;
            }
            // Equalizing pushes the darkest stripe below its old 100 and the lightest up to 255.
            Assert.True((image.getPixel(50, 20) & 0xff) < 100);
            Assert.Equal(255, last);
        }

        [Fact]
        public void StretchWidensANarrowGreyRange()
        {
            RImage image = Stripes(40, 100, 110, 120, 130);
            new Histogram(image).stretch();
            // Stretch maps 100..130 onto 0..255, so 110 gives (110 - 100) * 255 / 30 = 85.
            Assert.Equal(0, image.getGreyPixel(50, 20));
            Assert.Equal(85, image.getGreyPixel(50, 60));
            Assert.Equal(255, image.getGreyPixel(50, 140));
            // 100.67 on average
            Assert.Equal(101, new Histogram(Stripes(4, 100, 101, 101)).getMean());
        }

        [Fact]
        public void RImageReadsOtherPixelFormatsAndCopiesItsOwnPixels()
        {
            // Each 32-bit format must yield 0x0a141e without alpha. SetPixel(3, 2) is column 3,
            // row 2, which is why it is read back as getPixel(2, 3).
            foreach (PixelFormat f in new[] { PixelFormat.Format32bppArgb, PixelFormat.Format32bppRgb, PixelFormat.Format32bppPArgb }) {
                Bitmap b = new Bitmap(4, 3, f);
                b.SetPixel(1, 1, Color.FromArgb(10, 20, 30));
                b.SetPixel(3, 2, Color.FromArgb(10, 20, 30));
                Assert.Equal(0x0a141e, new RImage(b).getPixel(1, 1));
                Assert.Equal(0x0a141e, new RImage(b).getPixel(2, 3));
            }
            // black on white, as a GIF: 8 bits a pixel, indexed
            Bitmap rgb = new Bitmap(4, 3, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(rgb)) g.Clear(Color.White);
            rgb.SetPixel(1, 1, Color.Black);
            // Reloading the stream gives the indexed bitmap. Black must come back as 0 and white
            // as grey above 240.
            MemoryStream gif = new MemoryStream();
            rgb.Save(gif, ImageFormat.Gif);
            RImage indexed = new RImage(new Bitmap(gif));
            Assert.Equal(0, indexed.getPixel(1, 1));
            Assert.True(indexed.getGreyPixel(0, 0) > 240);

            RImage image = new RImage(rgb);
            image.setPixel(1, 1, 0x123456);
            // A value set through setPixel must survive getCopy, both in an RImage built from a
            // bitmap and in a blank 4 x 3 one.
            Assert.Equal(0x123456, image.getCopy().getPixel(1, 1));
            RImage blank = new RImage(4, 3);
            blank.setPixel(1, 2, 0x123456);
            Assert.Equal(0x123456, blank.getCopy().getPixel(1, 2));
        }

        [Fact]
        public void ThresholdsGiveOnlyForegroundAndBackgroundWithBarsAsForeground()
        {
            int[] bars = { 0, 255, 0, 255, 0, 255, 0, 255 };
            // Both thresholds must agree on a 32 x 10 image of 4-pixel stripes, with the black
            // stripes as FOREGROUND.
            foreach (RImage image in new[] { ImageTools.toBackWhite(Stripes(4, bars)), ImageTools.applyAdaptativeThreshold(Stripes(4, bars)) }) {
                // x / 4 picks a column's stripe. For example, column 9 is in stripe 2, which is
                // black.
                for (int x = 0; x < 31; x++)
                    for (int y = 0; y < 9; y++)
                        Assert.Equal(bars[x / 4] == 0 ? RImage.FOREGROUND : RImage.BACKGROUND, image.getPixel(y, x));
            }
            RImage grey = Stripes(4, 0, 200);
            // toBackWhite leaves its argument unchanged: column 4 still reads 200, so callers must
            // use the image it returns.
            ImageTools.toBackWhite(grey);
            Assert.Equal(200, grey.getGreyPixel(0, 4));
        }
    }
}
