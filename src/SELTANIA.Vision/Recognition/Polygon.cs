using System;
using System.Drawing;
using SELTANIA.Vision.Util;

namespace SELTANIA.Vision.Recognition
{
	/// <summary>
	/// Summary description for Polygon.
	/// </summary>
	public class Polygon : Vector
	{
		/// <summary>
		/// Adds a new point to this Polygon
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void addPoint(int x, int y)
		{
			// getX, getY and getPoint cast every element to Point, so adding any other type
			// through Vector makes them throw.
			addElement(new Point(x,y));
		}
		
		/// <summary>
		/// Returns X coordinate for the index i within current points
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		public int getX(int i)
		{
			Point p=(Point)elementAt(i);
            return p.X;
		}

		/// <summary>
		/// Returns the point for the index i within current points
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		public Point getPoint(int i)
		{
			return (Point)elementAt(i);
		}


		/// <summary>
		/// Returns Y coordinate for the index i within current points
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		public int getY(int i)
		{
			Point p=(Point)elementAt(i);
            return p.Y;
		}
		
		
		/// <summary>
		/// Evaluates wether a point is inside this polygon or not, using 
		/// even-odd ray strategy
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public bool contains(int x,int y)
		{
			return containsRightRay(x,y);
		}
		
		private bool containsEvenOdd(int x,int y)
		{
				// A point is in a polygon if a line from the point to infinity crosses the 
				// polygon an odd number of times
				int		i, j;  // index
				bool    c = false; // true if odd
			
					// j trails i, so the closing edge from the last point to the first comes
					// first. Integer division truncates the crossing x.
					for (i=0, j=size()-1; i<size(); j=i++) 
					{
						if ((getY(i) <= y && y < getY(j))
							|| (getY(j) <= y && y < getY(i)))
							if (x < (getX(j) - getX(i)) * (y - getY(i)) / (getY(j) - getY(i)) + getX(i))
								c = !c;
					}
					return c;
		}
			
			
		/// <summary>
		/// true if a line crosses an app-right ray strategy
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
			
		private bool containsRightRay(int x,int y)
		{
			// Fewer than three points never enclose anything. Rectangle.Contains excludes its
			// right and bottom edges, so points on the max x or max y are outside.
			if (size()<=2)return false;
			if (!calculateRect().Contains(x,y)) return false;
					
					int crosses = 0;
					// Starting from the last vertex makes the first edge the closing one.
					int Pxi = getX(size()-1);
					int Pyi = getY(size()-1);
					int Pxj=0;
					int Pyj=0;

					for (int i=0; i<size(); i++)
					{
						if (i>0)
						{
							Pxi=Pxj;
							Pyi=Pyj;
						}
						Pxj=getX(i);
						Pyj=getY(i);

						// Skipping horizontal edges also keeps Pyi-Pyj nonzero in the division
						// below.
						if (Pyj == Pyi)
							continue; // ignore horizontal lines

						int lineMinX = Math.Min(Pxj,Pxi);
						int lineMaxX = Math.Max(Pxj,Pxi);
						
						if (x<lineMaxX)
						{// ignore any crossing if our point is at the right side of the line
						
								int lineMinY = Math.Min(Pyj,Pyi);
								int lineMaxY = Math.Max(Pyj,Pyi);

								// The y range is half-open, so a vertex shared by two edges is
								// counted once.
								if (y < lineMinY) continue;
								if (y >= lineMaxY) continue;
						
											
								// An edge lying wholly to the right of the point always crosses
								// the ray.
								if (x < lineMinX)
								{ 
									// if our point is at the right bound 
									crosses++;
								}
								else
								{
									double lineX = 0;
									double lineY = 0;
									// The offset is taken from the endpoint with the smaller y.
									if (Pyj < Pyi)
									{
										lineX = x - Pxj;
										lineY = y - Pyj;
                                    }
									else
									{
										lineX = x - Pxi;
										lineY = y - Pyi;
									}
								
									// For edge (0,0)-(10,10) and point (3,5), the edge x is
									// 5/10*10=5, and 3<5 counts a crossing.
									if (lineX < lineY / (Pyi-Pyj) * (Pxi-Pxj))
										crosses++;
								}
						}
					}

					return (crosses % 2 != 0);
		}

		/// <summary>
		/// Returns the minimun rectangle, useful for an optimization result in contains()
		/// </summary>
		/// <returns></returns>
		private Rectangle calculateRect()
		{
			// Coordinates beyond ±999999 would give a wrong rectangle.
			int minX = 999999;
			int minY = 999999;
			int maxX = -999999;
			int maxY = -999999;
			for (int i = 0;i<size();i++)
			{
				int xval = getX(i);
				minX = Math.Min(minX,xval);
				maxX = Math.Max(maxX,xval);
				int yval = getY(i);
				minY = Math.Min(minY,yval);
				maxY = Math.Max(maxY,yval);
			}
			return new Rectangle(minX,minY,maxX-minX,maxY-minY);
		}


	}
}
