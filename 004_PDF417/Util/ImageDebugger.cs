/*
 * Draws debugging overlays onto an 800x800 white canvas, with an optional background image at the
 * origin, and writes the canvas as a PNG. Lines are drawn in cycling colours and points as single
 * pixels. export disposes the drawing surface and the bitmap, so every drawing call must come
 * before it.
 */
using System;
using SELTANIA.Vision.Recognition;
using System.Drawing;
using System.Drawing.Imaging;

namespace SELTANIA.Vision.Util {
	public class ImageDebugger {
		Bitmap outputImage = null;
		Graphics g2 = null;
		Color[] colors = { 
					Color.Red,
					Color.Green,
					Color.Blue,
					Color.Yellow,
					Color.Cyan,
					Color.Orange,
					Color.Pink};

		int lastColor = 0;

		public ImageDebugger(Image backImage) {
		    int w = 800;
            int h = 800;
			outputImage = new Bitmap(w, h);
			g2 = Graphics.FromImage(outputImage);
			g2.FillRectangle(Brushes.White,new Rectangle(0,0,w,h));
			if (backImage != null)
				g2.DrawImage(backImage,0,0);
		}

		// Can be called from clients
		public static void saveToPNG(Image image, String fileName) {
			Console.WriteLine("Saving "+fileName);
			image.Save(fileName,ImageFormat.Png);
		}

		public void exportLines(Vector pLines) {
			// Colour follows the line's index in the list and cycles after seven.
			for (int i = 0; i < pLines.size(); i++) {
				SELTANIA.Vision.Recognition.Line l = (SELTANIA.Vision.Recognition.Line)pLines.elementAt(i);
				using (Pen pen = new Pen(colors[i % colors.GetLength(0)]))
					g2.DrawLine(pen,(int)l.x1,(int)l.y1,(int)l.x2,(int)l.y2);
			}
		}

		public void exportText(int x, int y, String t) {
		}
		public void exportLine(SELTANIA.Vision.Recognition.Line l) {
			// The colour index advances before drawing, so the first exportLine or exportPoint
			// call uses green.
			lastColor++;
			lastColor %= colors.GetLength(0);
			using (Pen pen = new Pen(colors[lastColor]))
				g2.DrawLine(pen,(int)l.x1,(int)l.y1,(int)l.x2,(int)l.y2);
		}

		public void exportPoint(RPoint p) {
			lastColor++;
			lastColor %= colors.GetLength(0);
			using (Brush brush = new SolidBrush(colors[lastColor]))
				g2.FillRectangle(brush,(int)p.x,(int)p.y,1,1);
		}

		public void export(string file) {
			// g2 becomes null here, so drawing calls after export throw NullReferenceException. A
			// failed save only prints the stack trace, and the bitmap is disposed either way.
			g2.Dispose();
			g2=null;
			try {
				saveToPNG(outputImage,file);
			}catch(System.Exception e) {
				System.Console.Write(e.StackTrace);
			}
			outputImage.Dispose();
		}
	}

}
