using System;

namespace SELTANIA.Vision.Recognition
{
    /// <summary>
    /// Summary description for LineWalker.
    /// </summary>
    public class LineWalker
    {
        public static LineWalker Create(Line l)
        {
            // Coordinates are truncated to int, so the walk starts on the truncated start point.
            return new LineWalker((int)l.x1, (int)l.y1, (int)l.x2, (int)l.y2);
        }

        public static LineWalker Create(Line l, double len)
        {
            LineWalker lw = Create(l);
            // Must be set after Create, because init resets lengthModifier to 1.
            lw.lengthModifier = len;
            return lw;
        }

        public LineWalker(int x1, int y1, int x2, int y2)
        {
            init(x1, y1, x2, y2, 1);
        }

        private int startX = 0;
        private int startY = 0;
        private int endX = 0;
        private int endY = 0;
        private double stepX = 999999;
        private double stepY = 999999;
        private double w = 0;
        private double h = 0;
        private double lengthModifier = 1.0;
        private double pointerX = 0;
        private double pointerY = 0;


        /**
         * Init with the values of the line
         * @param x1 int origin X
         * @param y1 int origin y
         * @param x2 int
         * @param y2
         * @param len
         */
        public void init(int x1, int y1, int x2, int y2, double len)
        {
            this.startX = x1;
            this.startY = y1;
            this.endX = x2;
            this.endY = y2;
            this.lengthModifier = len;
            this.w = x2 - x1;
            this.h = y2 - y1;
            if (w == 0 && h == 0)
            {
                // For a zero-length line, 0.1 already exceeds the 0 limits, so the first
                // getNextPoint returns null.
                stepY = 0.1;
                stepX = 0.1;
            }
            else
            {
                // The longer axis advances by exactly 1 per step and the shorter by a fraction.
                // Example: w=10, h=4 gives stepX=1, stepY=0.4.
                if (Math.Abs(h) > Math.Abs(w))
                {
                    stepY = 1;
                    stepX = Math.Abs(w) / Math.Abs(h);
                }
                else
                {
                    stepX = 1;
                    stepY = Math.Abs(h) / Math.Abs(w);
                }
            }
            // Signs are applied after the magnitudes are computed, so the walk heads toward the
            // end point.
            if (h < 0) stepY *= -1;
            if (w < 0) stepX *= -1;
            pointerY = 0;
            pointerX = 0;
        }

        /**
         * Returns the next point in the sequence
         * @return RPoint the next point in the walking sequence, null at the end
         */
        public RPoint getNextPoint()
        {
            // Advances before checking, so the start point is never returned but the end point is.
            // Example: w=10 yields offsets 1..10, then null.
            pointerY += stepY;
            pointerX += stepX;
            // The limit is scaled by lengthModifier. A value of 2 walks twice the line's length
            // past the start. After the first null, the pointers keep growing, so later calls also
            // return null until init is called again.
            if (Math.Abs(pointerY) > Math.Abs(h * lengthModifier)) return null;
            if (Math.Abs(pointerX) > Math.Abs(w * lengthModifier)) return null;
            return new RPoint(startX + pointerX, startY + pointerY);
        }
    }
}
