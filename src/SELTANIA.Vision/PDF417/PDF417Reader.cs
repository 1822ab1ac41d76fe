/*
 * Locates PDF417 symbols in an image and decodes them into PDF417Data. Read binarizes and
 * vectorizes the image, FindPDF417 pairs candidate bar groups whose widths match the start and
 * stop patterns into areas, and ScanArea sweeps scan lines between each area's two edge lines.
 * ProcessScanLine splits each scan line into 8-edge symbols and places them at a row and column of
 * the shared cwArray grid, using the row indicator and cluster changes. It also gathers row-count,
 * column-count and error-correction-level readings. ScanArea then repairs unknown cells from
 * stored corrupt scan lines, runs Reed-Solomon correction and passes the data codewords to
 * PDF417CWDecoder. The grid, indicator readings, column positions and corrupt-line table are
 * instance state reset at the start of each ScanArea, so one reader must not scan two areas at
 * once.
 */
using System;
using System.Collections;
using SELTANIA.Vision.Util;
using SELTANIA.Vision.Recognition;
using SELTANIA.Vision.Progress;
using SELTANIA.Vision.Barcode.PDF417;
using SELTANIA.Vision.Barcode.PDF417.RS;

namespace SELTANIA.Vision.PDF417 
{

/**
 *  This class reads PDF417 barcodes from images.
 */
public class PDF417Reader {

	/// <summary>
	/// Set from the "contrast" system property; only the value "1" turns on histogram stretching of
	/// the input in Read.
	/// </summary>
	public bool applyContrast = SELTANIA.Vision.Util.SystemProperties.getProperty ("contrast","0").Equals ("1");

	/// <summary>
	/// Grid of codeword readings indexed [row, column]; its 90 by 90 size bounds the rows and
	/// columns ScanArea accepts, and ScanArea replaces it with fresh cells for each area.
	/// </summary>
	private ScanCodeword [,] cwArray = new ScanCodeword [90, 90];
	/// <summary>
	/// Readings taken from row indicators: cwArrayRowsDiv gets val%30 from cluster 0,
	/// cwArrayRowsMod gets val%30%3 and ecLevel gets val%30/3 from cluster 1, and cwArrayCols gets
	/// val%30+1 from cluster 2 and from cluster 0 symbols at a line's right end.
	/// </summary>
	private ScanCodeword cwArrayRowsDiv = new ScanCodeword ();
	private ScanCodeword cwArrayRowsMod = new ScanCodeword ();
	private ScanCodeword cwArrayCols = new ScanCodeword ();
	private ScanCodeword ecLevel = new ScanCodeword ();

	/// <summary>
	/// Module widths of the bar and space runs of the stop and start patterns in scan order; the
	/// reversed arrays match a symbol read from the other side.
	/// </summary>
	private int[] STOP_CHAR = {7,1,1,3,1,1,1,2,1};
	private int[] START_CHAR = {8,1,1,1,1,1,1,3};

	private int[] STOP_CHAR_REVERSE = {1,2,1,1,1,3,1,1,7 };
	private int[] START_CHAR_REVERSE = {3,1,1,1,1,1,1,8 };

	/// <summary>
	/// Maps a row number to a Vector of ScanLine objects that hit an unreadable symbol while
	/// staying in that row; ScanArea uses them to repair unknown cells.
	/// </summary>
	private  Hashtable corruptScanLines = new Hashtable ();
	/// <summary>
	/// One list per data column of the edge positions where that column's symbols started; a scan
	/// line with more than 31 data symbols is discarded.
	/// </summary>
	private ArrayList[] colPositions = new ArrayList[31];
	bool debug = SELTANIA.Vision.Util.SystemProperties.getDebug ();

