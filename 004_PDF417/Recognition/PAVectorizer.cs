/*
 * Scans an image row by row for unvisited foreground pixels and builds an ImageObject from each
 * one found. It keeps objects whose area lies strictly between minArea and maxArea, calls
 * calculatePA on each kept one and hands them to a VectorizedImage. The scan position lives in
 * currentI and currentJ so each findObject call resumes where the previous one stopped. The
 * image's visited flags stop a pixel being reported twice and are reset before the scan and again
 * before calculatePA runs.
 */
using System;
using SELTANIA.Vision.Util;
namespace SELTANIA.Vision.Recognition
{
    public class PAVectorizer
    {
        Vector points = new Vector();
        /// <summary>
        /// The defaults of 30 and 9000 can be overridden by an environment variable or
        /// SystemProperties entry of the same name. They are read once when the vectorizer is
        /// built, and a non-numeric value makes Convert.ToInt32 throw.
        /// </summary>
        public int minArea = Convert.ToInt32(SystemProperties.getProperty("minArea", "30"));
        public int maxArea = Convert.ToInt32(SystemProperties.getProperty("maxArea", "9000"));
        public Boolean debug = SystemProperties.getDebug();
        RPoint pointer = new RPoint(0, 0);
        int currentI = 0;
        int currentJ = 0;

        public VectorizedImage vectorize(RImage image)
        {
            VectorizedImage l = new VectorizedImage();
            Vector objects = new Vector();

            image.initializeVisited();
            currentI = 0;
            currentJ = 0;
            ImageObject o = findObject(image);
            while (o != null)
            {
                // Both bounds are exclusive, so with the defaults an object of area exactly 30 is
                // discarded.
                if (o.getArea() > minArea && o.getArea() < maxArea)
                {
                    objects.addElement(o);
                }
                else if (debug)
                {
                    Console.WriteLine("Object discarded, area= " + o.getArea());
                }
                o = findObject(image);
            }
            image.initializeVisited();
            for (int i = 0; i < objects.size(); i++)
            {

                o = (ImageObject)objects.elementAt(i);
                o.calculatePA(image);
                l.addObject(o);
            } return l;
        }

        ImageObject findObject(RImage image)
        {
            while (currentJ < image.getHeight())
            {
                // Each call restarts the current row at column 0, and pixels already handled in
                // that row are skipped through their visited flags.
                currentI = 0;
                while (currentI < image.getWidth())
                {
                    if (!image.getVisited(currentI, currentJ))
                    {
                        // The pixel is marked before it is tested, so a returned seed is not
                        // returned again by the next call.
                        image.setVisited(currentI, currentJ);
                        // getPixel takes the row first, then the column.
                        if (image.getPixel(currentJ, currentI) == RImage.FOREGROUND)
                        {
                            return new ImageObject(image, new RPoint(currentI, currentJ));
                        }
                    }
                    currentI++;
                }
                currentJ++;
            }
            return null;
        }
    }

}
