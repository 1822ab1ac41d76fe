/*
 * Copies a bitmap's pixels into an int array of packed 0xRRGGBB values indexed [x, y], and serves
 * all reads and writes from that array; nothing here writes them back to the bitmap. Accessors
 * take row then column and swap them into [col, row]. A separate visited array, created by
 * initializeVisited, marks pixels during traversals. getNeightbour and isInPerimeter4 give 8-way
 * neighbour lookup that yields null outside the image.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using SELTANIA.Vision.Recognition;

namespace SELTANIA.Vision
{
	/// <summary>
	/// A wrapper for a Bitmap.
	/// <p/>
	/// The pixels are copied into an array so that they can be read and written quickly.
	/// </summary>
	public class RImage
	{
		/// <summary>
		/// Foreground is white and background is black, both in the packed 0xRRGGBB form without
		/// alpha.
		/// </summary>
		public static int FOREGROUND = 0xffffff;
		public static int BACKGROUND = 0x000000;
		private bool[,] visited = null;

		private int[,] bmp = null;
		private int width = 0;
		private int height = 0;
		private Bitmap image = null;

		public RImage(Bitmap im)
		{
			image = im;
			width = im.Width;
			height = im.Height;


			bmp = new int[width,height];
			BitmapData bd;

			Rectangle Rect = new Rectangle(0, 0, width, height);
			// any other format (32-bit RGB, premultiplied, indexed...) is handed over as 32-bit ARGB
			PixelFormat format = im.PixelFormat == PixelFormat.Format24bppRgb ? im.PixelFormat : PixelFormat.Format32bppArgb;
			bd = im.LockBits(Rect, System.Drawing.Imaging.ImageLockMode.ReadOnly,format);
			int pixelByteSize = 3;
			if (format == PixelFormat.Format32bppArgb)
				pixelByteSize = 4;
			
			for(int x = 0; x<width; x++)
			{
				for(int y = 0 ; y <height; y++)
				{
					try
					{
						// Locked 24-bit and 32-bit data both store each pixel as blue, green and
						// red bytes (then alpha), hence the offsets +2, +1 and +0. Alpha is
						// discarded.
						int R = ((((System.Runtime.InteropServices.Marshal.ReadByte(bd.Scan0, (bd.Stride * y) + (x * pixelByteSize)+2)) & 0x000000FF))); //Red            
						int G = ((((System.Runtime.InteropServices.Marshal.ReadByte(bd.Scan0, (bd.Stride * y) + (x * pixelByteSize)+1)) & 0x000000FF))); //Green
						int B = ((((System.Runtime.InteropServices.Marshal.ReadByte(bd.Scan0, (bd.Stride * y) + (x * pixelByteSize)))) & 0x000000FF)); //Blue	             
						bmp[x, y] =  (R << 16) + (G << 8) + B;
                    
					}
					catch (Exception e)
					{
						// A failed read is reported and leaves that pixel at 0, which is
						// BACKGROUND.
						Console.WriteLine(e.Message);
					}
				}
			}
			im.UnlockBits(bd);
		}
		/// <summary>
		/// Creates an all-black image with no underlying bitmap, so getImage returns null.
		/// </summary>
		public RImage(int w, int h)
		{
			width = w;
			height = h;
			bmp = new int[width,height];
		}

		public int getWidth()
		{
			return width;
		}
		public int getHeight()
		{
			return height;
		}
		public Bitmap getImage()
		{
			return image;
		}
		public RImage getCopy()
		{
			// The copy's bitmap is the original drawn over white, but its pixel array is then
			// replaced by a clone of this one, so pixel edits made here carry over. Visited marks
			// are not copied.
			Bitmap copy = new Bitmap(width , height, PixelFormat.Format24bppRgb); 
			Graphics g = Graphics.FromImage(copy);
			g.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
			if (image != null) g.DrawImage(image,0,0);
			g.Dispose();
			g = null;
			RImage erg = new RImage(copy);
			erg.bmp = (int[,])bmp.Clone();
			return erg;
		}

		public void setPixel(int row, int col , int val)
		{
			bmp[col,row] = val;
		}
		public void setPixel(RPoint p, int val)
		{
			setPixel((int)p.y,(int)p.x,val);
		}

		/// <summary>
		/// Arguments are made non-negative and truncated. The grey level is the rounded mean of the
		/// three channels; for example, pure red 255 gives 85.
		/// </summary>
		public int getGreyPixel(double row, double col){
			int x = (int)Math.Abs(row);
			int y = (int)Math.Abs(col);
			 
			int R = ((bmp[y,x] &0xff0000) >> 16);      
			int G = ((bmp[y,x] & 0x00ff00) >> 8);
			int B = (bmp[y,x] & 0x0000ff);
			int grey = (int)(R*0.3333 +G*0.3333+B*0.3333+0.5);

			return grey;
		}
		public int getPixel(RPoint p)
		{
			// A null point, which getNeightbour returns past an edge, reads as BACKGROUND.
			if(p == null)
				return BACKGROUND;
			return getPixel(p.y,p.x);
		}
		public int getPixel(double row, double col)
		{
			return getPixel((int)Math.Round(row),(int)Math.Round(col));
		}
		public int getPixel(int row, int col)
		{
			// Coordinates beyond the right or bottom edge read as BACKGROUND.
			if (col >= bmp.GetLength(0))
				return BACKGROUND;
			if (row >= bmp.GetLength(1))
				return BACKGROUND;

			return bmp[col,row];
		}
		public int getRPixel(int row, int col)
		{
			return ((bmp[col,row] &0xff0000) >> 16)  ;    
		}
		public void setRPixel(int row, int col , int val){
			int p = getPixel(row,col);
			// Keeps green and blue and replaces red; val is expected in 0..255, since higher bits
			// would land above the red byte.
			p = p & 0xffff;
			p = p | (val << 16);
			setPixel(row,col,p);
		}
		public int getGPixel(int row, int col)
		{
			return ((bmp[col,row] & 0x00ff00) >> 8);   
		}
		public void setGPixel(int row, int col , int val){

			int p = getPixel(row,col); 
			p = p & 0xff00ff;

			p = p | (val << 8);
			setPixel(row,col,p); 
		}
		public int getBPixel(int row, int col)
		{
			return (bmp[col,row] & 0x0000ff);
		}
		public void setBPixel(int row, int col , int val){
			int p = getPixel(row,col);
			p = p & 0xffff00;

			p = p | val;
			setPixel(row,col,p);
		}
        

		public void initializeVisited()
		{
			
			// Must run before any setVisited or getVisited call. Like the pixel array, visited is
			// indexed [x, y].
			visited = new bool[width,height];
		}
		public void setVisited(RPoint p)
		{
			visited[(int)p.x,(int)p.y] = true;
		}
		public void setVisited(int x, int y)
		{
			visited[x,y] = true;
		}
		public bool getVisited(RPoint p)
		{
			return visited[(int)p.x,(int)p.y];
		}
		public bool getVisited(int x, int y)
		{
			return visited[x,y];
		}
		
	

		//checks 4 pixels (along the horizontal and vertical directions
		public bool isInPerimeter4(RPoint point)
		{
			// Neighbours 1, 3, 5 and 7 are right, bottom, left and top. A missing neighbour at the
			// image border also reads as background, so edge pixels always count as perimeter.
			if (getPixel(getNeightbour(point, 1)) == BACKGROUND)
				return true;

			if (getPixel(getNeightbour(point, 3)) == BACKGROUND)
				return true;

			if (getPixel(getNeightbour(point, 5)) == BACKGROUND)
				return true;

			if (getPixel(getNeightbour(point, 7)) == BACKGROUND)
				return true;
            
			return false;
        
		}
		//returns the pixel position in the position "position"
		//1 -> right
		//2 -> bottom/right
		//3 -> bottom
		//4 -> bottom/left
		//5 -> left
		//6 -> left/top
		//7 -> top
		//8 -> top/right

		public RPoint getNeightbour(RPoint point, int position)
		{
			// Returns null when the neighbour would fall outside the image or when position is not
			// in 1..8.
			if (position == 1 && point.x < getWidth()-1)
				return new RPoint(point.x + 1, point.y);

			if (position == 8 && point.x < getWidth() - 1 && point.y > 0)
				return new RPoint(point.x + 1, point.y - 1);

			if (position == 7 && point.y > 0)
				return new RPoint(point.x, point.y - 1);

			if (position == 6 && point.x > 0 && point.y > 0)
				return new RPoint(point.x - 1, point.y - 1);

			if (position == 5 && point.x > 0)
				return new RPoint(point.x - 1, point.y);

			if (position == 4 && point.x > 0 && point.y < getHeight()-1)
				return new RPoint(point.x - 1, point.y + 1);

			if (position == 3 && point.y < getHeight() - 1)
				return new RPoint(point.x, point.y + 1);

			if (position == 2 && point.y < getHeight() - 1 && point.x < getWidth() - 1)
				return new RPoint(point.x + 1, point.y + 1);

			return null;
		}
	}
}
