/*
 * Finds connected foreground objects in an RImage by a row-by-row scan, keeps those that pass the
 * size limits, and packs them with their PA lines into a VectorizedImage. vectorize calls
 * findObject until it returns null. findObject resumes from the shared currentI/currentJ cursor
 * and the image's visited map, so both are reset before each scan. After filtering, the visited
 * map is cleared again so that calculatePA starts from a clean map.
 */
using System;
using SELTANIA.Vision.Util;
using System.Drawing.Imaging;
using System.Windows . Forms;




namespace SELTANIA.Vision.Recognition
{
    public class PAVectorizer
    {
        /// <summary>
        /// These limits are read once per instance from SystemProperties, where the environment
        /// comes first and registered properties second, so they must be set before construction. A
        /// non-numeric value makes Convert.ToInt32 throw.
        /// </summary>
        public int minArea = System.Convert.ToInt32(SystemProperties.getProperty("minArea","30"));
        public int maxArea = System.Convert.ToInt32(SystemProperties.getProperty("maxArea", "9000"));
        public int maxBarLength = System.Convert.ToInt32(SystemProperties.getProperty("maxBarLength", "1000"));

        private Vector points = new Vector();

        public bool debug = SystemProperties.getDebug();

        public VectorizedImage vectorize(RImage image)
        {
            return vectorize(image, true, true);
        }

        public VectorizedImage vectorize(RImage image, bool needPA, bool barsMode)
        {
            VectorizedImage vecImage = new VectorizedImage();
            Vector objects = new Vector();
           
            image.initializeVisited();
            currentI = 0;
            currentJ = 0;

            ImageObject o1 = findObject(image);
            while (o1 != null)
            {
                // Both area bounds are exclusive. In bars mode the perimeter must also stay below
                // maxBarLength*8, which is 8000 with the default of 1000.
                if (o1.getArea() > minArea && o1.getArea() < maxArea)
                    if (o1.getPerimeterLength() < maxBarLength * 8 || !barsMode)
                        objects.addElement(o1);
                o1 = findObject(image);
            }

            image.initializeVisited();
            for (int i = 0; i < objects.size(); i++)
            {
                ImageObject o = (ImageObject)objects.elementAt(i);
                if (needPA)
                    o.calculatePA(image);
                vecImage.addObject(o);
            }


            return vecImage;
        }

        /** only to prevent a big stack trace exception */
        private RPoint pointer = new RPoint(0, 0);
        private int currentI = 0;
        private int currentJ = 0;

        private ImageObject findObject(RImage image)
        {
            while (currentJ < image.getHeight())
            {
                // Each call restarts the current row at column 0, but pixels already marked
                // visited are skipped, so the scan still moves past pixels handled earlier.
                currentI = 0;
                while (currentI < image.getWidth())
                {
                    if (!image.getVisited(currentI, currentJ))
                    {
                        image.setVisited(currentI, currentJ);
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
