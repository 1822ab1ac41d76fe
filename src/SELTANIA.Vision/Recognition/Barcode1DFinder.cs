/*
 * Groups vectorized image objects into candidate one-dimensional barcodes. findBarcodes repeatedly
 * takes a seed object and collects the objects that share its bar angle and lie aligned with it
 * (getParallelObjectsSet). It then orders them across the bar direction and drops fragments of
 * broken bars (sortParallelAlignedObjects), and records the gap from each bar to the next
 * (calculateDistances). Finally it cuts the row into groups bounded by wide quiet-zone gaps
 * (getGroupsOfObjects). Every step reads getPA(), so each object's principal axis must already be
 * calculated. The distanceToNextLine and marked fields written on those Line objects are the state
 * the later steps share.
 */
using System;
using SELTANIA.Vision.Progress.core ;
using SELTANIA.Vision.Util ;
namespace SELTANIA.Vision.Recognition
{
	public class Barcode1DFinder
	{
		/// <summary>
		/// Reads the thresholds from SystemProperties with defaults of 15, 1000, 5 and 6; a
		/// non-numeric property makes Convert.ToInt32 throw, so construction fails.
		/// </summary>
		private void  InitBlock()
		{
			minBarLength = System.Convert.ToInt32(SystemProperties.getProperty("minBarLength", "15"));
			maxBarLength = System.Convert.ToInt32(SystemProperties.getProperty("maxBarLength", "1000"));
			angleDif = System.Convert.ToInt32(SystemProperties.getProperty("angledif", "5"));
			debug = SystemProperties.getDebug();
			quiteZoneMultiplier = System.Convert.ToInt32(SystemProperties.getProperty("quiteZone", "6"));
		}
		private RImage rimage;
		private void  addDebug(System.String s)
		{
			if (debug)
				System.Console.WriteLine(s);
		}
		
		/// <summary>
		/// A parallel set needs more than minbars objects to be grouped at all, and each group
		/// needs at least minbars to become a barcode.
		/// </summary>
		public int minbars = 10;
		public int minBarLength;
		public int maxBarLength;
		public int angleDif;
		private bool debug;
		public int quiteZoneMultiplier;
		/// <summary>
		/// When true, bars whose positions across the barcode lie within about half a bar width of
		/// each other are treated as pieces of one bar, and only the longest is kept.
		/// </summary>
		public bool supportBrokenBars = true;
		private SELTANIA.Vision.Progress.core.ProgressMonitor progressMonitor = null;
		
		public Barcode1DFinder(SELTANIA.Vision.Progress.core.ProgressMonitor m)
		{
			InitBlock();
			progressMonitor = m;
		}
		
		/// <summary> Try to find barcodes.
		/// 
		/// </summary>
		/// <param name="image">
		/// </param>
		/// <param name="im">
		/// </param>
		/// <returns>
		/// </returns>
		public Vector findBarcodes(VectorizedImage image, RImage im, bool pdf417Mode)
		{
			rimage = im;
			Vector objectOs = image.getObjects();
			Vector barcodes = new Vector();
			int i;
			// Each call to getParallelObjectsSet removes the seed and every object it collected
			// from objectOs, so the list shrinks on every pass and the loop ends once it is empty.
			while (objectOs.size() > 0)
			{
                Vector set = getParallelObjectsSet(objectOs, null, pdf417Mode);
				if (set.size() > 0)
				{
					Vector result = sortParallelAlignedObjects(set);
                    calculateDistances(result);
					// Strictly greater: with the default of 10, a set of exactly 10 bars is
					// skipped here.
					if (result.size() > minbars)
					{
						Vector list = getGroupsOfObjects(result);
						for (i = 0; i < list.size(); i++)
						{
							barcodes.addElement(new Barcode1DObject((Vector) list.elementAt(i)));
						}
					}
				}
			}
			return barcodes;
		}
		
