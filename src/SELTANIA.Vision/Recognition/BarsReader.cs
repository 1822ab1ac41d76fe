using System;
using SELTANIA.Vision.Progress.core ;
using SELTANIA.Vision.Util ;
namespace SELTANIA.Vision.Recognition
{
	/// <summary>
	/// This class converts a Barcode1DObject instance to a codeBars array containing the widths of the bars  of the barcode.
	/// 
	/// These bars widths are used in codeTools.Decyder class to decode the barcode into a data string.
	/// 
	/// This data string meens if the barcode is upsidedown or not.
	/// </summary>
	public class BarsReader
	{
        private SELTANIA.Vision.Progress.core.ProgressMonitor progressMonitor = null;

        public BarsReader(SELTANIA.Vision.Progress.core.ProgressMonitor m)
        {
            progressMonitor = m;
        }

		/// <summary>
		/// The convertBarsToWidths builds the barcode widths array from a Barcode1DObject.
		/// </summary>
        /// <param name="algorithm">
        /// 
        /// Algorithm to be used to parse the barcode.
        /// 
        /// ALG_AREAS or ALG_LINE.
        /// </param>
		/// <param name="image">
		/// The  image where the barcode is founded.
		/// 
		/// It is needed to get the bars widths.
        /// <type>RImage</type>
		/// </param >
        /// <param name="barcode">
        /// Barcode Object whit the bars to be measured.
        /// 
        /// This object has been founded by the  
        /// Barcode1dFinder algorithm.
        /// </param>
		/// <return>
		/// The widths of the bars in an array
		/// </return>
		
        public double[] convertBarsToWidths(int algorithm, RImage image, Barcode1DObject barcode)
        {
            // Any value other than ALG_AREAS or ALG_HISTOGRAM, ALG_LINE included, uses the central
            // scanline.
            if (algorithm == ALG_AREAS) return convertAreasToBars(image, barcode);
            else if (algorithm == ALG_HISTOGRAM) return convertHistogramToBars(image, barcode);
            else return convertCentralLineToBars(image, barcode);
        }

        /// <summary>
        /// Walks from corner2 to corner3 and, at each new pixel, across the bar height, recording
        /// the share of foreground pixels. The ratios are only printed; the result is always null.
        /// </summary>
        private double[] convertHistogramToBars(RImage image, Barcode1DObject barcode) {
            // Select the middle line of the bar-code
            Vector v = new Vector();
            double whites = 0;
            double all = 0;

            RPoint p1 = barcode.corner2;
            RPoint p2 = barcode.corner3;

            Line l = Line.createLine(p1, p2);
            double angle = barcode.getOrientation() + 90;
            double height = barcode.getHeight();
            double xp = height * System.Math.Cos(SELTANIA.Vision.Util.MathTools.toRadians(angle));
            double yp = height * System.Math.Sin(SELTANIA.Vision.Util.MathTools.toRadians(angle));

            LineWalker lw = new LineWalker((int)p1.x, (int)p1.y, (int)p2.x, (int)p2.y);
            RPoint tp = lw.getNextPoint();
            RPoint last = tp;
            
            while (tp != null)
            {
                // LineWalker can yield several points that round to one pixel; a point counts only
                // when its rounded position changes, so the first point itself is never sampled
                // here.
                if ((System.Math.Round(tp.x) != System.Math.Round(last.x)) ||
                    (System.Math.Round(tp.y) != System.Math.Round(last.y)))
                {
                    RPoint tp1 = tp;
                    RPoint tp2 = new RPoint(System.Math.Round(tp1.x - yp), System.Math.Round(tp1.y + xp));

                    LineWalker lw2 = new LineWalker((int)tp1.x, (int)tp1.y, (int)tp2.x, (int)tp2.y);

                    whites = 0;
                    all = 0;

                    RPoint rp = lw2.getNextPoint();
                    RPoint rlast = rp;
                    while (rp != null)
                    {
                        if ((System.Math.Round(rp.x) != System.Math.Round(rlast.x)) ||
                            (System.Math.Round(rp.y) != System.Math.Round(rlast.y)))
                        {
                            all++;
                            int c = image.getPixel(rp);
                            if (c == RImage.FOREGROUND) whites++;

                        }
                        rlast = rp;
                        rp = lw2.getNextPoint();
                    }

                    // all is 0 when the cross line yields no new pixel, and the ratio is then NaN.
                    v.addElement(new RDouble(whites / all));
                }
                last = tp;
                tp = lw.getNextPoint();
            }

            System.Console.WriteLine("");
            for (int i = 0; i < v.size(); i++)
            {
                System.Console.Write(((RDouble)v.elementAt(i)).doubleValue() + " , ");
            }
            System.Console.WriteLine("");
            return null;
        }

