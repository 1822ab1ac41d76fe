using System;
using SELTANIA.Vision.Util ;
namespace SELTANIA.Vision.Recognition
{
	/// <summary> 
	/// This class represents a continuous area of foreground pixels that
	/// are localized near to each other.
	/// <pre>
	/// Specifically,
	/// this class stores the foowing atributes:
	/// 
	/// - the Start Point is a point that localizes the area in an image
	/// 
	/// - the Center of mass replesents the gravity center of the Objecta.
	/// 
	/// - the Area stores the size of the Object.
	/// 
	/// this class also stores some atributes caled:
	/// 
	/// - nearestCorner.
	/// ---------------
	/// This atribute tries to keep a pixel position that lies 
	/// in the smallest distance from the point (0 , 0) in an image.
	/// 
	/// 
	/// - nearestCornerDistance.
	/// -----------------------
	/// this atribute stores the riginal distance from the pixel (0,0) to the
	/// coordinate point setted previously by the <align>
	/// </pre>
	/// </summary>
	public class ImageObject
	{
		private RPoint startPoint = null;
		private RPoint centerOfMass = null;
		private int area = 0;
		private Line longPA = null;
		private Line realPA = null;
		private RPoint[] perimeterPixels = null;
		private int perimeterLength = 0;
		private double maxLength = 0;
		
		/// <summary>
		/// The nearest corner starts at a 999999 sentinel and the farthest at distance 0, so the
		/// first scanned pixel replaces at least one of them.
		/// </summary>
		internal RPoint nearestCorner = new RPoint(999999, 999999);
		internal double nearestCornerDistance = 999999;
		internal RPoint farestCorner = new RPoint(0, 0);
		internal double farestCornerDistance = 0;
		
		/// <summary>
		/// Keep the coordenate values that conforme the corners of an spetial 
		/// rectangle conteining the pixels that conforms the Object
		/// </summary>
        public double minX = 1000000;
        /// <summary>
        /// These starting values are always overwritten by the start point in initialize().
        /// </summary>
        public double minY = 1000000;
        public double maxY = 0;
        public double maxX = 0;

        // Creation / Initialization methods
		
		/// <summary>
		/// Image Object Constructor
		/// 
		/// Initializes all the atributes of the objects
		/// 
		/// creates the perimeterPixels vector of the Object
		/// </summary>
		/// <param name="image">
		/// The complete image where the Object is founded.
        /// <type> RImage </type>
		/// </param>
		/// <param name="p">
		/// The Start Point of the Object.
		/// </param>
		
		public ImageObject(RImage image, RPoint p)
		{
			startPoint = p;			
			initialize(image, p);
		}
		
        /// <summary>
        /// Iitializes the image's atributes
        /// </summary>
        /// <param name="image">
        /// The Barcode Map from where create the Object's structure.
        /// <type>RIamge</type>
        /// </param>
        /// <param name="start">
        /// The starting pixel localization in the Object.
        /// <type>RPoint</type>
        /// </param>
		private void  initialize(RImage image, RPoint start)
		{
			// We guess that the first pixel stands inthe real PA
			
			AreaWalker w = new AreaWalker(image, start, false);
			
			// started to find the center o mass.
			// This will be calculated
			// aggregating each point and dividing
			// at the end for the number of points.
			double cx = 0;
			double cy = 0;
			
			// These nex variables stocks the minimum values
			// for x and y coordenates of pixels in the Object
			minX = start.x;
			maxX = start.x;
			minY = start.y;
			maxY = start.y;
			

            area = 0;
			
			
			Vector perimeterPoints = new Vector();
			
			// Each pixel from the walker is counted once. If it returns null at once, area stays 0
			// and the center of mass becomes 0.0/0, which is NaN.
			RPoint p = w.getNextPoint();
    		
			while (p != null)
			{
				if (p.x < minX)
					minX = p.x;
				if (p.y < minY)
					minY = p.y;
				if (p.x > maxX)
					maxX = p.x;
				if (p.y > maxY)
					maxY = p.y;

                // Calculate the distance to the (0,0) corner 
				double distance = System.Math.Sqrt(p.x * p.x + p.y * p.y);
				// Strict comparisons keep the first pixel found when distances tie.
				if (distance < nearestCornerDistance)
				{
					nearestCornerDistance = distance;
					nearestCorner = p;
				}
				if (distance > farestCornerDistance)
				{
					farestCornerDistance = distance;
					farestCorner = p;
				}

				// calculate the area
				area++;
				
				// calculate the ym coordenate for
				// the center of mass
				cy += (int)p.y;
				
				// calculate the xm coordenate for
				// the center of mass
				cx += (int)p.x;
				
				// Only pixels that isInPerimeter4 accepts go into perimeterPixels, which every
				// principal-axis pass reads.
				if (image.isInPerimeter4(p))
					perimeterPoints.addElement(p);
						
				p = w.getNextPoint();
			}
			
			// Initializes the perimeter pixels
			perimeterPixels = new RPoint[perimeterPoints.size()];
			for (int i = 0; i < perimeterPixels.Length; i++)
				perimeterPixels[i] = (RPoint) perimeterPoints.elementAt(i);
			// This is cached because calculatePA nulls perimeterPixels, and getPerimeterLength
			// must still work after that.
			perimeterLength = perimeterPixels.Length;
			
			// Calculate the center of mass
			centerOfMass = new RPoint(cx / area, cy / area);
		}

