namespace SELTANIA.Vision.Util {
	public class MathTools {
		public static double toRadians(double d) {
			return 0.01745277777777777777777777 * d;
		}
		
		public static double toDegrees(double r) {
			return(r / 0.01745277777777777777777777);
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
