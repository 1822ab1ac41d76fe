/*
 * Holds a point with double coordinates, gives its Euclidean distance to another point, for
 * example (0,0) to (3,4) is 5, and prints as (x,y).
 */
using System;
using SELTANIA.Vision.Util;
namespace SELTANIA.Vision.Recognition
{

    public class RPoint
    {
        public double x = 0;
        public double y = 0;

        public RPoint(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double distanceTo(RPoint p)
        {
            return Math.Sqrt((p.x - x) * (p.x - x) + (p.y - y) * (p.y - y));
        }

        public override string ToString()
        {
            return "(" + x + "," + y + ")";
        }
    }
}