        // Basic accessor methods

		/// <summary>
		/// Retrieves the Start Point of the ImageObject.
		/// 
		/// This  point stands always in the X,Y Coordinate system,
		/// if implies that is unique.
		/// </summary>		
		/// <return>
		/// The Start Point.
		/// </return>
		public RPoint getStarPoint()
		{
			return startPoint;
		}

		/// <summary>
		/// Retrieves the <b>Center of Mass</b> atribute.
		/// </summary>
		/// <return>
		/// The Center of Mass as a RPoint.
		/// <returns>
		public RPoint getCenterOfMass()
		{
		return centerOfMass;
		}
		
		/// <summary>
		/// Retrieves the <b>Area</b> atribute.
		/// </summary>
		/// <return>
		/// The Area of the Object as an <b>integer</b>
		/// </returns>
		public int getArea()
		{
			return area;
		}
		
		/// <summary>
		/// Returns the number of elements in the
		/// perimeterPixels vector.
		/// </summary>
		/// <return>
		/// perimeterPixels.Length
		/// </returns>
		public int getPerimeterLength()
		{
			return perimeterLength;
		}
		
        /// <summary>
        /// This method get the principal axe of the Object.
        /// <b>NOTE:</b> You must call this methode after the method 
        /// calculatePA() was used in all the objects of the RImage to 
        /// get the perpendicular line distance wghen that perpendicular
        /// line is defined.
        /// </summary>
        /// <return>
        /// The principal axe as a Line
        /// <returns>
		public Line getPA()
		{
			return realPA;
		}
		
		/// <summary>
		/// Calculate the prinipal axe of this object.
        /// The principal axe of an Object (or BO) is defined as:
        /// <see>---------------------------------------------------------</see>
        /// The longest line that contains the Center of Mass of a BO 
        /// and
        ///  1) crosses the center of mas and
        ///  2) have the longest distance to the center of mass as possible
        ///  3) the distance from all perimeter pixels to this line is 
        ///     as least as possible
		/// </summary>
		/// <param name="image">
		/// The image where the Object is defined
		/// </param>
		public void  calculatePA(RImage image)
		{
			// Repeat calls return early. Without this, a second call would dereference the
			// perimeterPixels that were nulled at the end.
			if (longPA != null)
				return ;
			
			// -1 marks "no candidate yet", since a sum of squared distances is never negative.
			double minDist = - 1;
			RPoint minPoint = null;
			
			// Pass 1: among perimeter pixels no lower than half a pixel below the center row, pick
			// the one whose line through the center has the smallest squared-distance sum.
			for (int i = 0; i < perimeterPixels.Length; i++)
			{
				RPoint tP = perimeterPixels[i];
				
				// there are two possible solutions
				if (tP.y <= centerOfMass.y + 0.5)
				{
					// first get the normal line
					// as high as possible.
					Line l = new Line(centerOfMass.x, centerOfMass.y, tP.x, tP.y);
					double d = calculateDistances(image, l);
					if ((d < minDist || minDist == - 1))
					{
						minDist = d;
						minPoint = tP;
					}
				}
			}
			// This needs at least one pixel to pass the test above; otherwise minPoint is null
			// here.
			Line normLine = new Line(centerOfMass.x, centerOfMass.y, minPoint.x, minPoint.y);
			// The second end must lie farther than this from minPoint, so it cannot fall back near
			// the center.
			double normDist = minPoint.distanceTo(centerOfMass);
			
			minDist = - 1;
			// If no pixel qualifies, the second end stays at the center of mass.
			RPoint actualPoint = centerOfMass;
			double maxDist = 0;
			for (int i = 0; i < perimeterPixels.Length; i++)
			{
				RPoint tP = perimeterPixels[i];
				if (tP.y >= centerOfMass.y - 0.5)
				{
					double d1 = minPoint.distanceTo(tP);
					if (d1 > normDist)
					{
						Line l = new Line(minPoint.x, minPoint.y, tP.x, tP.y);
						double d = calculateDistances(image, l);
						if ((d < minDist || minDist == - 1))
						{
							minDist = d;
							actualPoint = tP;
						}
					}
				}
			}
			
			maxDist = 0;
			// getPA returns this line. Passes 3 and 4 only extend the ends of longPA and do not
			// change realPA.
			realPA = new Line(minPoint.x, minPoint.y, actualPoint.x, actualPoint.y);
			normLine = realPA;
			
			// Pass 3 moves the lower end to the pixel farthest from minPoint that lies within 1
			// unit of realPA.
			for (int i = 0; i < perimeterPixels.Length; i++)
			{
				RPoint tP = perimeterPixels[i];
				if (tP.y >= centerOfMass.y - 0.5)
				{
					double d1 = minPoint.distanceTo(tP);
					if (d1 > normDist)
					{
						double d = normLine.getDistance(tP);
						if (d <= 1 && d1 > maxDist)
						{
							actualPoint = tP;
							maxDist = d1;
						}
					}
				}
			}
			
			maxDist = 0;
			// Pass 4 moves the upper end the same way, measured from the new lower end.
			for (int i = 0; i < perimeterPixels.Length; i++)
			{
				RPoint tP = perimeterPixels[i];
				if (tP.y <= centerOfMass.y + 0.5)
				{
					double d1 = actualPoint.distanceTo(tP);
					if (d1 > normDist)
					{
						double d = normLine.getDistance(tP);
						if (d <= 1 && d1 > maxDist)
						{
							minPoint = tP;
							maxDist = d1;
						}
					}
				}
			}
			
			longPA = new Line(minPoint.x, minPoint.y, actualPoint.x, actualPoint.y);
			// isAligned uses this length, not realPA's length.
			maxLength = longPA.getLength();
			
			// clear some memory
			perimeterPixels = null;
		}
		
