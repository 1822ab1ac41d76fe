using System;
using System.Drawing ;
using SELTANIA.Vision.Util ;
namespace SELTANIA.Vision.Recognition
{
	
	/// <summary>
	/// This class represents the explotion of a barcode found in an image.
	/// The includes information like:
	///  - the extreme points of the barcode
	///  - the lines that form the bar codelines
	///  - and the witdths of the bar codes
	/// </summary>
	public class Barcode1DObject
	{
		/// <summary>
		/// The bars.
		/// 
		/// Each element represents a Barcode's bar.
		/// containig an ImageObject.
		/// 
		/// Also, the bars are sorted.
		/// The are located in the order corespon to left to right.
        /// <values>bars</values>
		/// </summary>
		public Vector bars = new Vector();
		/// <summary>
		/// corner1 is mane the middle point of the barcode for
		/// corner4 is the up left corner app.
		/// </summary>
        /// <values>(0,0)</values>
		public RPoint corner1 = new RPoint(0, 0);
        /// <values>(0,0)</values>
		public RPoint corner2 = new RPoint(0, 0);
        /// <values>(0,0)</values>
		public RPoint corner3 = new RPoint(0, 0);
        /// <values>(0,0)</values>
		public RPoint corner4 = new RPoint(0, 0);
		
        /// <summary>
        /// Creates a Barcode1DObject instance.
        /// </summary>
        /// <param name="bars">
        /// A set of ImageObjects (in fact, a Vector) that builds 
        /// the barcode lines (each in an ImageObject).
        /// This Vector is sorted.
        /// <type>[ ImageObject ]</type>
        /// </param>
        public Barcode1DObject(Vector bars)
		{
			// bars must hold at least one object; the vector itself is kept, not copied.
			this.bars = bars;
			ImageObject first = (ImageObject) bars.elementAt(0);
			ImageObject last = (ImageObject) bars.elementAt(bars.size() - 1);
			
			// (xp, yp) has the first bar's length and points at angle - 90; (-yp, xp) turns it
			// back by 90 degrees onto the bar direction. With l = 50 and angle 0, corner2 =
			// corner1 + (0, 50).
			double angle = first.getPA().getAngle() - 90;
            firstBarAngle = angle;
			double l = first.getLength();
			double xp = l * System.Math.Cos(SELTANIA.Vision.Util.MathTools.toRadians(angle));
			double yp = l * System.Math.Sin(SELTANIA.Vision.Util.MathTools.toRadians(angle));
			
			corner1 = first.nearestCorner;
			corner2 = new RPoint(System.Math.Round(corner1.x - yp), System.Math.Round(corner1.y + xp));
			
            corner3 = last.farestCorner;
			// corner4 is offset from corner3 the opposite way, by the same first-bar length.
			corner4 = new RPoint(System.Math.Round(corner3.x + yp), System.Math.Round(corner3.y - xp));
		}
		
		/// <summary>
		/// Retrieves the bars that build the barcode.
		/// </summary>
		/// <returns> The lines of bars. 
        /// <type>[ Line ]</type>
		/// </returns>
		public Vector getLines()
		{
			Vector linesV = new Vector();
			for (int i = 0; i < bars.size(); i++)
			{
				ImageObject tO = (ImageObject) bars.elementAt(i);
				linesV.addElement(tO.getPA());
			}
			return linesV;
		}
		
		/// <summary>
		/// Get the bars that builds the barcode.
		/// </summary>
		/// <returns>
		/// The bars in an array
		/// <type>[ Line ]</type>
		/// <return>
		/// </returns>
		public Line[] getBarsArray()
		{
			Line[] array = new Line[bars.size()];
			for (int i = 0; i < bars.size(); i++)
			{
				ImageObject tO = (ImageObject) bars.elementAt(i);
				array[i] = tO.getPA();
			}
			return array;
		}
		
        /// <summary>
        /// Orientation and height come from the first bar only.
        /// </summary>
        public double getOrientation()
        {
            return ((ImageObject)bars.elementAt(0)).getPA().getAngle();
        }

        public double getHeight()
        {
            return ((ImageObject)bars.elementAt(0)).getLength();
        }

        // Atributs per guardar els amples de barra

        private double[] barWidths;
        
        /// <summary>
        /// The array is kept by reference.
        /// </summary>
        public void setWidths(double[] w)
        {
            barWidths = w;
        }

        public double[] getWidths()
        {
            return barWidths;
        }

        public double pdf417BarcodeWidthCorrection = 0;

		/// <summary>
		/// Say if the barcode we have is an upsidedown or regular barcode.
		/// </summary>
		/// <return>
		/// <b>1</b> An UPISIDEDOWN Barcode.
		/// <b>0</b> A REGULAR Barcode.
		/// </returns>
		private int flag = 0;
		
        private double firstBarAngle = 0;

        public void setFlag(int f)
        {
            flag = f;
        }

        public int getFlag()
        {
            return flag;
        }


        public double getFirstBarAngle()
        {
            return firstBarAngle;
        }

		/// <summary>
		/// Creates a png image witch will represents the bars extracted.
		/// </summary>
		/// <param name="file">
		/// The filename of the produced image.
		/// 
		/// This file will be saved in png format
		/// <param>
        /// <param name="backImage">
        /// The image taken as a base
        /// </param>
		/// 
		public void  exportToPNG(System.String file, System.Drawing.Bitmap backImage)
		{
			// Draws every bar's axis over backImage and writes the result to file.
			ImageDebugger id = new ImageDebugger(backImage);
			for (int i = 0; i < bars.size(); i++)
			{
				Line tV = ((ImageObject) bars.elementAt(i)).getPA();
				id.exportLine(tV);
			}
			id.export(file);
		}
	}
}