        private Vector sortParallelAlignedObjects(Vector objectOs)
        {
            // Get the direction of the barcode rectangle
            Line dtLine = ((ImageObject)objectOs.elementAt(0)).getPA();

            // Ref line
            Line refPer = new Line(0, 0, 1, 0);

            // Ref line
            Line refHor = new Line(0, 0, 0, 1);

            // refLine runs across the bars; positions are measured from where it crosses a fixed
            // axis line.
            Line refLine = dtLine.getPerp();
            Line reference = refPer;

            double angle = refLine.getAngle();

            // when angle is almost horizontal, tilt the angle a bit to make sure we sort objects in right direction
            if (System.Math.Abs(angle % 360) < 25) reference = refHor;      
            if (System.Math.Abs(angle % 360) > 335) reference = refHor;      
            if (System.Math.Abs((angle % 360)) < 205 && System.Math.Abs((angle % 360)) > 155) reference = refHor;

            double ldist = 0;
            Vector result = new Vector();
            Vector resObj = new Vector();
            RPoint intersectionPoint = reference.getIntersect(refLine);

            int i;

            // Insertion sort by the distance from each bar's axis to the intersection point; the
            // strict comparison places an object after earlier ones with the same distance.
            for (i = 0; i < objectOs.size(); i++)
            {
                ImageObject bo = (ImageObject)objectOs.elementAt(i);
                Line v = bo.getPA();
                
                ldist = v.getDistance(intersectionPoint);

                int insert = result.size();
                int j = 0;

                for (j = 0; j < result.size(); j++)
                {
                    if (((RDouble)result.elementAt(j)).doubleValue() > ldist)
                    {
                        insert = j;
                        break;
                    }
                }


                result.addElement(insert, new RDouble(ldist));
                resObj.addElement(insert, bo);
            }

            // Merge broken bars, remove smallest one...
            int seek = result.size() - 1;

            // Estimates bar thickness from the nearest object as area over length; area 300 and
            // length 100 give width 3, so distEps is 1.5, and it never goes below 1.5 pixels.
            double barWidth = ((ImageObject)resObj.elementAt(0)).getArea() / ((ImageObject)resObj.elementAt(0)).getLength();
            double distEps = barWidth * 0.5;
            if (distEps < 1.5) distEps = 1.5;

            // Walks from the far end so removals only shift entries already visited; when two
            // neighbours are closer than distEps the shorter is removed, and the later one on a
            // tie.
            if (supportBrokenBars)
                while (seek > 0)
                {
                    double d1 = ((RDouble)result.elementAt(seek - 1)).doubleValue();
                    double d2 = ((RDouble)result.elementAt(seek)).doubleValue();

                    if (d2 - d1 < distEps)
                    {
                        // broken line: remove smaller object...
                        ImageObject o1 = (ImageObject)resObj.elementAt(seek - 1);
                        ImageObject o2 = (ImageObject)resObj.elementAt(seek);

                        if (o2.getLength() > o1.getLength())
                        {
                            result.RemoveAt(seek - 1);
                            resObj.RemoveAt(seek - 1);
                        }
                        else
                        {
                            result.RemoveAt(seek);
                            resObj.RemoveAt(seek);
                        }
                    }

                    seek--;
                }

            return resObj;
        }
		
		/// <summary>
		/// True when the angles are within diff degrees either directly or after turning one by
		/// 180, so opposite directions of the same axis match; for 10 and 188 with diff 5, t is
		/// 190, which is 2 away.
		/// </summary>
		private bool compareAngles(double a1, double a2, double diff)
		{
			if (System.Math.Abs(a1 - a2) < diff)
				return true;
			double t = a1 + 180;
			if (t > 360)
				t -= 360;
			if (System.Math.Abs(t - a2) < diff)
				return true;
			t = a2 + 180;
			if (t > 360)
				t -= 360;
			if (System.Math.Abs(a1 - t) < diff)
				return true;
			return false;
		}
		
		/// <summary>
		/// Obte el conjunt d'objectes horitzontals que
		/// potser la etiqueta de PDF417
		/// </summary>
		/// <returns></returns>
        private Vector getParallelObjectsSet(Vector objectOs, ImageObject startObject, bool pdf417Mode)
        {
            Vector set = new Vector();
            Vector positionset = new Vector();
            ImageObject actualO = (ImageObject)objectOs.elementAt(0);
            // Seeds with the first object whose length lies in the inclusive range, discarding
            // shorter or longer ones on the way; an empty result tells findBarcodes the list is
            // used up.
            while (actualO.getLength() < minBarLength || actualO.getLength() > maxBarLength)
            {
                objectOs.RemoveAt(0);
                if (objectOs.size() == 0)
                    return set;
                
                actualO = (ImageObject)objectOs.elementAt(0);
            }

            // A non-null startObject replaces the seed, but position 0 is still recorded, so the
            // object at index 0 is removed after the first pass.
            if (startObject != null)
                actualO = startObject;

            ImageObject before = actualO;
            set.addElement(actualO);
            positionset.addElement(new RInteger(0));

            // A candidate counts as near when its axis line passes within the seed's length of the
            // start point of any collected axis; pdf417Mode skips this test.
            int distance = (int)actualO.getLength();
            bool foundOne = true;
            bool nextFromStart = true;

            while (foundOne)
            {
                foundOne = false;
                // On the first pass index 0 is the seed itself and is skipped; later passes start
                // at 0 because the seed has been removed.
                int j = 1;
                if (!nextFromStart)
                    j = 0;
                for (int i = j; i < objectOs.size(); i++)
                {
                    ImageObject currO = (ImageObject)objectOs.elementAt(i);
                    Line v = currO.getPA();
                    bool near = false;
                    if (pdf417Mode)
                        near = true;
                    else
                    {
                        for (int s = 0; s < set.size(); s++)
                        {
                            ImageObject testO = (ImageObject)set.elementAt(s);
                            if (v.getDistance(new RPoint(testO.getPA().x1, testO.getPA().y1)) < distance)
                            {
                                near = true;
                                break;
                            }
                        }
                    }
                    if (near)
                    {
                        // Angles are compared with the seed rather than the last added bar, so
                        // every accepted bar stays within angleDif of the seed.
                        if (compareAngles(v.getAngle(), actualO.getPA().getAngle(), angleDif))
                        // Angles = vertical
                        {
                            // The length ratio is taken as larger over smaller, so 100 and 30 give
                            // 3.33, under the limit of 5; candidate lengths must lie strictly
                            // inside the range.
                            double d = actualO.getLength() / currO.getLength();
                            if (d < 1.0)
                                d = (currO.getLength() / actualO.getLength());
                            if (d < 5.0 && currO.getLength() > minBarLength && currO.getLength() < maxBarLength)
                                if (before.isAligned(currO) || actualO.isAligned(currO))
                                {
                                    // Accepted when aligned with either the last added bar or the
                                    // seed.
                                    set.addElement(currO);
                                    positionset.addElement(new RInteger(i));
                                    before = currO;
                                    foundOne = true;
                                }
                        }
                    }
                }
                
                // Positions were recorded in ascending order, so removing from the last one back
                // keeps the earlier indices valid.
                for (int i = positionset.size() - 1; i >= 0; i--)
                {
                    objectOs.RemoveAt(((RInteger)positionset.elementAt(i)).intValue());
                }

                positionset = new Vector();
                nextFromStart = false;
            }
            
            return set;
        }
		