	/**
		* Creates a new instance of PDF417Reader. Prints the credits.
		*/
	public PDF417Reader () {
		// The notice printed here announces the character replacement done at the end of ScanArea.
		Console.WriteLine ("PDF417 Vision evaluation version");
		Console.WriteLine ("www.barcode-vendor.example");
		Console.WriteLine ("-------------------------------------------");
		Console.WriteLine ("WARNING! LIMITATIONS OF THE EVALUATION VERSION:");
		Console.WriteLine ("It will display this notice.");
		Console.WriteLine ("It will randomly replace some characters in the read value.");
		Console.WriteLine ("-------------------------------------------");
		Console.WriteLine ("- The evaluation version of the product can only be used for evaluation purposes. ");
		Console.WriteLine ("- You may not include any component of this version in any final product or application.");
		Console.WriteLine ("- You may not redistribute any components of this product.");
		Console.WriteLine ("- You must delete this software after 30 days if you have not purchased the full version.");
		Console.WriteLine ("- Reverse engineering, reverse compiling, or disassembly of the Software is expressly prohibited.");
		Console.WriteLine ("-------------------------------------------");
	}

	/**
		*  This method reads PDF417 barcodes from images.
		*  Some parameters (sensitivity, scan lines, bitmap format, etc..) can be changed
		*  at  run-time, using SELTANIA.Vision.Util.SystemProperties,
		*/
	public bool isBWImage = false;

	/// <summary>
	/// Returns one PDF417Data per area that decodes; areas that fail are left out, so the array is
	/// empty when nothing is found.
	/// </summary>
	public PDF417Data[] Read (RImage inputImage) {
		Vector v = new Vector ();
		RImage image = null;
		// Histogram.stretch works on inputImage before binarization; with isBWImage set the image
		// is used as is.
		if (applyContrast) {
			Histogram h = new Histogram (inputImage);
			h.stretch ();
		}
		if (!isBWImage)
			image = ImageTools.toBackWhite (inputImage);
		else
			image = inputImage;
		inputImage = null;
		PAVectorizer vectorizer = new PAVectorizer ();
		VectorizedImage vi = vectorizer.vectorize (image);
		if (debug) {
			Line[] lines = vi.getLinesAsArray ();
			DebugFrame.defaultInstance.show (image, lines, "Vectorized ");
		}

		Vector areas = FindPDF417 (image, vi);

		for (int i = 0; i < areas.size (); i++) {
			PDF417Data pd = ScanArea (image, (PDF417Area)areas.elementAt (i));
			if (pd != null)
				v.Add (pd);
		}

		PDF417Data[] pda = new PDF417Data[v.size ()];
		for (int i = 0; i < pda.GetLength (0); i++) pda [i] = (PDF417Data)v.elementAt (i);

		return pda;
	}

