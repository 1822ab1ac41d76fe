using System;
using  SELTANIA.Vision.Util ;

namespace SELTANIA.Vision.Recognition
{
    /// <summary>
    /// Segment between (x1,y1) and (x2,y2). The coefficients a, b, c give the infinite line a*x +
    /// b*y + c = 0, which getDistance uses.
    /// </summary>
    public class Line
    {
        public double x1 = 0.0;
        public double y1 = 0.0;
        public double x2 = 0.0;
        public double y2 = 0.0;
        internal double slopeAngle = 0.0;
        internal double slope = 0.0;
        internal double length = 0.0;

        internal double a = 0;
        internal double b = 0;
        internal double c = 0;
        public double distanceToNextLine = 0.0;

        public Boolean marked = false;

        public override string ToString()
        {
            return x1 + " , "
                + y1 + " - "
                + x2 + " , "
                + y2;
        }



        /**
        * Create a Line by the ends points
        * @param p1 RPoint One end of the Line
        * @param p2 RPoint other end of the Line
        */
        public static Line createLine(RPoint p1,RPoint p2)
        {
            return new Line(p1.x,p1.y,p2.x,p2.y);
        }

        /**
       * Constructor for line.
       * @param x1 double One end-point X coordinate
       * @param y1 double One end-point Y coordinate
       * @param x2 double Other end-pint X coordinate
       * @param y2 double Other end-pint Y coordinate
       */
        public Line(double x1, double y1, double x2, double y2)
        {
            this.x1 = x1;
            this.x2 = x2;
            this.y1 = y1;
            this.y2 = y2;
            this.a = y2 - y1;
            this.b = x1 - x2;
            // Simplifies to x2*y1 - x1*y2, the same c that getIntersect builds. Example:
            // (0,0)-(2,2) gives a=2, b=-2, c=0.
            this.c = -(x1 - x2) * y1 + (y1 - y2) * x1;

            float distanceX = (float)(x2 - x1);
            float distanceY = (float)(y2 - y1);

            // A zero-length segment also lands here: angle 90, slope 0, length 0.
            if (distanceX == 0)
            {
                slopeAngle = 90;
                // Vertical lines also report slope 0, so check getAngle before trusting getSlope.
                slope = 0;
                length = Math.Abs(distanceY);
            }
            else if (distanceY == 0)
            {
                // Horizontal lines report 0 in both directions, never 180.
                slopeAngle = 0;
                slope = 0;
                length = Math.Abs(distanceX);
            }
            else
            {
                // Atan gives (-90,90). The two adjustments below add 180 whenever distanceX < 0,
                // so angles fall in (-90,270). Example: dx=-1, dy=-1 gives 45+180 = 225.
                slopeAngle = MathTools.toDegrees(Math.Atan(distanceY / distanceX));
                if (distanceY < 0 && distanceX < 0)
                    slopeAngle += 180;
                if (distanceY >= 0 && distanceX < 0)
                    slopeAngle += 180;
                slope = distanceY / distanceX;
                length = Math.Sqrt(distanceY * distanceY
                    + distanceX * distanceX);
            }
        }


        /**
         * Creates a new line starting from the true start point, but setting a new length
         * @param newLen double New length
         * returns Line
         */
        public Line enlargeLine(double newLen)
        {
            // Keeps the start point and direction, so it can shorten or lengthen the segment.
            RPoint p = getPointInSegment(newLen);
            return new Line(x1, y1, p.x, p.y);
        }

        /**
         * Returns the length of the line
         * @return double Length
         */
        public double getLength()
        {
            return length;
        }

        /**
        * Return line's slope;
        * @return double the slope.
        */
        public double getSlope()
        {
            return slope;
        }

        /**
         * Line angle.
         * @return double line angle
         */
        public double getAngle()
        {
            return slopeAngle;
        }

        /**
         * Returns a point in a line, at a given distance from the firt end pint of the segment
         * @param distance double the distance from the segment star to search the point
         * @return RPoint requested point
         */
        public RPoint getPointInSegment(double distance)
        {
            // A distance beyond length extrapolates past the end point. Example: (0,0)-(10,0) at
            // distance 20 gives (20,0). A zero length divides by zero and yields NaN coordinates.
            double x = this.x1 + distance / length * (this.x2 - this.x1);
            double y = this.y1 + distance / length * (this.y2 - this.y1);
            return new RPoint(x, y);
        }


        /**
         * Returns the middle point of a line
         * @return RPoint center
         */
        public RPoint getMiddlePoint()
        {
            double x = this.x1 + 0.5 * (this.x2 - this.x1);
            double y = this.y1 + 0.5 * (this.y2 - this.y1);

            return new RPoint(x, y);
        }


