/*
 * Traces straight segments by finding the first pixel equal to 0 and following neighbouring 0
 * pixels while they stay close to the chord from the start point; each trace becomes a Line.
 * Pixels taken into a line are set to 1, which is how later findLine calls skip them, so the image
 * is changed in place. vectorize stops when no pixel equal to 0 remains.
 */
using System;
using SELTANIA.Vision.Util ;
using System.Drawing.Imaging;
using System.Windows . Forms;
using System.Drawing.Drawing2D;

namespace SELTANIA.Vision.Recognition
{
	public class Vectorizer
	{
		private Vector points = new Vector();

		public VectorizedImage vectorize(RImage image) 
		{
			VectorizedImage ret = new VectorizedImage();		
			Line l = findLine(image);
			while (l!=null)			
			{
				ret.addLine(l);
				l = findLine(image);
			}
			return ret;
		}
			
			
		/**
		 * Search the first line in the image
		 */
		private Line findLine(RImage image) 
		{
			int fgColor = 0;

			RPoint start = null;
			RPoint lastPoint = null;

			Vector checkPoints = new Vector();


            // Row-major scan: getPixel takes the row first and then the column, and the start
            // point stores the column as x and the row as y.
            for (int x=0;x<image.getHeight() && start==null;x++)
                for (int i=0;i<image.getWidth() && start==null;i++)
				if (image.getPixel(x,i)==fgColor) 
				{
					start = new RPoint(i,x);
				}
					
            // No line 
            if (start == null) return null;



            // insert the first inside the line 
            checkPoints.addElement(start);

            lastPoint = start;
            image.setPixel(start,1);


            RPoint p = getNeighbour(image, start, fgColor);
            while (p!=null)
            {
                // The rejected pixel is left unmarked, so a later findLine can start a new segment
                // from it.
                if (!checkChord((int)p.x,(int)p.y,checkPoints))
                {
                    // Force all the walking of the segment
                    break;
                }

                checkPoints.addElement(p);
                lastPoint = p;
                image.setPixel(p, 1);
                p =  getNeighbour(image, p, fgColor);
                if (p==null)
                    Console.WriteLine("end point " + lastPoint);
            }

			return new Line(start.x,start.y,
                                             lastPoint.x,lastPoint.y);


        }


		/**
		 * Get a neighbour pixel of p with the specified value
		 */
		private RPoint getNeighbour(RImage image,RPoint p, int foreground) 
		{
			int[][]  nposi =  new int[ 8 ][] ; //  eight neighbours
			nposi[ 0 ] = new int[]{ 1, 0 };
			nposi[ 1 ] = new int[]{ 1, 1 };
			nposi[ 2 ] = new int[]{ 0, 1 };
			nposi[ 3 ] = new int[]{ -1, 1 };
			nposi[ 4 ] = new int[]{ -1, 0 };
			nposi[ 5 ] = new int[]{ -1, -1 };
			nposi[ 6 ] = new int[]{ 0, -1 };
			nposi[ 7 ] = new int[]{ 1, -1 };

			
			// Offsets are tried in the fixed order above and the first in-bounds match wins, so
			// the walk prefers +x, then +x+y, and so on around the pixel.
			foreach (int[] element in nposi )
			{
				
                RPoint check = new RPoint(p.x + element[ 0 ], p.y + element[ 1 ]);
				
				if (check.x<image.getWidth() && check.y<image.getHeight())
					if (check.x>=0 && check.y>=0)
						if (image.getPixel(check.y,check.x)==foreground ) 						
							return check;
				

			}
			
			return null;
		}
		
		private bool checkChord(int x, int y,Vector pts)
		{
			float deltaX = 0;
			float deltaY = 0;
			float m = 0;
			float n = 0;
			double dx = 0;
			double dy = 0;
			double destY = 0;


			RPoint pt = (RPoint)pts.elementAt(0);

			deltaX = (float)(pt.x-x);
			deltaY = (float)(pt.y-y);

            if (deltaX!=0 && deltaY!=0)
            {
                m = deltaY/deltaX;
                n = y - m*x;
            }

			for (int i=1;i<pts.size();i++)
			{
				pt = (RPoint)pts.elementAt(i);
				if (deltaX==0) 
					destY=(float)Math.Abs(pt.x - x);
				else if (deltaY==0) 
					destY=(float)Math.Abs(pt.y - y);
				else 
				{
    			    dy=(pt.y-n)/m;
    			    dx=(m*pt.x)+n;
    			    // For a chord from (0,0) to (4,2), m is 0.5 and n is 0. Point (2,1) gives
    			    // offsets 0 and 0. Point (2,3) gives min(4, 2) = 2, which exceeds 1 and
    			    // rejects the candidate.
    			    destY= Math.Min(Math.Abs(pt.x-dy), Math.Abs(pt.y-dx));
    			}    			

				if (destY>1) 
				{				
					Console.WriteLine("fail "+destY);
					return false;
				}

			}
			return true;
		}
	

	}
}
