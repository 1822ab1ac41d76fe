/*
 * Draws debugging overlays of lines, points and text onto a fixed 800 by 800 white canvas,
 * optionally over a background image placed at the origin, and saves the result as PNG. The
 * drawing methods share one Graphics object and a rotating color index. export disposes both the
 * Graphics and the bitmap, so it must be the last call on an instance.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using SELTANIA.Vision.Util;
using SELTANIA.Vision.Recognition;

namespace SELTANIA.Vision.Util
{
    /// <summary>
    /// Summary description for ImageDebugger.
    /// </summary>
    public class ImageDebugger
    {
        public ImageDebugger(Image backImage)
        {
            int height = 800;
            int width = 800;
            this.outputImage = new Bitmap(width, height);
            g2 = Graphics.FromImage(outputImage);
            g2.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
            if (backImage != null)
                g2.DrawImage(backImage, 0, 0);
        }

        public static void saveToPNG(Image image, string fileName)
        {
            Console.WriteLine("Saving " + fileName);
            image.Save(fileName, ImageFormat.Png);
        }


        Bitmap outputImage = null;
        Graphics g2 = null;

        public void exportLines(Vector pLines)
        {
            for (int i = 0; i < pLines.size(); i++)
            {
                Line l = (Line)pLines.elementAt(i);
                // Colors here follow list position and do not change lastColor.
                using (Pen pen = new Pen(colors[i % colors.GetLength(0)]))
                    g2.DrawLine(pen, (int)l.x1, (int)l.y1, (int)l.x2, (int)l.y2);
            }
        }

        public void exportText(int x, int y, string t)
        {
            // Uses the current color without advancing it, so text takes the color of the last
            // line or point drawn, or red before any has been drawn.
            using (Brush brush = new SolidBrush(colors[lastColor]))
                g2.DrawString(t, SystemFonts.DefaultFont, brush, x, y);
        }

        private Color[] colors =  new Color[] 
                                  { Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.Cyan, Color.Orange, Color.Pink}; 
  
        private int lastColor = 0;

        public void exportLine(Line l)
        {
            // The index advances before drawing, so the first line or point is green, not red.
            lastColor++;
            lastColor = lastColor % colors.GetLength(0);
            using (Pen pen = new Pen(colors[lastColor]))
                g2.DrawLine(pen, (int)l.x1, (int)l.y1, (int)l.x2, (int)l.y2);
        }

        public void exportPoint(RPoint p)
        {
            lastColor++;
            lastColor = lastColor % colors.GetLength(0);
            using (Brush brush = new SolidBrush(colors[lastColor]))
                g2.FillRectangle(brush, (int)p.x, (int)p.y, 1, 1);
        }


        public void export(string file)
        {
            this.g2.Dispose();
            this.g2 = null;
            try
            {
                // A failed save is only printed, and the bitmap is disposed either way.
                saveToPNG(outputImage, file);
            }
            catch (Exception e)
            {
                Console.Write(e.StackTrace);
            }
            outputImage.Dispose();
        }

    }
}
