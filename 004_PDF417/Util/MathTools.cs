/*
 * Converts between degrees and radians, for example 180 degrees to pi, and allocates zero-filled
 * jagged int arrays of r rows by c columns.
 */
namespace SELTANIA.Vision.Util {
	public class MathTools {
		public static double toRadians(double d) {
			return (System.Math.PI / 180) * d;
		}
		
		public static double toDegrees(double r) {
			return(r / (System.Math.PI / 180));
		}
		
		public static int[][] createArray2D(int r, int c)
		{
			int[][] array = new int[r][];
			for(int i=0; i < r; i++)
				array[i] = new int[c];
			return array;
		}
	}
}
