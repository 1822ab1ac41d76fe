namespace SELTANIA.Vision.Util
{
    public class MathTools
    {
        /** converts an angle containing degress in radians a radian value */
        public static double toRadians(double d)
        {
            // 180 degrees gives PI.
            return (System.Math.PI / 180) * d;
        }
        /** converts a radian angle into a degree angle */
        public static double toDegrees(double r)
        {
            return r / (System.Math.PI / 180);
        }

        /// <summary>
        /// Jagged r by c array of zeros. An r of zero gives an empty outer array.
        /// </summary>
        public static int[][] createArray2D(int r, int c)
        {
            int[][] retValue = new int[r][];
            for (int i = 0; i < r; i++)
                retValue[i] = new int[c];
            return retValue;
        }

    }
}