		/// <summary>
		/// This returns the largest distance from p to any perimeter pixel, or 0 when there are
		/// none. It is only callable before calculatePA nulls the array.
		/// </summary>
		private double calculateMaxDistance(RImage image, RPoint p)
		{
			double maxd = 0;
			for (int i = 0; i < perimeterPixels.Length; i++)
			{
				RPoint pt = perimeterPixels[i];
				double d = p.distanceTo(pt);
				if (d > maxd)
					maxd = d;
			}
			return maxd;
		}
		/// <summary>
		/// The method calculates the sum of distances of every 
		/// perimeter pixe to a given line.
		/// </summary>
		/// <param name="image">
		/// The complete image as RImage
		/// </param>
		/// <param name="line">
		/// the line
		/// </param>
		/// <return>
		/// The distance as a double
		/// </returns>
		private double calculateDistances(RImage image, Line line)
		{
			double dd = 0;
			
			for (int i = 0; i < perimeterPixels.Length; i++)
			{
				RPoint p = perimeterPixels[i];
				double d = line.getDistance(p);
				// Distances are squared, so a far pixel dominates: distances 1 and 3 give 10, not
				// 4.
				dd += (d * d);
			}
			return dd;
		}
		
		//----------------------------------------------
		
		/// <summary>
		/// The method tells if an Image Object 
		/// is aligned to this ImageObject instance.
		/// 
		/// A Image Object (or BO) is cosired aligned if
		///  i) The difference of the lenght of the Object's
		///     principal axe with distance between the centers of mass
		///     of tham is less than the 40% of the Object's principal axe.
		///     
		/// </summary>
		/// <param name="image">
		/// The Object to compare.
		/// <type>ImageObject</type>
		/// </param>
		/// <return>
		/// true if alingned, else otherweise.
		/// </retunr>
		public bool isAligned(ImageObject objectO)
		{
			// calculatePA must have run on this object, or getPA() returns null.
			Line perp = getPA().getPerp();
			double dist = perp.getDistance(objectO.getCenterOfMass());
			// With maxLength 50, the other object counts as aligned when its center is under 20
			// units from the line returned by getPerp().
			double difLength = 0.4 * System.Math.Abs(maxLength);
			return (dist < difLength);
		}
		
		/// <summary>
		/// Retrieves the value  of <b>maximum lenght</b> atribute.
		/// </summary>
		/// <return>
        /// the value  of <b>maximum lenght</b> atribute as double
		/// </returns>
		public double getLength()
		{
			return maxLength;
		}
	}
}