        /// <summary>
        /// Scans the line joining the midpoints of the two short sides and run-length encodes the
        /// colours met along it.
        /// </summary>
        private double[] convertCentralLineToBars(RImage image, Barcode1DObject barcode)
        {
            Vector alength = new Vector();
            
            Vector acolour = new Vector();  // The color where the lines is build.
            int llength = 0;
            int lcolour = 0;

            // Select the middle line of the bar-code
            RPoint p1 = Line.createLine(barcode.corner1, barcode.corner2).getMiddlePoint();
            RPoint p2 = Line.createLine(barcode.corner3, barcode.corner4).getMiddlePoint();

            ImageDebugger debugImage = new ImageDebugger(image.getImage());

            // Build the image vector from the direct line
            LineWalker lw = new LineWalker((int)p1.x, (int)p1.y, (int)p2.x, (int)p2.y);
            RPoint tp = lw.getNextPoint();
            debugImage.exportPoint(tp);
            RPoint last = tp;

            // The first point opens the first run with length 1.
            lcolour = image.getPixel(tp);
            llength++;

            int colour;
            while (tp != null)
            {
                // Repeated points on one pixel are skipped, otherwise they would lengthen runs.
                if ((System.Math.Round(tp.x) != (System.Math.Round(last.x))) ||
                    (System.Math.Round(tp.y) != System.Math.Round(last.y)))
                {
                    debugImage.exportPoint(tp);

                    // Get the pixel colour
                    colour = image.getPixel(tp);

                    // See if his colour is different than the last...
                    if (colour != lcolour)
                    {
                        // It have been changed, so, a new line must be added.
                        acolour.addElement(new RInteger(lcolour));
                        alength.addElement(new RInteger(llength));

                        lcolour = colour;
                        llength = 1;
                    }
                    else llength++;
                }
                last = tp;
                tp = lw.getNextPoint();

            }

            if (SystemProperties.getDebug()) debugImage.export(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "scanline.png"));
            // atencio, aquests bytes finals no sabem si son fiables !

            acolour.addElement(new RInteger(lcolour));
            // Runs are stored only on a colour change, so the last run is added after the loop.
            alength.addElement(new RInteger(llength));

            // Remove quiet zones...
            if (((RInteger)acolour.elementAt(acolour.size() - 1)).intValue() == RImage.BACKGROUND)
            {
                // At most one background run is stripped at each end; length and colour entries
                // are removed together to stay aligned.
                alength.RemoveAt(acolour.size() - 1);
                acolour.RemoveAt(acolour.size() - 1);
            }

            if (((RInteger)acolour.elementAt(0)).intValue() == RImage.BACKGROUND)
            {
                alength.RemoveAt(0);
                acolour.RemoveAt(0);
            }

            double[] bwidths = new double[alength.size()];

            for (int j = 0; j < alength.size(); j++) bwidths[j] = ((RInteger)alength.elementAt(j)).intValue();
            // Widths become multiples of the narrowest run and are rounded: runs 3, 6, 9, 4 give
            // 1, 2, 3, 1.33 and then 1, 2, 3, 1. A deviation over 0.4, such as 4.5 / 3 = 1.5, only
            // prints a warning.
            double min = bwidths[0];

            for (int j = 0; j < bwidths.GetLength(0); j++) if (bwidths[j] < min) min = bwidths[j];
            double[] resWidths = new double[bwidths.GetLength(0)];
            for (int j = 0; j < bwidths.GetLength(0); j++)
            {
                bwidths[j] = bwidths[j] / min;
                resWidths[j] = System.Math.Round(bwidths[j]);

                if (System.Math.Abs(bwidths[j] - resWidths[j]) > 0.4)
                    System.Console.WriteLine("**** Can't be sure about bar width (" + bwidths[j] + ") ****");
            }
            return resWidths;
        }

