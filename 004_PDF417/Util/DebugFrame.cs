/*
 * Modal debug window that draws an RImage with red overlay lines or points. Each show overload
 * stores what to draw in the frame's fields, which the nested ImagePanel reads through parentFrame
 * when painting. ShowDialog then blocks the caller until the "next" button hides the form, so
 * every call pauses processing for one image.
 */
using System.Drawing;
using System.Windows.Forms;
using SELTANIA.Vision.Recognition;

namespace SELTANIA.Vision.Util
{
    public class DebugFrame : Form
    {
        /// <summary>
        /// A single shared window created when the type is first used. The reader calls it only
        /// when debug output is on.
        /// </summary>
        public static DebugFrame defaultInstance = new DebugFrame();

        protected Panel panel1 = new ImagePanel();
        protected Button button1 = new Button();
        protected Label label1 = new Label();
        protected bool exit = false;
        /// <summary>
        /// Only one of lines and points is set by each show call; the other is cleared so the panel
        /// draws one kind of overlay.
        /// </summary>
        protected RImage rimage = null;
        protected Line[] lines = null;
        protected Vector points = null;

        /// <summary> 
        /// Constructor for DebugFrame, Initializes UI values
        /// </summary>
        public DebugFrame()
        {

            SuspendLayout();
            ((ImagePanel)panel1).parentFrame = this;

            panel1.Location = new Point(6, 30);
            panel1.Name = "panel";
            panel1.Size = new Size(380, 400);
            button1.Location = new Point(5, 464);
            button1.Text = "next";
            button1.Size = new Size(70, 22);
            button1.Click += btnExitClick;
            label1.Location = new Point(85, 470);
            label1.Size = new Size(300, 16);
            ClientSize = new Size(700, 500);
            Controls.AddRange(new Control[] { panel1, label1, button1 });
            Text = "Debug window";
            ResumeLayout(false);
        }

        /// <summary>
        /// Shows a line on an image with a title in the debug frame
        /// </summary>
        public void show(RImage i, Line l, string t)
        {
            // Wraps the single line in an array so it follows the same path as the multi-line
            // overload.
            show(i, new Line[] { l }, t);
        }

        /// <summary>
        /// Shows lines on an image with a title in the debug frame until the user presses the button
        /// </summary>
        public void show(RImage i, Line[] l, string t)
        {
            rimage = i;
            lines = l;
            points = null;

            label1.Text = t;
            Location = new Point(0, 0);
            StartPosition = FormStartPosition.Manual;
            // Blocks until btnExitClick hides the window. The exit flag is cleared again for the
            // next call.
            ShowDialog();
            exit = false;
            Refresh();
        }

        /// <summary>
        /// Shows a collection of points on an image with a title in the debug frame until the user presses the button
        /// </summary>
        public void show(RImage i, Vector ps, string t)
        {
            rimage = i;
            points = ps;
            lines = null;

            label1.Text = t;

            Location = new Point(0, 0);
            StartPosition = FormStartPosition.Manual;
            ShowDialog();
            exit = false;
            Refresh();
        }

        private void btnExitClick(object sender, System.EventArgs e)
        {
            // Hiding the form ends the modal ShowDialog, which returns control to the code that
            // called show.
            exit = true;
            Hide();
        }

        private class ImagePanel : Panel
        {
            public DebugFrame parentFrame;

            protected override void OnPaint(PaintEventArgs e)
            {
                var g = e.Graphics;

                //paint white background
                g.FillRectangle(Brushes.White, new Rectangle(0, 0, 100, 100));

                // The image is drawn at the panel origin without scaling. Points become 1-pixel
                // red squares, and lines are drawn in red with null entries skipped.
                if (parentFrame.rimage != null)
                    g.DrawImage(parentFrame.rimage.getImage(), new PointF(0, 0));

                if (parentFrame.points != null)
                {
                    for (int i = 0; i < parentFrame.points.size(); i++)
                    {
                        RPoint p = (RPoint)parentFrame.points.elementAt(i);
                        g.FillRectangle(Brushes.Red, new Rectangle((int)p.x, (int)p.y, 1, 1));
                    }
                }

                if (parentFrame.lines != null)
                {
                    for (int i = 0; i < parentFrame.lines.GetLength(0); i++)
                    {
                        if (parentFrame.lines[i] != null)
                            g.DrawLine(Pens.Red, (int)parentFrame.lines[i].x1,
                                (int)parentFrame.lines[i].y1, (int)parentFrame.lines[i].x2,
                                (int)parentFrame.lines[i].y2);
                    }
                }
            }
        }
    }
}