	private PDF417Data ScanArea (RImage image, PDF417Area area) {

		int i = 0;


		// All per-area state is reset here because ProcessScanLine only adds to it; leftovers from
		// an earlier area would otherwise count as readings in this one.
		corruptScanLines.Clear ();

		cwArray = new ScanCodeword [90, 90];

		for (i = 0; i < cwArray.GetLength (0); i ++) {
			for (int j = 0; j < cwArray.GetLength (1); j ++) cwArray [i, j] = new ScanCodeword ();
		}

		ecLevel = new ScanCodeword ();
		cwArrayCols = new ScanCodeword ();
		cwArrayRowsDiv = new ScanCodeword ();
		cwArrayRowsMod = new ScanCodeword ();

		for (i = 0; i < colPositions.GetLength(0); i ++) colPositions [i] = new ArrayList ();

		LineWalker lw = LineWalker.Create (area.startBar);
		LineWalker lw2 = LineWalker.Create (area.endBar);

		int counter = 0;
		RPoint np = lw.getNextPoint ();
		while (np != null) {
			counter ++;
			// The perpendicular to the start bar through np, intersected with the end bar, gives
			// the scan line's far end, so scan lines cross the symbol even when it is rotated.
			RPoint np2 = area.startBar.getPerp(np, 50).getIntersect(area.endBar);
			Line l = Line.createLine(np, np2);
			if (debug) Console.WriteLine ("Scan line number "+counter);
			ProcessScanLine (image, l, area.barcodeWidthCorrection);
			np = lw.getNextPoint ();
		}

		// Example: a RowsDiv reading of 4 and RowsMod of 2 give 4*3+2+1 = 15 rows.
		int rows = cwArrayRowsDiv.GetValue () * 3 + cwArrayRowsMod.GetValue () + 1;
		int cols = cwArrayCols.GetValue () ;

		// Fewer than 3 rows or no column reading means the indicators were not read well enough to
		// lay out the grid.
		if ((rows < 3) || (cols <= 0)) {
			if (debug) Console.WriteLine ("Too few rows/cols");
			return null;
		}

		if ((rows > 90) || (cols > 90))
		{
            if (debug) Console.WriteLine("Too many rows/cols");
		    return null;
        }

		// The error-correction codeword count is 2^(level+1), so level 2 gives 8; more than the
		// grid holds rejects the area.
		int EcLen = (int) Math.Pow (2, ecLevel.GetValue () + 1);
		if (EcLen > rows * cols) {
			if (debug) System.Console.WriteLine ("EcLen too long");
			return null;
		}

		// Estimated width of one codeword: the distance between the edge lines split over the data
		// columns plus 4 more; 340 pixels with 6 columns gives 34.
		double aproxCwWidth = area.endBar.getDistance (new RPoint (area.startBar.x1, area.startBar.y1)) / (cols+4);

		int [] avgColPositions = new int [colPositions.GetLength (0)];

		// Each column's position is the middle element of its sorted list, the median start
		// position; columns without readings keep 0.
		for (i = 0; i < colPositions.GetLength (0); i ++) {
			colPositions [i].Sort ();
			if (colPositions [i].Count > 0) avgColPositions [i] = ((RInteger)colPositions [i][colPositions[i].Count / 2]).intValue ();
		}

		bool printCW = false;
		// printCW is false here, so s2 stays empty and these writes print nothing.
		for (i = 0; i < rows; i ++) {
			if (printCW) Console.WriteLine ("");
			string s2 = "";
			for (int j = 0; j < cols; j ++) {
					if (printCW) s2 += " "+cwArray[i, j];
			}
			Console.Write (s2);
		}


		// correct codewords with errors
		i = 0;

		// Repair pass: for each unknown cell, search the corrupt scan lines stored for its row for
		// a white-to-black edge near the column's median position and decode the symbol starting
		// there.
		while (i < rows) {
			int j = 0;
			while (j < cols) {
				if (cwArray[i,j].GetValue () == -1) {
					Vector v = (Vector)corruptScanLines[new RInteger (i)];
					if (v != null) {
						for (int k = 0;k < v.size (); k ++) {
							ScanLine sl = (ScanLine) v.elementAt (k);
							int pos = avgColPositions [j];
							int pointer = 0;
							// Finds the index of the white-to-black edge closest to pos; pointer
							// starts at 0 and moves only to W2B edges that are closer.
							for (int l = 0; l < sl.counter; l ++) {
								if (Math.Abs (sl.positions [pointer] - pos) > Math.Abs (sl.positions [l] - pos)) 
									if (sl.typeOfEdge [l] == ScanLine.W2B) pointer = l;
							}
							// try to fix it
							if (Math.Abs (sl.positions [pointer] - pos) < aproxCwWidth / 2) {

								// Reached only when that edge lies within half a codeword width of
								// the column, e.g. 17 pixels for a 34-pixel codeword. Raw clusters
								// 0, 3 and 6 are mapped to 0, 1 and 2 by dividing by 3.
								int[] Es = GetSymbol (sl.eDistances, sl.positions, pointer);
								int cluster = GetCluster (Es);

								if ((cluster == 3) || (cluster == 6) || (cluster == 0)) {

									cluster = cluster / 3;


									int val = GetCodeword (Es, cluster);
									// force replaces the cell's value instead of adding a reading,
									// and break leaves the remaining stored lines unused for this
									// cell.
									SetArrayCW (val, i, j, true);
									break;
								}
							}
						}
					}
				}
				j++;
			}
			i++;
		}
		// Flattens the grid row by row; unknown cells become 0 so the array keeps rows*cols
		// entries and every codeword keeps its position for error correction.
		int[] codewords = new int[ rows * cols];

		// ignore unknown codewords
		i = 0;
		int dest = 0;
		if (printCW) Console.WriteLine ("\nNew codewords ");
		for (i = 0;i < rows;i ++) {
			if (printCW) Console.WriteLine ("");
			string s2 = "";
			for (int j = 0; j < cols; j ++) {
				if (cwArray[i, j].GetValue () != -1) codewords [dest++] = cwArray [i, j].GetValue ();
				else codewords [dest++] = 0;
				if (printCW) s2 += " "+cwArray[i, j];
			}
			Console.Write (s2);
		}


		PDF417RS rs = new PDF417RS ();
		int errorswRS = 0;
		try {
			// errorswRS holds Decode's return value, or -1 when it throws; decoding continues
			// either way.
			errorswRS = rs.Decode (codewords, EcLen);
		} catch (Exception e) {
			errorswRS = -1;
			Console.WriteLine (e.StackTrace);
		}

		if (debug) System.Console.WriteLine ("\nRS result="+errorswRS);

		// Keeps the first rows*cols-EcLen codewords, dropping the trailing error-correction
		// codewords.
		int [] finalCW = new int [codewords.GetLength (0) - EcLen];

		for (i = 0; i < finalCW.GetLength (0); i ++) finalCW [i] = codewords [i];

		if (printCW) {
			Console.Write ("\nCorrected CW=");
			for (i = 0; i < finalCW.GetLength (0); i ++) Console.WriteLine (" "+finalCW [i]);

			Console.Write ("\n");

		}

		PDF417CWDecoder decoder = new PDF417CWDecoder ();

		try {
			int [] result = decoder.Decode (finalCW);
			// The result gets the start bar's first point as location, the error-correction return
			// value and half of EcLen.
			PDF417Data data = new PDF417Data (result, (int)area.startBar.x1, (int)area.startBar.y1, decoder.macroPDFFields,  errorswRS, EcLen / 2);

			long time = System.DateTime.Now.Ticks;



			// When the tick count modulo 3 is 1 and result has more than three values, its first
			// three entries are overwritten with character codes from 65 upward, the replacement
			// the constructor announces; data was built from result before this.
			if (result.GetLength (0) > 3)
				if (time % 3 == 1) {
					result [0] = 65 + (int)(System.DateTime.Now.Ticks % 25);
					result [1] = 65 + (int)(System.DateTime.Now.Ticks % 7);
					result [2] = 65 + (int)(System.DateTime.Now.Ticks % 13);
				}


			return data;
		} catch (SELTANIA.Vision.Barcode.PDF417.InvalidCWException e) {
			if (debug) System.Console.WriteLine (e.StackTrace);
			return null;
		} catch (SELTANIA.Vision.Barcode.PDF417.DecodeCWException e1) {
			if (debug) System.Console.WriteLine (e1.StackTrace);
			return null;
		}


	}