        /**
         * Returns if a line is center aligned with other
         *
         *
         */

        public Boolean isCenterAligned(Line line)
        {
            return isCenterAligned(line, 0.1);
        }

        /// <summary>
        /// Measures how far the other line's midpoint lies from this line's 500-long perpendicular
        /// through its middle. Example: other length 200, thr 0.1 means it must lie within 20. The
        /// comparison is strict, so a zero-length other line never counts as aligned.
        /// </summary>
        public Boolean isCenterAligned(Line line, double thr)
        {
            Line perp = getPerp();

            double d = perp.getDistance(line.getMiddlePoint());


            double limit = thr * System.Math.Abs(line.getLength());
            return d < limit;
        }


        /**
         * Computes the intersection point with other line
         * @param line RLine Other line
         * @return RPoint of intersection; throws an exception if lines are parallel
         */
        public RPoint getIntersect(Line line)
        {
            // Works on the infinite lines, not the segments, so the point may lie outside both.
            double a1 = 0;
            double a2 = 0;
            double b1 = 0;
            double b2 = 0;
            double c1 = 0;
            double c2 = 0;
            double det = 0;

            a1 = this.y2 - this.y1;
            b1 = this.x1 - this.x2;
            c1 = this.x2 * this.y1 - this.x1 * this.y2;

            a2 = line.y2 - line.y1;
            b2 = line.x1 - line.x2;
            c2 = line.x2 * line.y1 - line.x1 * line.y2;

            det = a1 * b2 - a2 * b1;

            // Parallel, coincident or zero-length lines all give det 0. Example: (0,0)-(2,2) with
            // (0,2)-(2,0) gives det -8 and the point (1,1).
            if (det == 0)
                throw new Exception("Cannot intersect lines");

            double ix = (b1 * c2 - b2 * c1) / det;
            double iy = (a2 * c1 - a1 * c2) / det;

            return new RPoint(ix, iy);
        }



        /**
         * Returns the distance of a point to the line
         * @param p RPoint point in mind
         * @return double distance
         */
        public double getDistance(RPoint p)
        {
            // Perpendicular distance to the infinite line. A zero-length line gives 0/0 here.
            return Math.Abs(a * p.x + b * p.y + c) / Math.Sqrt(a * a + b * b);
        }

        /**
         * Returns a perpendicular line in the middle of this one
         * @param dist double length of perpendicular
         * @return RLine the perpendicular line
         */
        public Line getPerp(double dist)
        {
            RPoint half = this.getMiddlePoint();
            double angle = getAngle();
            angle += 90;
            if (angle >= 360) angle -= 360;
            // The start is the exact midpoint, but the far end is truncated to int. The result is
            // therefore only roughly perpendicular and roughly dist long.
            return createLine(half,
                              new RPoint(
                                        (int)(half.x + dist * System.Math.Cos(MathTools.toRadians(angle)))
                                        , (int)(half.y + dist * System.Math.Sin(MathTools.toRadians(angle)))
                                        )
                              );
        }

        public Line getPerp(RPoint p, double dist)
        {
            double angle = getAngle();
            angle += 90;
            if (angle >= 360) angle -= 360;
            // Same as getPerp(dist), but it starts at p. The far end is again truncated to int.
            return createLine(p,
                              new RPoint(
                                        (int)(p.x + dist * System.Math.Cos(MathTools.toRadians(angle)))
                                        , (int)(p.y + dist * System.Math.Sin(MathTools.toRadians(angle)))
                                        )
                              );
        }

        /**
        * Returns a perpendicular line in the middle of this one, of a default length of 500
       * @return RLine the perpendicular line
       */
        public Line getPerp()
        {
            return getPerp(500);
        }

        /**
         * Parallelism check, not implemented: always returns false
         * @param line RLine Other line implied
         * @return boolean false
         */
        public Boolean isParallel(Line line, int h)
        {
            return false;
        }

        /**
         * Return the start point of the line
         * @return RPoint start point
         */
        public RPoint getStartPoint()
        {
            return new RPoint(this.x1, this.y1);
        }
        /**
         * Return the end point of the line
         * @return RPoint end point
         */
        public RPoint getEndPoint()
        {
            return new RPoint(this.x2, this.y2);
        }


        /**
         * Debug this Line
         */
        public void debug()
        {
            System.Console.WriteLine("Slope " + slope);
            System.Console.WriteLine("Slope angle " + slopeAngle);
        }
    }
}
