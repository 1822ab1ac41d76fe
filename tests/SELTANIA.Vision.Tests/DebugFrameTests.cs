using System.Drawing;
using System.Windows.Forms;
using SELTANIA.Vision.Recognition;
using SELTANIA.Vision.Util;
using Xunit;

namespace SELTANIA.Vision.Tests
{
    public class DebugFrameTests
    {
        [Fact]
        public void ShowOpensThePictureWithLinesAndCaptionUntilNextIsClicked()
        {
            RImage image = new RImage(Pictures.Load("pdf2.jpg"));
            Line[] lines = { new Line(0, 0, 50, 50) };
            DebugFrame frame = DebugFrame.defaultInstance;
            string caption = null;
            bool visible = false;
            Bitmap shown = new Bitmap(frame.ClientSize.Width, frame.ClientSize.Height);
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) => {
                timer.Stop();
                visible = frame.Visible;
                Button next = null;
                foreach (Control c in frame.Controls) {
                    if (c is Label) caption = c.Text;
                    if (c is Button) next = (Button)c;
                    if (c is Panel) c.DrawToBitmap(shown, new Rectangle(0, 0, c.Width, c.Height));
                }
                next.PerformClick();
            };
            timer.Start();
            frame.show(image, lines, "Vectorized ");

            Assert.True(visible);
            Assert.Equal("Vectorized ", caption);
            Assert.False(frame.Visible);
            Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(10, 10).ToArgb());   // the line over the picture
        }
    }
}
