using System;

namespace SELTANIA.Vision.Recognition
{
    public class RPoint {
        public double x=0.0;
        public double y=0.0;


        /**
         * Sets values of this RPoint
         * @param x double X coordinate
         * @param y double Y coordinate
         */
        public RPoint(double x, double y)
        {
            this.x=x;
            this.y=y;
        }

        /**
         * Returns the distance to other Point
         * @param p RPoint
         * @return double
         */
        public double distanceTo(RPoint p)
        {
            // Euclidean distance. The fields are public and mutable, so callers may change a point
            // after passing it.
            return System.Math.Sqrt((( p.x - x)*(p.x-x))+(( p.y - y)*(p.y-y)));
        }

        public override string ToString()
        {
            return "("+x+","+y+")";
        }
}
}
