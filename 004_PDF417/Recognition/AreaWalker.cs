using SELTANIA.Vision.Util;

namespace SELTANIA.Vision.Recognition
{
    /// <summary>
    /// A class to walk an area on an image, finding all connected foreground points from a starting point using the 8 neighbours of each point
    /// </summary>
    public class AreaWalker
    {
        private RPoint startPoint = null;

        private RImage image = null;

        private Vector pendingPoints = new Vector();

        /// <summary>
        /// Constructor for AreaWalker, initializing with default values
        /// </summary>
        /// <param name="im">the image in which to walk</param>
        /// <param name="p">beginning point</param>
        /// <param name="initVisited">flag to initialize visited functionality</param>
        public AreaWalker(RImage im, RPoint p, bool initVisited)
        {
            startPoint = p;
            image = im;  //for visited
            // Pass false to keep the visited marks from earlier walks on the same image, so this
            // walker does not re-enter areas already taken.
            if (initVisited)
                image.initializeVisited();
            // The start point is marked and queued without a foreground check, so the first call
            // always returns it.
            image.setVisited(p);

            pendingPoints.addElement(p);
        }

        /// <summary>
        /// Returns and removes next point to be walked with points zone of adjacent points to the one it walks next
        /// </summary>
        public RPoint getNextPoint()
        {
            if (pendingPoints.size() == 0)
                return null;

            // Taking points from the front makes the walk breadth-first from the start point.
            var p = (RPoint)pendingPoints.elementAt(0);
            pendingPoints.RemoveAt(0);

            for (int i = 1; i <= 8; i++)
            {
                RPoint p1 = image.getNeightbour(p, i);
                if (p1 != null && !image.getVisited(p1))
                {
                    // Points are marked when found, not when removed, so each one is queued at
                    // most once. Background neighbours are marked too and are never tested again.
                    image.setVisited(p1);
                    if (image.getPixel(p1) == RImage.FOREGROUND)
                        pendingPoints.addElement(p1);
                }
            }

            return p;
        }
    }
}