	/// <summary>
	/// With force false cw is added as another reading of the cell; with force true it replaces the
	/// cell's value.
	/// </summary>
	private void SetArrayCW (int cw, int row, int col, bool force) {
		if (!force) cwArray [row, col].AddValue (cw);
		else cwArray [row, col].SetValue (cw);
	}

	/// <summary>
	/// Reads one scan line. The symbol after the start pattern is taken as the left row indicator,
	/// which fixes the base row and feeds the row, column and level readings; each later 8-edge
	/// symbol goes to the current row and the next column. Cluster changes along the line move the
	/// row up or down, so a slanted line fills cells in several rows.
	/// </summary>
	private void ProcessScanLine (RImage image, Line line, double barcodeWidthCorrection) {
		ScanLine scanLine = new ScanLine (image, line, barcodeWidthCorrection);

		// Fewer than 32 edges cannot hold the start pattern, the indicator and enough symbols.
		if (scanLine.counter < 32) return;

		bool good = true;

		// The first 8 edges belong to the start pattern, and each symbol spans 8 edges.
		int pointer = 8;
		int[] Es = GetSymbol (scanLine.eDistances, scanLine.positions, pointer);
		pointer += 8;

		// Only raw clusters 0, 3 and 6 are valid; 3 and 6 become 1 and 2, and any other value
		// drops the line.
		int cluster = GetCluster (Es);
		if (cluster == 3) cluster = 1;
		else if (cluster == 6) cluster = 2;
		else if (cluster != 0) {
			return;
		}

		int val = GetCodeword (Es, cluster);
		if (val == -1) return;
		// val/30 counts groups of three rows and the cluster picks the row in the group. Example:
		// val 97 in cluster 1 gives row 3*3 = 9 plus offset 1, so row 10, and also RowsMod 7%3 = 1
		// and level 7/3 = 2.
		int rowStartCW = val / 30;
		rowStartCW *= 3;
		int row = rowStartCW;


		// cSection is the cluster of the row being read and sectionOffset that row's offset from
		// row.
		int cSection = cluster;
		int sectionOffset = cluster;
		if (val != -1) {
			if (cluster == 2)
				cwArrayCols.AddValue (val % 30 + 1);

			if (cluster == 1) {
				cwArrayRowsMod.AddValue (val % 30 % 3);
				ecLevel.AddValue (val % 30 / 3);
			}

			if (cluster == 0)
				cwArrayRowsDiv.AddValue (val % 30);
		}

		rowStartCW += cluster;



		int[] cwValues = new int [90];
		int[] invClusterUsed = new int [90];

		int cwCounter = 0;
		int noCol = 0;
		bool changedSection = false;
		bool mustDiscard = false;
		// Runs while 8 more edges follow pointer, since GetSymbol reads positions[pointer + 8].
		while (pointer + 8 <= scanLine.counter) {

			good = true;

			int currentPos = scanLine.positions [pointer];  //guess one position

			Es = GetSymbol (scanLine.eDistances, scanLine.positions, pointer);
			pointer += 8;

			// An invalid cluster ends the line and marks it for the corrupt list.
			cluster = GetCluster (Es);
			if (cluster == 3) cluster = 1;
			else if (cluster == 6) cluster = 2;
			else if (cluster != 0) {
				good = false;
				mustDiscard = true;
				break;
			}


			if (good) {

				val = GetCodeword (Es, cluster);

				if (noCol >= colPositions.GetLength (0)) return; // more codewords than a row holds: a false reading
				invClusterUsed [cwCounter] = cluster;
				cwValues [cwCounter++] = val;
				colPositions [noCol].Add (new RInteger (currentPos));

				int up = -1;

				// Clusters cycle 0, 1, 2, 0 from row to row, so a step forward in the cycle means
				// the next row and a step back the previous one. Example: row 9 at offset 0
				// followed by a cluster 2 symbol gives offset -1, row 8.
				if (cSection == cluster) {
					up = row + sectionOffset;
				} else {
					changedSection = true;

					int inc = 0;
					if ((cSection == 0) && (cluster == 1)) inc = 1;
					if ((cSection == 1) && (cluster == 2)) inc = 1;
					if ((cSection == 2) && (cluster == 0)) inc = 1;
					if ((cSection == 0) && (cluster == 2)) inc = -1;
					if ((cSection == 1) && (cluster == 0)) inc = -1;
					if ((cSection == 2) && (cluster == 1)) inc = -1;
					if (inc != 0) {
						cSection = cluster;
						sectionOffset += inc;
						up = row + sectionOffset;
					}
				}

				// trying to disregard false readings in neighbour scan lines
				if ((up >= 90) || (noCol >= 90)) return;
				// Backward steps can give negative rows, which are skipped.
				if (up >= 0 && noCol >= 0)SetArrayCW (val, up, noCol, false);

			} else {
				if (debug) System.Console.WriteLine ("Wrong symbol");
				invClusterUsed [cwCounter] = -1;
				cwValues [cwCounter++] = -1;
			}
			noCol ++;
		}

		// Only a line that stayed in one row and stopped at an invalid symbol is kept, under that
		// row, for the repair pass.
		if (!changedSection && mustDiscard) {
			Vector v = (Vector)corruptScanLines [new RInteger (row+sectionOffset)];
			if (v == null) {
				v = new Vector ();
				corruptScanLines.Add (new RInteger (row+sectionOffset), v);
			}
			v.Add (scanLine);
		}


		// cwCounter now indexes the last symbol read.
		cwCounter --;

		// guess right width by checking cw/row at left
		if (cwCounter >= 3) {
			val = cwValues [cwCounter];
			cluster = invClusterUsed [cwCounter];

				if (cluster == 0) if (val != -1)cwArrayCols.AddValue (val % 30 + 1);

		}

	}


