/*
 * Holds the result of vectorization as a list of lines and a list of image objects, and draws the
 * lines over a background bitmap for export. When filled only through addObject, lines[i] is the
 * PA line of objects[i]; addLine appends to lines alone, which breaks that pairing.
 */
using System;
using  SELTANIA.Vision.Util;
using System.Drawing;

namespace SELTANIA.Vision.Recognition
{
    public  class VectorizedImage
	{
	
		internal Vector lines =  new Vector(); 
		internal Vector objectOs =  new Vector(); 

		internal void addLine(Line l)
		{
			lines.addElement(l);
		}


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


		public Line[] getLinesAsArray()
		{
			Line[] l= new Line[lines.size()];
			for (int i=0;i<l.GetLength(0);i++)
				l[i] = (Line)lines.elementAt(i);
			
			return l;
		}


		private void render(Graphics g, Vector pLines, int x, int y)
		{
			Color[] colors =  new Color[ 7 ];
			colors[ 0 ] = Color.Red;
			colors[ 1 ] = Color.Green;
			colors[ 2 ] = Color.Blue;
			colors[ 3 ] = Color.Yellow;
			colors[ 4 ] = Color.Cyan;
			colors[ 5 ] = Color.Orange;
			colors[ 6 ] = Color.Pink; 
			for (int i = 0;i<pLines.size();i++)
			{
				Object o = pLines.elementAt(i);
				if (o != null)
				{
					Line l=(Line)pLines.elementAt(i);
					// Colors cycle by list index over seven entries, so a skipped null entry still
					// uses up its color. x and y are subtracted to shift the lines into the
					// background's frame.
					using (System.Drawing.Pen pen = new System.Drawing.Pen(colors[i%colors.GetLength(0)]))
						g.DrawLine(pen,(int)l.x1-x,(int)l.y1-y,
							(int)l.x2-x,(int)l.y2-y);    
				}
			}
		}

		public void render(Graphics g)
		{
			render(g,lines,0,0);
		}

		/// <summary>
		/// Returns a new 24-bit bitmap the size of backImage. The caller owns it and must dispose
		/// it, as the export methods do with using.
		/// </summary>
		private Bitmap draw(Vector pLines, Bitmap backImage, int x, int y)
		{
			Bitmap b = new Bitmap(backImage.Width, backImage.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			Graphics g = Graphics.FromImage(b);
			g.DrawImage(backImage, 0, 0, backImage.Width, backImage.Height);
			render(g, pLines, x, y);
			g.Dispose();
			return b;
		}

		public void exportToPNG(string file, Vector pLines, System.Drawing.Bitmap backImage, double px, double py)
		{
			// A null list means all stored lines.
			if (pLines==null) 
				pLines=lines;
			using (Bitmap b = draw(pLines, backImage, (int)px, (int)py))
				b.Save(file, System.Drawing.Imaging.ImageFormat.Png);
		}

		public void exportToJPG(string file, Vector pLines, System.Drawing.Bitmap backImage, double px, double py)
		{
			if (pLines==null) 
				pLines=lines;
			using (Bitmap b = draw(pLines, backImage, (int)px, (int)py))
				b.Save(file, System.Drawing.Imaging.ImageFormat.Jpeg);
		}

				
	}
}