        private double[] convertAreasToBars(RImage image, Barcode1DObject barcode)
        {
            // n bars give 2n - 1 entries: bar widths at even indexes, the gaps between them at odd
            // ones.
            double[] lengths = new double[barcode.bars.size() * 2 - 1];

            for (int i = 0; i < barcode.bars.size(); i++)
            {
                ImageObject bar = (ImageObject)barcode.bars.elementAt(i);
                int area = bar.getArea();
                // Bar width as area over axis length, e.g. 120 pixels over 40 gives 3.
                double length = System.Math.Abs(area / bar.getLength());
                lengths[i * 2] = length;
            }

            for (int i = 0; i < barcode.bars.size() - 1; i++)
            {
                Line lineLeft = ((ImageObject)barcode.bars.elementAt(i)).getPA();
                Line lineRight = ((ImageObject)barcode.bars.elementAt(i + 1)).getPA();     // atencio!!! Aqui no important <<left>> o <<right>>

                Line t;

                // The shorter line becomes lineLeft, so perpendiculars from its endpoints land on
                // the longer one.
                if (lineLeft.getLength() > lineRight.getLength())
                {
                    t = lineRight;
                    lineRight = lineLeft;
                    lineLeft = t;
                }

                Line hl1 = lineLeft.getPerp(new RPoint(lineLeft.x1, lineLeft.y1), 500);
                Line hl2 = lineLeft.getPerp(new RPoint(lineLeft.x2, lineLeft.y2), 500);

                RPoint cp1 = lineRight.getIntersect(hl1);
                RPoint cp2 = lineRight.getIntersect(hl2);

                // The quadrilateral spans the gap between the two bars; the gap width is its
                // background pixel count over the shorter length, e.g. 90 / 30 = 3.
                Polygon p = new Polygon();
                p.addPoint((int)lineLeft.x1, (int)lineLeft.y1);
                p.addPoint((int)lineLeft.x2, (int)lineLeft.y2);
                p.addPoint((int)cp2.x, (int)cp2.y);
                p.addPoint((int)cp1.x, (int)cp1.y);

                // search the starting point
                RPoint vs = new Line(lineLeft.x1, lineLeft.y1, cp2.x, cp2.y).getMiddlePoint();
                // vs, the midpoint of a diagonal, starts the fill; rounding lets the int casts
                // address the nearest pixel.
                vs.x = System.Math.Round(vs.x);
                vs.y = System.Math.Round(vs.y);

                lengths[i * 2 + 1] = getPolygonColorSize(image, p, vs, RImage.BACKGROUND);
                lengths[i * 2 + 1] = System.Math.Abs(lengths[i * 2 + 1] / lineLeft.getLength());
            }
            
            return lengths;
        }

        /// <summary>
        /// Calculate the are of a pixel region starting from a given pixel 
        /// and with a given color.
        /// </summary>
        /// <param name="image">
        /// The source image
        /// </param>
        /// <param name="startingPoint">
        /// The point from where start searching the object
        /// </param>
        /// <param name="black">
        /// The color of the Object to look for.
        /// <type>int color</type> 
        /// </param>
        /// 
        /// <return>
        /// The area of the object.
        /// <type>int</type>  
        /// </return>
        public int getAreaSize(RImage image, RPoint startingPoint, int black)
        {
            // 4-connected flood fill counting pixels of colour black. Neighbours are marked read
            // even when they don't match, so each pixel is tested once. The start counts as 1
            // whatever its colour, so a null start returns 1.
            SELTANIA.Vision.Util.Vector nextPoints = new SELTANIA.Vision.Util.Vector();
            bool[,] wasRead = new bool[image.getWidth(), image.getHeight()];

            int area = 1;

            RPoint actualPoint = startingPoint;
            if (actualPoint != null)
                wasRead[(int)actualPoint.x, (int)actualPoint.y] = true;

            while (actualPoint != null)
            {
                RPoint t;
                // try next X - 1 
                if (actualPoint.x > 0)
                {
                    t = new RPoint(actualPoint.x - 1, actualPoint.y);
                    if (!wasRead[(int)t.x, (int)t.y])				// take out comes from visited
                    {
                        if (image.getPixel(t) == black)
                        {
                            area++;
                            nextPoints.addElement(t);
                        }
                    }
                    wasRead[(int)t.x, (int)t.y] = true;
                }

                // try next X + 1
                if (actualPoint.x < image.getWidth() - 1)
                {
                    t = new RPoint(actualPoint.x + 1, actualPoint.y);
                    if (!wasRead[(int)t.x, (int)t.y])				// take out comes from visited
                    {
                        if (image.getPixel(t) == black)
                        {
                            area++;
                            nextPoints.addElement(t);
                        }
                    }
                    wasRead[(int)t.x, (int)t.y] = true;
                }

                // try next Y - 1
                if (actualPoint.y > 0)
                {
                    t = new RPoint(actualPoint.x, actualPoint.y - 1);
                    if (!wasRead[(int)t.x, (int)t.y])				// take out comes from visited
                    {
                        if (image.getPixel(t) == black)
                        {
                            area++;
                            nextPoints.addElement(t);
                        }
                    }
                    wasRead[(int)t.x, (int)t.y] = true;
                }

                // try next Y + 1
                if (actualPoint.y < image.getHeight() - 1)
                {
                    t = new RPoint(actualPoint.x, actualPoint.y + 1);
                    if (!wasRead[(int)t.x, (int)t.y])				// take out comes from visited
                    {
                        if (image.getPixel(t) == black)
                        {
                            area++;
                            nextPoints.addElement(t);
                        }
                    }
                    wasRead[(int)t.x, (int)t.y] = true;
                }

                actualPoint = null;
                if (nextPoints.size() > 0)
                {
                    actualPoint = (RPoint)nextPoints.elementAt(0);
                    nextPoints.RemoveAt(0);
                }
            }

            return area;

        }

