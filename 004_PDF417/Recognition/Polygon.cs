/*
 * Stores a polygon as an ordered list of integer vertices and tests whether a point lies inside by
 * casting a ray to the right and counting edge crossings. A bounding-rectangle check rejects
 * distant points before any edge is walked.
 */
using System; using System.IO; using System.Text;
using SELTANIA.Vision.Recognition; using SELTANIA.Vision.Util;
using System.Drawing; using System.Drawing.Imaging; 

namespace SELTANIA.Vision.Recognition {
    public class Polygon : Vector
    {

        public void addPoint(int x, int y)
        {
            addElement(new Point(x, y));
        }

        public int getX(int i)
        {
            return ((Point)elementAt(i)).X;
        }
        public Point getPoint(int i)
        {
            return (Point)elementAt(i);
        }
        public int getY(int i)
        {
            return ((Point)elementAt(i)).Y;
        }
        /// <summary>
        /// Points on the rightmost column or bottom row of the bounding box are reported outside,
        /// because Rectangle.Contains excludes X + Width and Y + Height.
        /// </summary>
        public bool contains(int x, int y)
        {
            return containsRightRay(x, y);
        }
        private bool containsEvenOdd(int x, int y)
        {
            int i, j;
            bool c = false;

            for (i = 0, j = size() - 1; i < size(); j = i++)
            {
                if (((getY(i) <= y) && (y < getY(j))) ||
                    ((getY(j) <= y) && (y < getY(i))))
                    if (x < ((getX(j) - getX(i))
                            * (y - getY(i)) / (getY(j) - getY(i))
                            + getX(i)))
                        c = !c;
            }
            return c;
        }
        private bool containsRightRay(int x, int y)
        {

            // Fewer than three vertices enclose no area, so nothing is inside.
            if (size() <= 2)
            {
                return false;
            }

            if (!calculateRect().Contains(x, y))
            {
                return false;
            }


            int hits = 0;

            int lastx = getX(size() - 1);
            int lasty = getY(size() - 1);
            int curx = 0;
            int cury = 0;

            // Walk the edges of the polygon
            for (int i = 0; i < size(); i++)
            {
                // Each edge runs from the previous vertex to the current one; the first edge
                // closes the polygon from the last vertex back to vertex 0.
                if (i > 0)
                {
                    lastx = curx;
                    lasty = cury;
                }
                curx = getX(i);
                cury = getY(i);

                // Horizontal edges are skipped because the ray runs along them, and the adjacent
                // edges decide the count.
                if (cury == lasty)
                {
                    continue;
                }

                int leftx;
                // An edge whose x range lies wholly at or left of the point cannot be crossed by a
                // ray going right.
                if (curx < lastx)
                {
                    if (x >= lastx)
                        continue;
                    leftx = curx;
                }
                else
                {
                    if (x >= curx)
                        continue;
                    leftx = lastx;
                }

                double test1, test2;
                // The y range is half-open, with the lower end included and the upper end
                // excluded, so a vertex shared by two edges counts once.
                if (cury < lasty)
                {
                    if (y < cury || y >= lasty)
                        continue;
                    // A point left of both ends of the edge crosses it without further arithmetic.
                    if (x < leftx)
                    {
                        hits++;
                        continue;
                    }
                    test1 = x - curx;
                    test2 = y - cury;
                }
                else
                {
                    if (y < lasty || y >= cury)
                        continue;
                    if (x < leftx)
                    {
                        hits++;
                        continue;
                    }
                    test1 = x - lastx;
                    test2 = y - lasty;
                }

                // If Test1/Test2 < (lastx-curx)/(lasty-cury) ...
                if (test1 < (test2 / (lasty - cury) * (lastx - curx)))
                {
                    hits++;
                }
            }
            // An odd hit count means inside. For the square (0,0),(10,0),(10,10),(0,10) and point
            // (5,5), only the edge from (10,0) to (10,10) counts, so hits is 1 and the result is
            // true.
            return ((hits & 1) != 0);

        }

        /// <summary>
        /// Width and height are max minus min, so vertices spanning x 0 to 10 give width 10.
        /// </summary>
        private Rectangle calculateRect()
        {
            // Calculate bounding rectangle
            int minx = 999999;
            int miny = 999999;
            int maxx = -999999;
            int maxy = -999999;

            for (int n = 0; n < size(); n++)
            {
                int x = getX(n);
                minx = Math.Min(minx, x);
                maxx = Math.Max(maxx, x);
                int y = getY(n);
                miny = Math.Min(miny, y);
                maxy = Math.Max(maxy, y);
            }
            return new Rectangle(minx, miny, maxx - minx, maxy - miny);
        }
    }
}