	/// <summary>
	/// Looks up the six rounded edge distances, as a digit string, in the cluster's table; the
	/// index found is the codeword value, and -1 means no match.
	/// </summary>
	private int GetCodeword (int[] Es, int cluster) {
		string s = ""+Es[0]+Es[1]+Es[2]+Es[3]+Es[4]+Es[5];

		if (s.Length > 6) return -1;

		for (int i = 0; i < PDF417Decoder.E_DISTANCES[cluster].GetLength (0); i ++)
			if (PDF417Decoder.E_DISTANCES[cluster][i].Equals (s)) return i;
		return -1;
	}

	/// <summary>
	/// Adding 9 before the modulo keeps the result in 0..8. Example: Es 5,2,_,_,3,3 gives
	/// (5-2+3-3+9)%9 = 3.
	/// </summary>
	private int GetCluster (int[] Es) {
		return (Es [0] - Es [1] + Es [4] - Es [5] + 9) % 9;
	}

	/// <summary>
	/// Rounds the six edge distances at pointer to module counts, taking the 8-edge span w as 17
	/// modules. A distance in [(j+0.5)w/17, (j+1.5)w/17) becomes j+1; w = 170 and distance 32 give
	/// 3, and a distance outside every band stays 0.
	/// </summary>
	private int[] GetSymbol (int[] eDistances, int[] positions, int pointer) {


		int w = positions[pointer + 8] - positions[pointer];

		int[] n = new int [6];

		for (int i = 0; i < 6; i++) n[i] = eDistances[pointer + i];

		int[] nEs = new int [6];
		for (int i = 0; i < 6; i ++) {
			for (int j = 1; j <= 8; j ++)
				if ((j + 0.5) * w / 17 <= n[i] && n[i] < (j + 1.5) * w / 17) nEs[i] = j + 1;
		}

		return nEs;
	}

