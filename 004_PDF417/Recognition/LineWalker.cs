/*
 * Steps along a straight segment from its start point, moving one unit per call along the longer
 * axis and a proportional fraction along the shorter one. Each call returns the next position
 * until the walk passes the segment's extent, optionally scaled by a length factor.
 */
using System;
using SELTANIA.Vision.Util;
namespace SELTANIA.Vision.Recognition {



	public class LineWalker {
		public static LineWalker Create(Line l) {
			return new LineWalker((int)l.x1, (int)l.y1, (int)l.x2, (int)l.y2);
		}

		/// <summary>
		/// The walk stops after len times the segment's extent, so len 1.5 on a segment 4 wide lets
		/// x run to 6.
		/// </summary>
		public static LineWalker Create(Line l, double len) {
			LineWalker lw = LineWalker.Create(l);
			lw.lengthModifier = len;
			return lw;
		}
		int startX = 0;
		int startY = 0;
		int endY;
		int endX = 0;

		double stepX = 999999d;
		double stepY = 999999d;

		double w = 0;
		double h = 0;
		double lengthModifier = 1;
		double pointerX = 0;
		double pointerY = 0;

		public LineWalker(int x1, int y1, int x2, int y2) {
			init(x1, y1, x2, y2, 1);
		}
		public void init(int x1, int y1, int x2, int y2, double len) {
			startX = x1;
			startY = y1;
			endX = x2;
			endY = y2;
			lengthModifier = len;

			w = x2 - x1;
			h = y2 - y1;

			// A zero-length segment gets 0.1 steps, but its limits are zero, so the first
			// getNextPoint call already returns null.
			if (w == 0 && h == 0) {
				stepY = 0.1;
				stepX = 0.1;
			} else
				if (Math.Abs(h) > Math.Abs(w)) {
					stepY = 1.0;
					stepX = (Math.Abs(w) / Math.Abs(h));
				} else {
					stepX = 1.0;
					stepY = (Math.Abs(h) / Math.Abs(w));
				}
			if (h < 0)
				stepY *= -1.0;
			if (w < 0)
				stepX *= -1.0;

			// Resetting the pointers lets init restart an existing walker on a new segment.
			pointerX = 0;
			pointerY = 0;
		}

		/// <summary>
		/// The start point itself is never returned. For (0,0)-(4,2) the steps are 1 and 0.5, and
		/// the calls yield (1,0.5), (2,1), (3,1.5), (4,2), then null.
		/// </summary>
		public RPoint getNextPoint() {
			// Increment
			pointerY += stepY;
			pointerX += stepX;

			// Check for limits
			if (Math.Abs(pointerY) > Math.Abs(h * lengthModifier)) return null;
			if (Math.Abs(pointerX) > Math.Abs(w * lengthModifier)) return null;

			// Return next point if ok
			return new RPoint(startX + pointerX, startY + pointerY);
		}
	}
}