        /// <summary>
        /// Calculate the are of a pixel region starting from a given pixel 
        /// and with a given color.
        /// </summary>
        /// <param name="image">
        /// The image containing the points.
        /// </param>
        /// <param name="startingPoint">
        /// The point from where start searching in the image
        /// </param>
        /// <param name="color">
        /// the color of the pixel region searched
        /// </param>
        /// 
        /// <returns>
        /// The area of the object
        /// </returns>
        private int getPolygonColorSize(RImage image, Polygon pol, RPoint startingPoint, int color)
        {
            // The fill spreads over every pixel inside pol reachable from the start, whatever its
            // colour, so pixels of another colour inside the gap do not stop it; only pixels of
            // color are counted. startingPoint must be non-null and inside the image.
            SELTANIA.Vision.Util.Vector nextPoints = new SELTANIA.Vision.Util.Vector();
            bool[,] wasRead = new bool[image.getWidth(), image.getHeight()];

            // set read points as false
            for (int i = 0; i < image.getWidth(); i++)
            {
                for (int j = 0; j < image.getHeight(); j++)
                {
                    wasRead[i, j] = false;
                }
            }

            RPoint actualPoint = startingPoint;
            int area = 0;

            // Unlike getAreaSize, the start counts only if it has the colour.
            if (image.getPixel(actualPoint) == color) area++;
            wasRead[(int)actualPoint.x, (int)actualPoint.y] = true;

            int leng = 0;

            while (actualPoint != null)
            {
                RPoint t;

                // try next X - 1 
                if (actualPoint.x > 0)
                {
                    t = new RPoint(actualPoint.x - 1, actualPoint.y);
                    if (!wasRead[(int)t.x, (int)t.y])				// take out comes from visited
                    {
                        if (pol.contains((int)t.x, (int)t.y))
                        {
                            if (image.getPixel(t) == color) area++;
                            nextPoints.addElement(t);
                            leng++;
                        }
                    }
                    wasRead[(int)t.x, (int)t.y] = true;
                }

                // try next X + 1
                if (actualPoint.x < image.getWidth() - 1)
                {
                    t = new RPoint(actualPoint.x + 1, actualPoint.y);
                    if (!wasRead[(int)t.x, (int)t.y])				// take out comes from visited
                    {
                        if (pol.contains((int)t.x, (int)t.y))
                        {
                            if (image.getPixel(t) == color) area++;
                            nextPoints.addElement(t);
                            leng++;
                        }
                    }
                    wasRead[(int)t.x, (int)t.y] = true;
                }

                // try next Y - 1
                if (actualPoint.y > 0)
                {
                    t = new RPoint(actualPoint.x, actualPoint.y - 1);
                    if (!wasRead[(int)t.x, (int)t.y])				// take out comes from visited
                    {
                        if (pol.contains((int)t.x, (int)t.y))
                        {
                            if (image.getPixel(t) == color) area++;
                            nextPoints.addElement(t);
                            leng++;
                        }
                    }
                    wasRead[(int)t.x, (int)t.y] = true;
                }

                // try next Y + 1
                if (actualPoint.y < image.getHeight() - 1)
                {
                    t = new RPoint(actualPoint.x, actualPoint.y + 1);
                    if (!wasRead[(int)t.x, (int)t.y])				// take out comes from visited
                    {
                        if (pol.contains((int)t.x, (int)t.y))
                        {
                            if (image.getPixel(t) == color) area++;
                            nextPoints.addElement(t);
                            leng++;
                        }
                    }
                    wasRead[(int)t.x, (int)t.y] = true;
                }

                actualPoint = null;
                if (nextPoints.size() > 0)
                {
                    actualPoint = (RPoint)nextPoints.elementAt(0);
                    nextPoints.RemoveAt(0);
                }
            }

            return area;
        }

        /// <summary>
        /// Selectors for convertBarsToWidths.
        /// </summary>
        public static int ALG_AREAS = 0;
        public static int ALG_LINE = 1;
        public static int ALG_HISTOGRAM = 2;
	}
}