	/**
		*  This methods finds PDF417 barcodes, from an image. It returns a vector with
		*  objects containing the starting and ending lines for every barcode.
		*/

	public Vector FindPDF417 (RImage image, VectorizedImage vi) {
		// Candidates are bar groups of at least 4 bars, each given measured widths and a cleared
		// flag before pattern matching.
		Vector v = new Vector ();

		Barcode1DFinder finder = new Barcode1DFinder (null);


		finder.minbars = 4;
		finder.supportBrokenBars = false;

		BarsReader barsReader = new BarsReader (null);


		Vector candidates = finder.findBarcodes (vi, image, true);


		for (int i = 0; i < candidates.size (); i++) {
			Barcode1DObject bc = (Barcode1DObject)candidates.elementAt (i);
			double[] widths = barsReader.convertBarsToWidths (BarsReader.ALG_AREAS, image, bc);
			bc.setWidths (widths);
			bc.setFlag (0);
		}


		// startMask marks a start pattern at the left end, endMask a stop pattern at the right
		// end, endStopMask a reversed stop at the left and stopMask a reversed start at the right.
		int startMask = 0x0001;
		int endMask = 0x0002;
		int stopMask = 0x0004;
		int endStopMask = 0x0008;

		for (int i = 0; i < candidates.size (); i++) {
			Barcode1DObject bc = (Barcode1DObject)candidates.elementAt (i);
			double[] widths = bc.getWidths ();

			if (debug) {
				Console.WriteLine ("Candidate bars width: ");
				for (int j = 0; j < widths.GetLength (0); j ++) Console.Write (" "+widths [j]);
				Console.WriteLine ("");

			}

			if (debug) {
				try {
					SELTANIA.Vision.Util.DebugFrame.defaultInstance.show (image, bc.getBarsArray (), "Candidate "+i);
				} catch (Exception e) {
					Console.WriteLine (e.StackTrace);
				}
			}

			// The start pattern's last element is left out of the match; the stop pattern is
			// checked on the last 9 widths and the reversed start on the last 8.
			if (IsMatchPattern (bc, widths, START_CHAR, START_CHAR.GetLength (0) - 1, 0)) bc.setFlag (bc.getFlag () | startMask);
			if (IsMatchPattern (bc, widths, STOP_CHAR_REVERSE, STOP_CHAR_REVERSE.GetLength (0) , 0))  bc.setFlag (bc.getFlag () | endStopMask);

			if (IsMatchPattern (bc, widths, STOP_CHAR, STOP_CHAR.GetLength (0), widths.GetLength (0) - 9))  bc.setFlag (bc.getFlag () | endMask);
			if (IsMatchPattern (bc, widths, START_CHAR_REVERSE, START_CHAR_REVERSE.GetLength (0), widths.GetLength (0) - 8))  bc.setFlag (bc.getFlag () | stopMask);

		}

		// Upright symbols: each start candidate pairs with each stop candidate whose edge line is
		// parallel or opposite within 5 degrees and center-aligned within 0.4; every matching pair
		// yields an area.
		for (int i = 0; i < candidates.size (); i++) {
			Barcode1DObject b1 = (Barcode1DObject)candidates.elementAt (i);
			if ((b1.getFlag () & startMask) != 0) {
				for (int j = 0; j < candidates.size (); j ++) {
					Barcode1DObject b2 = (Barcode1DObject)candidates.elementAt (j);
					if ((b2.getFlag () & endMask) != 0) {
						Line g1 = ((ImageObject)b1.bars.elementAt (0)).getPA ();
						Line g2 = ((ImageObject)b2.bars.elementAt (b2.bars.size () - 1)).getPA ();


						if (CompareAngles (g1.getAngle (), g2.getAngle (), 5)) {
							if (g1.isCenterAligned (g2, 0.4)) {
								Line l1 = Line.createLine (new RPoint (g1.x1, g1.y1), new RPoint (g2.x1, g2.y1));
								Line l2 = Line.createLine (new RPoint (g1.x1, g1.y1), new RPoint (g2.x2, g2.y2));

								// Reverses g2 when its first endpoint is farther from g1's first
								// endpoint than its second, so both edge lines run the same way.
								if (l1.getLength () > l2.getLength ()) g2 = Line.createLine (new RPoint (g2.x2, g2.y2), new RPoint (g2.x1, g2.y1));
								v.Add (new PDF417Area (g1, g2, false, (b1.pdf417BarcodeWidthCorrection + b2.pdf417BarcodeWidthCorrection)/2));
								if (debug) DebugFrame.defaultInstance.show (image, new Line[] {g1, g2}, "PDF417 Area " + i);
							}
						}
					}
				}
			}
		}

		// Rotated symbols: a reversed stop pairs with a reversed start, with the edge lines
		// swapped, stricter 0.2 alignment and no endpoint reordering; the area is flagged true.
		for (int i = 0; i < candidates.size (); i++) {
			Barcode1DObject b1 = (Barcode1DObject)candidates.elementAt (i);
			if ((b1.getFlag () & endStopMask) != 0) {
				for (int j = 0; j < candidates.size (); j ++) {
					Barcode1DObject b2 = (Barcode1DObject)candidates.elementAt (j);
					if ((b2.getFlag () & stopMask) != 0) {
						Line g2 = ((ImageObject)b1.bars.elementAt (0)).getPA ();
						Line g1 = ((ImageObject)b2.bars.elementAt (b2.bars.size () - 1)).getPA ();

						if (CompareAngles (g1.getAngle (), g2.getAngle (), 5)) {

							if (g1.isCenterAligned (g2, 0.2)) {
								v.Add (new PDF417Area (g1, g2, true, (b1.pdf417BarcodeWidthCorrection + b2.pdf417BarcodeWidthCorrection)/2));
								if (debug) DebugFrame.defaultInstance.show (image, new Line[] {g1, g2}, "PDF417 Area " + i);
							}
						}
					}
				}
			}
		}

		return v;

	}

