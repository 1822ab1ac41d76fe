/*
 * Walks the pixels along a line and records color edges. For each edge it stores the distance from
 * the previous edge of the same kind, where that span started, and whether it is B2W or W2B.
 * counter holds the number of filled entries in the line-length arrays.
 */
using SELTANIA.Vision.Recognition;

namespace SELTANIA.Vision.Barcode.PDF417
{
	public class ScanLine
	{
		Line line;
		RImage image;
		public int[] eDistances;
		public int[] positions;
		public int[] typeOfEdge;
		public int counter;
		public static int B2W = 0;
		public static int W2B = 1;
		public double barcodeWidthCorrection = 0;

		public ScanLine(RImage im, Line scanLine, double correction)
		{
		  image = im;
		  line = scanLine;
	 	  barcodeWidthCorrection = correction;
		  Init();
		}

		private void Init() {
		  eDistances = new int[(int)line.getLength()];
		  positions = new int[eDistances.GetLength(0)];
		  typeOfEdge = new int[eDistances.GetLength(0)];
		  int j = 0;
		  // Starting as foreground means a line that opens on background registers a B2W edge at
		  // its first pixel.
		  int prevColor = RImage.FOREGROUND;
		  int prevPosB2W = 0;
		  int prevPosW2B = 0;
		  LineWalker walker = LineWalker.Create(line);
		  RPoint ep = walker.getNextPoint();
		  while(ep != null) {
			j++;
			int color = image.getPixel(ep);
			if (prevColor == RImage.FOREGROUND && color == RImage.BACKGROUND) {
			  // The first foreground-to-background edge has nothing to measure from, so it is only
			  // remembered. With pixels F F B B F, j=3 sets prevPosB2W, and j=5 stores distance 5
			  // from position 0 at index 0.
			  if (counter > 0) {
			    eDistances[counter] = j - prevPosB2W;
				typeOfEdge[counter] = B2W;
				positions[counter++] = prevPosB2W;
              }
			  prevPosB2W = j;
			}
			if (prevColor == RImage.BACKGROUND && color == RImage.FOREGROUND) {
			  eDistances[counter] = j - prevPosW2B;
			  typeOfEdge[counter] = W2B;
			  positions[counter++] = prevPosW2B;
			  prevPosW2B = j;
			}
			prevColor = color;
			ep = walker.getNextPoint();
		  }
		}
		
	}
}
