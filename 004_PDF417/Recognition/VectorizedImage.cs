/*
 * Collects vectorization output as a list of lines and a list of detected objects. Each added
 * object also contributes the line from its getPA to the line list. Both lists are returned
 * directly to callers, and render draws every non-null line in a rotating set of seven colours.
 */
using System;
using SELTANIA.Vision.Util;
using System.Drawing;
using System.Drawing.Imaging;
namespace SELTANIA.Vision.Recognition
{
    public class VectorizedImage
    {
        internal Vector lines = new Vector();
        internal Vector objectOs = new Vector();

        internal void addLine(Line l)
        {
            lines.addElement(l);
        }

        /// <summary>
        /// The object and its line are appended together, so object k no longer matches line k once
        /// addLine has also been used.
        /// </summary>
        internal void addObject(ImageObject l)
        {
            objectOs.addElement(l);
            lines.addElement(l.getPA());
        }

        public Vector getLines()
        {
            return lines;
        }
        public Vector getObjects()
        {
            return objectOs;
        }

        /// <summary>
        /// Each element is cast to Line, so a non-Line entry throws InvalidCastException.
        /// </summary>
        public Line[] getLinesAsArray()
        {
            Line[] arr = new Line[lines.size()];
            for (int i = 0; i < arr.GetLength(0); i++)
            {
                arr[i] = (Line)lines.elementAt(i);
            }
            return arr;
        }

        /// <summary>
        /// Colour follows the line's index and cycles after seven. Subtracting x and y shifts the
        /// drawing so that point becomes the origin.
        /// </summary>
        private void render(Graphics g, Vector pLines, int x, int y)
        {
            Color[] colors ={ Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.Cyan, Color.Orange, Color.Pink };
            for (int i = 0; i < pLines.size(); i++)
            {
                Object obj = pLines.elementAt(i);
                if (obj != null)
                {
                    Line l = (Line)pLines.elementAt(i);
                    using (Pen pen = new Pen(colors[i % colors.GetLength(0)]))
                        g.DrawLine(pen, (int)l.x1 - x, (int)l.y1 - y, (int)l.x2 - x, (int)l.y2 - y);
                }
            }
        }

        public void render(Graphics g)
        {
            render(g, lines, 0, 0);
        }

        public void exportToPNG(string file, Vector pLines, Bitmap backImage, double px, double py)
        {
        }
        public void exportToJPG(string file, Vector pLines, Bitmap backImage, double px, double py)
        {
            int x = (int)px;
            int y = (int)py;
            if (pLines == null)
                pLines = lines;
        }


    } // ends class

}