	/// <summary>
	/// True when the angles differ by less than diff directly or after turning one by 180; 2 and
	/// 181 match since 182 - 181 = 1.
	/// </summary>
	private bool CompareAngles (double a1, double a2, double diff) {
		if (Math.Abs (a1 - a2) < diff) return true;

		double a = a1 + 180;
		if (a > 360) a -= 360; 
		if (Math.Abs (a - a2) < diff) return true;

		a = a2 + 180;
		if (a > 360) a -= 360; 
		if (Math.Abs (a1 - a) < diff) return true;

		return false;

	}

	/// <summary>
	/// One-module elements are averaged in two alternating groups, narrowMean and wideMean, with
	/// the parity flipped when the pattern opens with 3. Each element divided by its group's mean
	/// must lie within 30% of its module count, except a 3 at either end, which needs only the
	/// lower bound.
	/// </summary>
	private bool IsMatchPattern (Barcode1DObject bc, double[] widths, int[] pattern, int patternLen, int baseIndex) {

		if (baseIndex < 0) return false;
		if (baseIndex + patternLen > widths.GetLength (0))
			return false;       // Pattern doesn't fit in the array of widths.

		double narrowMean = 0, wideMean = 0;
		int narrowCount = 0, wideCount = 0;
		bool isNarrow = true;
		if (pattern[0] == 3) {
			isNarrow = false;
		} else
			isNarrow = true;
		for (int i = 0; i < patternLen; ++i) {
			if (pattern[i] == 1) {
				if (!isNarrow) {
					++narrowCount;
					narrowMean += widths[baseIndex + i];
				} else {
					++wideCount;
					wideMean += widths[baseIndex + i];
				}
			}
			isNarrow = !isNarrow;
		}
		narrowMean /= narrowCount;
		wideMean /= wideCount;

		isNarrow = true;
		if (pattern[0] == 3) {
			isNarrow = false;
		} else
			isNarrow = true;
		for (int i = 0; i < patternLen; ++i) {
			double mean = narrowMean;
			if (isNarrow) {
				mean = wideMean;
			}
			double unit = widths[baseIndex + i] / mean;
			// Example: a module count of 8 accepts 5.6 to 10.4 units.
			double minLimit = pattern[i] - pattern[i] * 0.3;
			double maxLimit = pattern[i] + pattern[i] * 0.3;
			if ((i == 0 || i == patternLen - 1) && pattern[i] == 3) {
				// The edge bar could be very dark, making the bar appear significantly larger than the whitespace.
				if (unit < minLimit) return false;
			} else {
				if (!(unit > minLimit && unit < maxLimit)) return false;
			}
			isNarrow = !isNarrow;
		}

		// Stores half the difference of the two group means, e.g. 12 and 10 give 1, as the
		// candidate's width correction.
		bc.pdf417BarcodeWidthCorrection = (narrowMean-wideMean)/2;
		return true;

	}
}
}
