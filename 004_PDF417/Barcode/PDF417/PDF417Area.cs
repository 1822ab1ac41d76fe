/*
 * Holds two boundary Line values, a private reverse flag and a width correction, all assigned once
 * by the constructor.
 */
using SELTANIA.Vision.Recognition;

namespace SELTANIA.Vision.Barcode.PDF417
{
	public class PDF417Area
	{
		public Line startBar;
		public Line endBar;
		bool reverse = false;
		public double barcodeWidthCorrection = 0;
		public PDF417Area(Line start, Line end, bool rev, double correction) {
			startBar = start; 
			endBar = end; 
			reverse = rev;
			barcodeWidthCorrection = correction;
		}
	}
}
