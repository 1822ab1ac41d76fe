/*
 * Runs the debug display and the image debugger on real windows and files. DebugFrame.show does
 * not return until its Next button is clicked, so the first test starts a WinForms timer before
 * calling it. The tick, run while show waits, records the frame's visibility, caption and panel
 * picture, then clicks Next. The second test draws text, a line and a point onto the bars picture
 * and checks the colours in the saved PNG.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using SELTANIA.Vision.Recognition;
using SELTANIA.Vision.Util;
using Xunit;

namespace SELTANIA.Vision.Tests
{
    public class DebugTests
    {
        [Fact]
        public void ShowOpensThePictureWithLinesAndCaptionUntilNextIsClicked()
        {
            RImage image = new RImage(Pictures.Load("pdf2.jpg"));
            Line[] lines = { new Line(0, 0, 50, 50) };
            DebugFrame frame = DebugFrame.defaultInstance;
            string caption = null;
            bool visible = false;
            // Sized to the frame's client area so the panel's drawing fits inside it.
            Bitmap shown = new Bitmap(frame.ClientSize.Width, frame.ClientSize.Height);
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) => {
                // Stopped first so the tick runs only once.
                timer.Stop();
                visible = frame.Visible;
                Button next = null;
                foreach (Control c in frame.Controls) {
                    if (c is Label) caption = c.Text;
                    if (c is Button) next = (Button)c;
                    if (c is Panel) c.DrawToBitmap(shown, new Rectangle(0, 0, c.Width, c.Height));
                }
                // Clicking Next lets show return, and the asserts below then check the values the
                // tick stored.
                next.PerformClick();
            };
            timer.Start();
            frame.show(image, lines, "Vectorized ");

            Assert.True(visible);
            Assert.Equal("Vectorized ", caption);
            Assert.False(frame.Visible);
            Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(10, 10).ToArgb());   // the line over the picture
        }

        [Fact]
        public void ImageDebuggerDrawsTextLinesAndPointsAndSavesThemAsPng()
        {
            ImageDebugger debugger = new ImageDebugger(VectorizerTests.Bars());
            debugger.exportText(10, 68, "WWW");
            debugger.exportLine(new Line(70, 5, 95, 5));
            debugger.exportPoint(new RPoint(90, 70));
            string file = Path.Combine(Path.GetTempPath(), "debugger.png");
            File.Delete(file);
            debugger.export(file);
            using (Bitmap saved = new Bitmap(file)) {
                Assert.Equal(ImageFormat.Png.Guid, saved.RawFormat.Guid);
                int red = 0;
                for (int x = 10; x < 50; x++)
                    for (int y = 68; y < 85; y++) {
                        Color c = saved.GetPixel(x, y);
                        // The text is checked by counting reddish pixels in the box right of and
                        // below (10, 68), not by one exact colour.
                        if (c.R > 150 && c.G < 100) red++;
                    }
                Assert.True(red > 10);
                // (80, 5) lies on the line from (70, 5) to (95, 5), drawn green, while the point
                // at (90, 70) is drawn blue.
                Assert.Equal(Color.Green.ToArgb(), saved.GetPixel(80, 5).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), saved.GetPixel(90, 70).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), saved.GetPixel(22, 40).ToArgb());   // the back image
            }
        }
    }
}