		/// <summary>
		/// Stores on each axis Line the distance to the start point of the next bar's axis; the
		/// last bar keeps 0, which getMinDistanceLine treats as having no gap.
		/// </summary>
		private void  calculateDistances(Vector result)
		{
			for (int i = 0; i < result.size() - 1; i++)
			{
				Line v1 = ((ImageObject) result.elementAt(i)).getPA();
				Line v2 = ((ImageObject) result.elementAt(i + 1)).getPA();
				v2.distanceToNextLine = 0;
				v1.distanceToNextLine = v1.getDistance(new RPoint(v2.x1, v2.y1));
			}
		}
		
        private Vector getGroupsOfObjects(Vector parallelObjects)
        {
            // Seeds each group at the unmarked bar with the smallest positive gap.
            int minDistIndex = getMinDistanceLine(parallelObjects);
            Vector result = new Vector();

            while (minDistIndex != -1)
            {
                Vector group = new Vector();
                double min = ((ImageObject)parallelObjects.elementAt(minDistIndex)).getPA().distanceToNextLine;

                //add forward elements
                int minIndex = minDistIndex;

                // Extends toward lower indices until a marked bar or a gap wider than min times
                // quiteZoneMultiplier; with min 4 and the default 6, any gap above 24 stops it.
                for (int i = minDistIndex - 1; i >= 0; i--)
                {
                    ImageObject tO = (ImageObject)parallelObjects.elementAt(i);
                    Line tV = tO.getPA();
                    if (tV.marked)
                    {
                        break;
                    }
                    if (tV.distanceToNextLine > min * quiteZoneMultiplier)
                    {
                        break;
                    }
                    tV.marked = true;
                    group.addElement(0, tO);
                    minIndex = i;
                }

                //add backwards elements
                int maxIndex = minDistIndex;
                // Extends toward higher indices, including the bar whose gap exceeds the threshold
                // and then stopping, since that gap follows the group's last bar.
                for (int i = minDistIndex; i < parallelObjects.size(); i++)
                {
                    ImageObject tO = (ImageObject)parallelObjects.elementAt(i);
                    Line tV = tO.getPA();
                    if (tV.marked)
                    {
                        break;
                    }
                    tV.marked = true;
                    group.addElement(tO);
                    maxIndex = i;
                    if (tV.distanceToNextLine > min * quiteZoneMultiplier)
                    {
                        break;
                    }
                }

                // Small groups are dropped but their bars stay marked; the seed bar is always
                // marked, so each iteration consumes at least one bar and the loop terminates.
                if (group.size() >= minbars) result.addElement(group);

                minDistIndex = getMinDistanceLine(parallelObjects);
            }

            return result;
        }
		
		
		private int getMinDistanceLine(Vector objectOs)
		{
			// Only gaps that are positive and below 999999 count; -1 means no unmarked bar has a
			// gap left.
			double mind = 999999;
			int index = - 1;
			for (int i = 0; i < objectOs.size(); i++)
			{
				Line v1 = ((ImageObject) objectOs.elementAt(i)).getPA();
				if (!v1.marked)
					if (mind > v1.distanceToNextLine && v1.distanceToNextLine > 0)
					{
						index = i;
						mind = v1.distanceToNextLine;
					}
			}
			return index;
		}
	}
}
