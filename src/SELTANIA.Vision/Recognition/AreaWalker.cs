using SELTANIA.Vision.Util;

namespace SELTANIA.Vision.Recognition 
{
/**
 * Walk an image area following the pixels of the same color of an
 * original point. 
 */
public class AreaWalker {

  private RPoint startPoint = null;
  private RImage image = null;
  private Vector pendingPoints = new Vector();

  /// <summary>
  /// The start point is marked and queued whatever its colour. Passing initVisited false keeps
  /// earlier marks, so several walkers on one image do not revisit each other's pixels.
  /// </summary>
  public AreaWalker(RImage im, RPoint p, bool initVisited) {
	startPoint = p;
	image = im;
	if (initVisited)
	    image.initializeVisited();
	image.setVisited(p);
	pendingPoints.addElement(p);
  }

  /**
   * Retrieves the next point of the same color as the starting point,
   * according to the walking algorithm. It returns null if there is
   * no more adjacent points.
   */
  public RPoint getNextPoint() {

	if (pendingPoints.size() == 0)
	    return null;

	RPoint found = (RPoint) pendingPoints.elementAt(0);
	pendingPoints.RemoveAt (0);

	// Breadth-first: neighbours are marked visited even when not foreground, so each pixel is
	// tested once per walk, and only FOREGROUND pixels are queued.
	for (int i = 1; i <= 8; i++) {
	    RPoint inp = image.getNeightbour(found, i);
	    if (inp != null)
	      if (!image.getVisited(inp)) {
		image.setVisited(inp);
		if (image.getPixel(inp) == RImage.FOREGROUND) {
		    pendingPoints.addElement(inp);
		}
	    }
	}
	return found;
    }



} // AreaWalker
}
