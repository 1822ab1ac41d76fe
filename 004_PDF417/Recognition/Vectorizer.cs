/*
 * Traces straight runs of pixels whose value is 0 and returns each run as a line from its first to
 * its last pixel. findLine takes the first such pixel in row-major order and repeatedly steps to a
 * neighbouring 0 pixel. It stops when none is left or when checkChord finds that the new pixel
 * would bend the run away from a straight chord. Each consumed pixel is overwritten with 1, which
 * lets vectorize keep calling findLine until no 0 pixel remains. The input image is changed in
 * place.
 */
using System;
using SELTANIA.Vision.Util;
namespace SELTANIA.Vision.Recognition
{
    public class Vectorizer
    {
        Vector points = new Vector();

        public VectorizedImage vectorize(RImage image)
        {
            VectorizedImage l = new VectorizedImage();

            // Every call consumes at least its start pixel, so the loop ends once all 0 pixels are
            // used up.
            Line line = findLine(image);
            while (line != null)
            {
                l.addLine(line);
                line = findLine(image);
            }
            return l;
        }

        Line findLine(RImage image)
        {
            RPoint start = null;
            RPoint end = null;
            RPoint lastPixel = null;
            Vector all = new Vector();
            int background = 0;
            int foreground = 1;

            // Both loops stop as soon as a start pixel is found; getPixel takes the row, then the
            // column.
            for (int j = 0; j < image.getHeight() && start == null; j++)
                for (int i = 0; i < image.getWidth() && start == null; i++)
                    if (image.getPixel(j, i) == background)
                        start = new RPoint(i, j);

            if (start == null)
                return null;	// No lines

            // Found a possible start point
            all.addElement(start);
            lastPixel = start;
            image.setPixel(start, foreground);

            // A pixel rejected by checkChord keeps its value 0 and can start a later line.
            end = getNeighbour(image, start, background);
            while (end != null)
            {
                if (!checkChord((int)end.x, (int)end.y, all))
                {
                    // The point should break the line
                    break;
                }
                all.addElement(end);
                lastPixel = end;
                image.setPixel(end, foreground);
                end = getNeighbour(image, end, background);
                if (end == null)
                    Console.WriteLine("end point " + lastPixel);
            }
            return new Line(start.x, start.y, lastPixel.x, lastPixel.y);
        }
        /// <summary>
        /// Returns the first in-bounds neighbour, trying the eight offsets in the order listed,
        /// whose value equals the third argument, or null if none matches.
        /// </summary>
        RPoint getNeighbour(RImage image, RPoint p, int foreground)
        {
            int[][] touples ={
            		new int[]{1,0},
            		new int[]{1,1},
            		new int[]{0,1},
            		new int[]{-1,1},
            		new int[]{-1,0},
            		new int[]{-1,-1},
            		new int[]{0,-1},
            		new int[]{1,-1}
            };
            for (int i = 0; i < touples.GetLength(0); i++)
            {
                RPoint n = new RPoint(p.x + touples[i][0], p.y + touples[i][1]);
                if (n.x < image.getWidth() && n.y < image.getHeight()
                    && n.x >= 0 && n.y >= 0 && image.getPixel(n.y, n.x) == foreground)
                    return n;
            }
            return null; // Nothing nearby;		
        }

        /// <summary>
        /// Accepts (x,y) only if every earlier point except the first lies within 1 pixel of the
        /// line through the first point and (x,y). The distance is the smaller of the horizontal
        /// and vertical offsets. Example: first point (0,0) and candidate (4,2) give slope 0.5 and
        /// intercept 0; point (1,1) is 0.5 off and passes, while point (1,2) is 1.5 off and fails.
        /// </summary>
        bool checkChord(int x, int y, Vector pts)
        {
            float a = 0;
            float b = 0;
            float c = 0;
            float d = 0;
            double xx = 0;
            double yy = 0;
            double diff = 0;
            RPoint p = (RPoint)pts.elementAt(0);
            a = (float)(p.x - x);
            b = (float)(p.y - y);
            // For a vertical chord (a is 0) or a horizontal one (b is 0), no slope is formed and
            // the offset is measured along the single axis that matters.
            if (a != 0 && b != 0)
            { // If it is 0 it is a strict N-S or E-W
                c = (b / a);
                d = y - c * x;
            }
            for (int i = 1; i < pts.size(); i++)
            {
                p = (RPoint)pts.elementAt(i);
                if (a == 0)
                    diff = (float)System.Math.Abs(p.x - x);
                else if (b == 0)
                    diff = (float)System.Math.Abs(p.y - y);
                else
                {
                    xx = (p.y - d) / c;
                    yy = c * p.x + d;
                    diff = System.Math.Min(System.Math.Abs(p.x - xx), System.Math.Abs(p.y - yy));
                }
                if (diff > 1)
                {
                    Console.WriteLine("fail " + diff);
                    return false;
                }
            }
            return true;
        }

    }
}
