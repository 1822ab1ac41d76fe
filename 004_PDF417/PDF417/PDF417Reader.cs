/*
 * Finds PDF417 symbols in an image and decodes each one to codewords. Read converts the image to
 * black and white and vectorizes it. FindPDF417 then pairs groups of bars whose widths match the
 * start pattern with groups matching the stop pattern, or the mirrored pair, into PDF417Area
 * candidates. ScanArea walks along each candidate's start bar and casts a scan line to the end bar
 * at every step. ProcessScanLine turns each line into clustered symbols and votes codewords, row
 * count, column count and error-correction level into shared instance fields, which ScanArea
 * resets for each area before Reed-Solomon and codeword decoding.
 */
using System;
using SELTANIA.Vision.Barcode.PDF417;
using SELTANIA.Vision.Barcode.PDF417.RS;
using SELTANIA.Vision.Recognition;
using SELTANIA.Vision.Util;

namespace SELTANIA.Vision.PDF417
{
    /// <summary>
    /// PDF417 reader class. Reads a PDF417 barcode from a image.
    /// </summary>
    public class PDF417Reader
    {
        /// <summary>
        /// Flag to indicate images should have contrast applied
        /// </summary>
        public bool applyContrast = SystemProperties.getProperty("contrast", "0").Equals("1");

        /// <summary>
        /// Grid of codeword votes indexed by row and then column. ScanArea rebuilds it for every
        /// area and rejects any symbol with more than 90 rows or columns, so every index used stays
        /// inside it.
        /// </summary>
        private ScanCodeword[,] cwArray = new ScanCodeword[90, 90];

        /// <summary>
        /// Vote for the row count divided by 3, taken from cluster-0 row indicators. ScanArea
        /// combines it with cwArrayRowsMod as rows = div * 3 + mod + 1.
        /// </summary>
        private ScanCodeword cwArrayRowsDiv = new ScanCodeword();
        /// <summary>
        /// Vote for the row count modulo 3, taken from cluster-1 row indicators as (value % 30) %
        /// 3.
        /// </summary>
        private ScanCodeword cwArrayRowsMod = new ScanCodeword();
        /// <summary>
        /// Vote for the column count, taken as value % 30 + 1 from cluster-2 left indicators and
        /// from cluster-0 right indicators.
        /// </summary>
        private ScanCodeword cwArrayCols = new ScanCodeword();
        /// <summary>
        /// Vote for the error-correction level, taken as (value % 30) / 3 from cluster-1
        /// indicators. ScanArea turns level L into 2^(L+1) error-correction codewords.
        /// </summary>
        private ScanCodeword ecLevel = new ScanCodeword();

        /// <summary>
        /// Module widths of alternating bars and spaces that IsMatchPattern compares against
        /// measured widths. The reversed arrays match the same patterns when the symbol is read
        /// from the opposite side.
        /// </summary>
        private int[] STOP_CHAR = new int[] { 7, 1, 1, 3, 1, 1, 1, 2, 1 };
        private int[] START_CHAR = new int[] { 8, 1, 1, 1, 1, 1, 1, 3 };

        private int[] STOP_CHAR_REVERSE = new int[] { 1, 2, 1, 1, 1, 3, 1, 1, 7 };
        private int[] START_CHAR_REVERSE = new int[] { 3, 1, 1, 1, 1, 1, 1, 8 };

        /// <summary>
        /// Maps a row index, stored as an RInteger key, to a Vector of ScanLine objects. Each of
        /// these lines hit an unrecognised symbol but never changed row, so its row is known.
        /// ScanArea searches them to fill cells that got no votes.
        /// </summary>
        private System.Collections.Hashtable corruptScanLines = new System.Collections.Hashtable();

        /// <summary>
        /// For each data column, collects the pixel start positions of the symbols seen there
        /// across all scan lines. ScanArea takes the median of each list as that column's expected
        /// position.
        /// </summary>
        private System.Collections.ArrayList[] colPositions = new System.Collections.ArrayList[31];



        private bool debug = SystemProperties.getDebug();

        /// <summary>
        /// When true, Read uses the input image as it is and skips the black-and-white conversion.
        /// </summary>
        public bool isBWImage = false;


        /// <summary>
        /// Each construction prints the evaluation notice to standard output.
        /// </summary>
        public PDF417Reader()
        {
            System.Console.WriteLine("PDF417 Vision evaluation version");
            System.Console.WriteLine("www.barcode-vendor.example");
            System.Console.WriteLine("-------------------------------------------");
            System.Console.WriteLine("WARNING! LIMITATIONS OF THE EVALUATION VERSION:");
            System.Console.WriteLine("It will display this notice.");
            System.Console.WriteLine("It will randomly replace some characters in the read value.");
            System.Console.WriteLine("-------------------------------------------");
            System.Console.WriteLine(
                "- The evaluation version of the product can only be used for evaluation purposes. ");
            System.Console.WriteLine("- You may not include any component of this version in any final product or " +
                                     "application.");
            System.Console.WriteLine("- You may not redistribute any components of this product.");
            System.Console.WriteLine(
                "- You must delete this software after 30 days if you have not purchased the full version.");
            System.Console.WriteLine("- Reverse engineering, reverse compiling, or disassembly of the Software is " +
                                     "expressly prohibited.");
            System.Console.WriteLine("-------------------------------------------");
        }

        /// <summary>
        /// Finds all barcodes contained in the provided image
        /// </summary>
        /// <param name="inputImage">the image with PDF417 in it</param>
        /// <returns>An array of all PDF417Data extracted from the image</returns>
        public PDF417Data[] Read(RImage inputImage)
        {
            var results = new Vector();
            RImage backWhiteImage = null;

            if (applyContrast)
            {
                var hist = new Histogram(inputImage);
                hist.stretch();
            }


            if (!isBWImage)
                backWhiteImage = ImageTools.toBackWhite(inputImage);
            else
                backWhiteImage = inputImage;

            inputImage = null;


            var vect = new PAVectorizer();
            VectorizedImage vi = vect.vectorize(backWhiteImage);
            if (debug)
            {
                Line[] vLines = vi.getLinesAsArray();
                DebugFrame.defaultInstance.show(backWhiteImage, vLines, "Vectorized ");
            }

            // One image may hold several candidate areas. A candidate whose decoding fails yields
            // null and is left out of the results.
            Vector pdf417Areas = FindPDF417(backWhiteImage, vi);

            for (int i = 0; i < pdf417Areas.size(); i++)
            {
                PDF417Data currentData = ScanArea(backWhiteImage, (PDF417Area)pdf417Areas.elementAt(i));
                if (currentData != null)
                    results.Add(currentData);
            }

            // Copies the untyped Vector into the typed result array. If nothing decoded, the array
            // is empty rather than null.
            var res = new PDF417Data[results.size()];

            for (int i = 0; i < res.GetLength(0); i++)
                res[i] = (PDF417Data)results.elementAt(i);

            return res;
        }

        /// <summary>
        /// Scan the specific PDF417 barcode area and returns the barcode value of null if the reading fails
        /// </summary>
        /// <param name="area">the pdf417 area object with start and end lines and extra attributes (such as corrected width, etc)</param>
        private PDF417Data ScanArea(RImage image, PDF417Area area)
        {
            int i = 0;

            // All per-area state is reset here because the same fields are reused for every area.
            // Without the reset, votes and stored lines from the previous area would mix into this
            // one.
            corruptScanLines.Clear();

            //initialize array
            cwArray = new ScanCodeword[90, 90];
            for (i = 0; i < cwArray.GetLength(0); i++)
            {
                for (int j = 0; j < cwArray.GetLength(1); j++)
                    cwArray[i, j] = new ScanCodeword();
            }

            ecLevel = new ScanCodeword();
            cwArrayCols = new ScanCodeword();
            cwArrayRowsDiv = new ScanCodeword();
            cwArrayRowsMod = new ScanCodeword();

            for (i = 0; i < colPositions.GetLength(0); i++)
                colPositions[i] = new System.Collections.ArrayList();



            //compute approximately how many scan lines
            LineWalker walkStart = LineWalker.Create(area.startBar);
            LineWalker walkStop = LineWalker.Create(area.endBar);

            int numSteps = 0;


            // For each point along the start bar, a 50-unit perpendicular is intersected with the
            // end bar. That gives a scan line that crosses the whole symbol at that height.
            // numSteps only numbers the lines for debug output.
            RPoint p = walkStart.getNextPoint();
            while (p != null)
            {
                numSteps++;
                RPoint pEnd = area.startBar.getPerp(p, 50).getIntersect(area.endBar);
                Line scanLine = Line.createLine(p, pEnd);
                if (debug)
                    Console.WriteLine("Scan line number " + numSteps);

                ProcessScanLine(image, scanLine, area.barcodeWidthCorrection);
                p = walkStart.getNextPoint();
            }

            // The row count comes from the winning indicator votes. For example, div 10 and mod 2
            // give 10 * 3 + 2 + 1 = 33 rows.
            int rows = cwArrayRowsDiv.GetValue() * 3 + cwArrayRowsMod.GetValue() + 1;
            int cols = cwArrayCols.GetValue();

            // Fewer than 3 rows or no column count means the indicators were not read. More than
            // 90 of either would not fit cwArray.
            if (rows < 3 || cols <= 0)
            {
                if (debug)
                    Console.WriteLine("Too few rows/cols");
                return null;
            }
            if (rows > 90 || cols > 90)
            {
                if (debug)
                    Console.WriteLine("Too many rows/cols");
                return null;
            }


            // Turns the level into a codeword count: level 2 gives 2^3 = 8 error-correction
            // codewords. The count must fit inside the rows * cols matrix.
            int ecLen = (int)Math.Pow(2, ecLevel.GetValue() + 1);
            if (ecLen > rows * cols)
            {
                if (debug)
                    Console.WriteLine("EcLen too long");
                return null;
            }

            if (ecLen > rows * cols)
            {
                if (debug)
                    Console.WriteLine("EcLen too long");
                return null;
            }


            // Distance from the start bar's first endpoint to the end bar, split over cols + 4
            // columns. The extra four cover the start pattern, the stop pattern and the two row
            // indicators. For example, 600 px and 6 data columns give 60 px per codeword.
            double endDistance = area.endBar.getDistance(new RPoint(area.startBar.x1, area.startBar.y1));
            double codeWordWidth = endDistance / (cols + 4);

            // Sorts each column's start positions and takes the element at index Count / 2 as the
            // median. A column that no line reached keeps position 0.
            int[] avgPositions = new int[colPositions.GetLength(0)];
            for (i = 0; i < colPositions.GetLength(0); i++)
            {
                colPositions[i].Sort();

                if (colPositions[i].Count > 0)
                    avgPositions[i] = ((RInteger)colPositions[i][colPositions[i].Count / 2]).intValue();
            }


            //print old array
            bool par = false;
            for (i = 0; i < rows; i++)
            {
                if (par)
                    System.Console.WriteLine("");
                String s = "";
                for (int j = 0; j < cols; j++)
                {
                    if (par)
                        s = s + " " + cwArray[i, j];
                }
                System.Console.Write(s);
            }


            // Second pass over cells that got no vote (value -1). For each corrupted line stored
            // under that row, it finds the white-to-black edge nearest the column's median
            // position. If that edge lies within half a codeword width, for example 30 px when the
            // width is 60, the symbol starting there is decoded and forced into the cell.
            for (i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (cwArray[i, j].GetValue() == -1)
                    {
                        Vector v = (Vector)corruptScanLines[new RInteger(i)];
                        if (v != null)
                        {
                            for (int x = 0; x < v.size(); x++)
                            {
                                ScanLine scl = (ScanLine)v.elementAt(x);
                                int colPos = avgPositions[j];
                                int bestPos = 0;
                                for (int y = 0; y < scl.counter; y++)
                                {
                                    if (Math.Abs(scl.positions[bestPos] - colPos) > Math.Abs(scl.positions[y] - colPos) &&
                                            scl.typeOfEdge[y] == ScanLine.W2B)
                                        bestPos = y;
                                }

                                if (Math.Abs(scl.positions[bestPos] - colPos) < codeWordWidth / 2)
                                {
                                    int[] symbol = GetSymbol(scl.eDistances, scl.positions, bestPos);
                                    int cluster = GetCluster(symbol);

                                    // Only the raw cluster values 0, 3 and 6 are accepted. Any
                                    // other value moves on to the next stored line for this row.
                                    switch (cluster)
                                    {
                                        case 3:
                                            break;
                                        case 6:
                                            break;
                                        case 0:
                                            break;
                                        default:
                                            continue;
                                    }

                                    // Maps the raw cluster values 0, 3 and 6 to the table indexes
                                    // 0, 1 and 2, as the switch in ProcessScanLine does.
                                    cluster = cluster / 3;
                                    int codeWord = GetCodeword(symbol, cluster);
                                    SetArrayCW(codeWord, i, j, true);
                                    // Stops at the first stored line that yields a codeword for
                                    // this cell.
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Flattens the grid row by row into rows * cols codewords. Cells still at -1 are
            // passed as 0, which leaves their correction to the Reed-Solomon step.
            var arrayForDecoding = new int[rows * cols];
            int pointr = 0;

            if (par)
                System.Console.WriteLine("\nNew codewords ");

            for (i = 0; i < rows; i++)
            {
                if (par)
                    System.Console.WriteLine("");
                String s = "";
                for (int j = 0; j < cols; j++)
                {
                    if (cwArray[i, j].GetValue() != -1)
                        arrayForDecoding[pointr++] = cwArray[i, j].GetValue();
                    else
                        arrayForDecoding[pointr++] = 0;

                    if (par)
                        s = s + " " + cwArray[i, j];
                }
                System.Console.Write(s);
            }

            // A Reed-Solomon exception does not stop decoding: the result becomes -1, is recorded
            // in PDF417Data, and the codewords are still handed to the decoder.
            var rr = new PDF417RS();
            int result = 0;
            try
            {
                result = rr.Decode(arrayForDecoding, ecLen);
            }
            catch (Exception e)
            {
                result = -1;
                Console.WriteLine(e.StackTrace);
            }

            if (debug)
                Console.WriteLine("\nRS result=" + result);

            var decoder = new PDF417CWDecoder();
            // Keeps the first rows * cols - ecLen entries as data. The error-correction codewords
            // are the trailing ecLen entries in row-major order.
            var arrayRSDecoded = new int[arrayForDecoding.GetLength(0) - ecLen];

            for (i = 0; i < arrayRSDecoded.GetLength(0); i++)
                arrayRSDecoded[i] = arrayForDecoding[i];

            if (par)
            {
                Console.Write("\nCorrected CW=");
                for (i = 0; i < arrayRSDecoded.GetLength(0); i++)
                    Console.WriteLine(" " + arrayRSDecoded[i]);

                Console.Write("\n");
            }


            try
            {
                // decoder.macroPDFFields is read only after Decode has run on this array. The
                // stored position is the start bar's first endpoint.
                int[] cwDECODED = decoder.Decode(arrayRSDecoded);
                var data = new PDF417Data(cwDECODED, (int)area.startBar.x1, (int)area.startBar.y1,
                    decoder.macroPDFFields, result, ecLen / 2);

                // this is just to check the evaluation

                long tickCount = DateTime.Now.Ticks;
                if (cwDECODED.GetLength(0) > 3 && tickCount % 3 == 1)
                {
                    cwDECODED[0] = (int)(65 + DateTime.Now.Ticks % 25);
                    cwDECODED[1] = (int)(65 + DateTime.Now.Ticks % 7);
                    cwDECODED[2] = (int)(65 + DateTime.Now.Ticks % 13);
                }

                return data;
            }
            catch (InvalidCWException icwe)
            {
                if (debug)
                    Console.WriteLine(icwe.StackTrace);
                return null;
            }
            catch (DecodeCWException dcwe)
            {
                if (debug)
                    Console.WriteLine(dcwe.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Adds or sets a codeword value at the specified position of the codeword matrix
        /// </summary>
        /// <param name="cw">new integer value</param>
        /// <param name="row">the associated row in the barcode matrix</param>
        /// <param name="col">the associated column in the barcode matrix</param>
        /// <param name="force">a flag to force or not replacing the actual value.</param>
        private void SetArrayCW(int cw, int row, int col, bool force)
        {
            // A normal call adds a vote through AddValue. A forced call replaces the cell through
            // SetValue, which ScanArea uses for values recovered from corrupted lines.
            if (!force)
                cwArray[row, col].AddValue(cw);
            else
                cwArray[row, col].SetValue(cw);
        }

        /// <summary>
        /// Scans a single line for a PDF14 barcode
        /// </summary>
        /// <param name="image">the image to scan</param>
        /// <param name="line">the line in which to scan</param>
        /// <param name="barcodeWidthCorrection">Compensation to the barcode width considering bar width.
        /// This is a PDF417 specific parameter and related to its high data volume. It is the 4 bar width
        /// that define one codeword.</param>
        private void ProcessScanLine(RImage image, Line line, double barcodeWidthCorrection)
        {
            // Lines with fewer than 32 recorded edges are ignored because they cannot hold the
            // start pattern, the indicators and data.
            var scanLine = new ScanLine(image, line, barcodeWidthCorrection);

            if (scanLine.counter < 32)
                return;


            bool goodScanLineForArray = true;

            // Each symbol spans 8 edges (4 bars and 4 spaces). The first 8 edges belong to the
            // start pattern, so edge 8 starts the left row indicator.
            int colNumber = 8;
            int[] symbol = GetSymbol(scanLine.eDistances, scanLine.positions, colNumber);
            colNumber += 8;
            int cluster = GetCluster(symbol);

            // Raw clusters 3 and 6 become table indexes 1 and 2. Any other value rejects the whole
            // line, because its row cannot be placed without the indicator.
            switch (cluster)
            {
                case 3:
                    cluster = 1;
                    break;
                case 6:
                    cluster = 2;
                    break;
                case 0:
                    break;
                default:
                    return;
            }

            // The indicator's value / 30 is its group of three rows, so *3 gives the group's first
            // row. For example, codeword 95 gives group 3, which is row 9, with 95 % 30 = 5 left
            // for the parameter votes below.
            int codeWord0 = GetCodeword(symbol, cluster);
            if (codeWord0 == -1) return;
            int rowPosition = codeWord0 / 30;
            rowPosition *= 3;

            int rowWalked = rowPosition;

            int previousCluster = cluster;
            int movedRow = cluster; //track of the type of codeword that moved the row  index

            //assign parameters
            if (codeWord0 != -1)
            {
                // The cluster decides what the indicator carries. With remainder 5: cluster 2
                // votes 6 columns, cluster 1 votes row remainder 2 and EC level 1, and cluster 0
                // votes 5 for the row count divided by 3.
                if (cluster == 2)
                    cwArrayCols.AddValue(codeWord0 % 30 + 1);

                if (cluster == 1)
                {
                    cwArrayRowsMod.AddValue((codeWord0 % 30) % 3);
                    ecLevel.AddValue((codeWord0 % 30) / 3);
                }

                if (cluster == 0)
                    cwArrayRowsDiv.AddValue(codeWord0 % 30);
            }

            rowPosition += cluster;


            //real rows
            var realRowNumbers = new int[90];
            var realCW = new int[90];

            int arrayPointer = 0;
            int pointer = 0;
            bool rowMoved = false;
            bool corruptedLine = false;


            // Each pass reads one symbol from edge colNumber up to edge colNumber + 8. pointer is
            // its data-column index, starting at 0 for the first column after the left indicator.
            while ((colNumber) + 8 <= scanLine.counter)
            {
                goodScanLineForArray = true;

                var startPosition = scanLine.positions[colNumber];

                symbol = GetSymbol(scanLine.eDistances, scanLine.positions, colNumber);
                colNumber += 8;

                cluster = GetCluster(symbol);

                switch (cluster)
                {
                    case 3:
                        cluster = 1;
                        break;
                    case 6:
                        cluster = 2;
                        break;
                    case 0:
                        break;
                    // An unknown cluster ends the walk and marks the line corrupted, so it may be
                    // stored for ScanArea's second pass.
                    default:
                        goodScanLineForArray = false;
                        corruptedLine = true;
                        break;
                }

                if (goodScanLineForArray)
                {
                    int codeWord = GetCodeword(symbol, cluster);
                    if (pointer >= colPositions.GetLength(0)) return; // more codewords than a row holds: a false reading
                    realCW[arrayPointer] = cluster;
                    realRowNumbers[arrayPointer++] = codeWord;

                    // Records where this column's symbol starts on this line. ScanArea later takes
                    // the median of these positions.
                    colPositions[pointer].Add(new RInteger(startPosition));

                    int posi = -1;

                    // A line that is not exactly horizontal to the rows can drift into a
                    // neighbouring row, which shows as a cluster change. Clusters step 0 → 1 → 2 →
                    // 0 moving one row down and the reverse moving up. For example, rowWalked 9
                    // with a cluster 0 start followed by a cluster 1 symbol gives movedRow 1,
                    // which is row 10.
                    if (previousCluster == cluster)
                        posi = rowWalked + movedRow;
                    else
                    {
                        rowMoved = true;
                        int rowIncrement = 0;

                        if (previousCluster == 0 && cluster == 1)
                            rowIncrement = 1;

                        if (previousCluster == 1 && cluster == 2)
                            rowIncrement = 1;

                        if (previousCluster == 2 && cluster == 0)
                            rowIncrement = 1;

                        if (previousCluster == 0 && cluster == 2)
                            rowIncrement = -1;

                        if (previousCluster == 1 && cluster == 0)
                            rowIncrement = -1;

                        if (previousCluster == 2 && cluster == 1)
                            rowIncrement = -1;

                        if (rowIncrement != 0)
                        {
                            previousCluster = cluster;
                            movedRow += rowIncrement;
                            posi = rowWalked + movedRow;
                        }
                    }

                    // A row or column beyond the 90-slot grid abandons the rest of the line
                    // without storing it as corrupted.
                    if (posi >= 90 || pointer >= 90)
                        return;

                    if (posi >= 0 && pointer >= 0)
                        SetArrayCW(codeWord, posi, pointer, false);
                }
                else
                    break;

                pointer++;
            }

            // Only corrupted lines that stayed on one row are kept, filed under that row index, so
            // the second pass knows their row for certain.
            if (!rowMoved)
            {
                if (corruptedLine)
                {
                    var corruptedScanLines = (Vector)this.corruptScanLines[new RInteger(rowWalked + movedRow)];
                    if (corruptedScanLines == null)
                    {
                        corruptedScanLines = new Vector();
                        this.corruptScanLines.Add(new RInteger(rowWalked + movedRow), corruptedScanLines);
                    }

                    corruptedScanLines.Add(scanLine);
                }
            }


            // Points at the last accepted symbol. With at least four symbols read, a cluster-0
            // last symbol is treated as the right row indicator and votes the column count as
            // value % 30 + 1.
            arrayPointer--;

            if (arrayPointer >= 3)
            {
                codeWord0 = realRowNumbers[arrayPointer];
                cluster = realCW[arrayPointer];

                if (cluster == 0 && codeWord0 != -1)
                    cwArrayCols.AddValue(codeWord0 % 30 + 1);
            }
        }

        private int GetCodeword(int[] Es, int cluster)
        {
            // Joins the six module counts into a digit string and looks it up in the table for the
            // cluster. The index where it is found is the codeword value, and -1 means no match. A
            // string longer than six characters means some count had more than one digit.
            String curr = "" + Es[0] + Es[1] + Es[2] + Es[3] + Es[4] + Es[5];

            if (curr.Length > 6)
                return -1;

            for (int j = 0; j < PDF417Decoder.E_DISTANCES[cluster].GetLength(0); j++)
            {
                if (PDF417Decoder.E_DISTANCES[cluster][j].Equals(curr))
                {
                    return j;
                }
            }

            return -1;
        }


        private int GetCluster(int[] Es)
        {
            // Adding 9 keeps the sum non-negative before the modulo. For example, E = 3, 2, _, _,
            // 4, 2 gives (3 - 2 + 4 - 2 + 9) % 9 = 3, which ScanArea and ProcessScanLine treat as
            // cluster 1.
            return (Es[0] - Es[1] + Es[4] - Es[5] + 9) % 9;
        }

        private int[] GetSymbol(int[] eDistances, int[] positions, int pointer)
        {
            // length is the pixel span of the whole symbol across its 8 edges, which covers 17
            // modules. The six edge distances starting at pointer are read for rounding.
            int length = positions[pointer + 8] - positions[pointer];
            var wps = new int[6];
            int j;
            for (j = 0; j < 6; j++)
                wps[j] = eDistances[pointer + j];

            var Es = new int[6];

            // Rounds each distance to a module count. A value in [(j + 0.5) * length / 17, (j +
            // 1.5) * length / 17) becomes j + 1, giving counts 2 to 9. For example, length 170 and
            // distance 35 fall in the j = 3 band [35, 45), which gives 4. A distance outside every
            // band leaves 0.
            for (int i = 0; i < 6; i++)
            {
                for (j = 1; j <= 8; j++)
                {
                    if ((j + 0.5) * length / 17 <= wps[i] && wps[i] < ((j + 1.5) * length / 17))
                        Es[i] = j + 1;
                }
            }

            return Es;
        }


        private void ProcessCW(int[] widths)
        {
            int e0 = widths[0] + widths[1];
            int e1 = widths[1] + widths[2];
            int e2 = widths[2] + widths[3];
            int e3 = widths[3] + widths[4];
            int e4 = widths[4] + widths[5];
            int e5 = widths[4] + widths[5];
            int sum = widths[0] + widths[1] + widths[2] + widths[3] + widths[4] + widths[5];
            var wps = new[]
            {
                e0, e1, e2, e3, e3, e4, e5
            };

            var Es = new int[6];

            for (int i = 0; i <= 6; i++)
            {
                for (int j = 1; j <= 8; j++)
                {
                    if ((j + 0.5) * sum / 17 <= wps[i] && wps[i] < ((j + 1.5) * sum / 17))
                        Es[i] = j + 1;
                }
            }

            int cluster = (Es[0] - Es[1] + Es[4] - Es[5] + 9) % 9;
        }


        /// <summary>
        /// Finds all PDF417 start and stop bars in an image
        /// </summary>
        /// <param name="image">The image that should be scanned</param>
        /// <param name="vi">Vectorized image wit all lines in it along with image</param>
        /// <returns>A vector with all candidates defined by pairs of lines and reference to the barcode's 1D component</returns>
        public Vector FindPDF417(RImage image, VectorizedImage vi)
        {
            var ret = new Vector();

            // Looks for groups of at least 4 parallel, unbroken bars. Each group's bars are then
            // measured into widths and its flag is cleared.
            var barcode = new Barcode1DFinder(null);
            barcode.minbars = 4;
            barcode.supportBrokenBars = false;


            var reader = new BarsReader(null);


            Vector barcodes = barcode.findBarcodes(vi, image);

            for (int k = 0; k < barcodes.size(); k++)
            {
                var bcfind = (Barcode1DObject)barcodes.elementAt(k);
                double[] ss = reader.convertBarsToWidths(BarsReader.ALG_AREAS, image, bcfind);
                bcfind.setWidths(ss);
                bcfind.setFlag(0);
            }


            // Bit flags are combined on each group, so one group can carry several pattern
            // matches.
            int FLAG_START = 1;
            int FLAG_STOP_NORM = 2;
            int FLAG_START_REV = 4;
            int FLAG_STOP_REV = 8;

            for (int k = 0; k < barcodes.size(); k++)
            {
                var bcfind = (Barcode1DObject)barcodes.elementAt(k);
                double[] ss = bcfind.getWidths();

                if (debug)
                {
                    Console.WriteLine("Candidate bars width: ");
                    for (int j = 0; j < ss.GetLength(0); j++)
                        Console.Write(" " + ss[j]);

                    Console.WriteLine("");
                }


                if (debug)
                {
                    try
                    {
                        DebugFrame.defaultInstance.show(image, bcfind.getBarsArray(), "Candidate " + k);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                }

                // The start pattern and the reversed stop pattern are tested at the first widths
                // of a group. The stop pattern is tested at its last 9 widths and the reversed
                // start pattern at its last 8.
                if (IsMatchPattern(bcfind, ss, START_CHAR, START_CHAR.GetLength(0) - 1, 0))
                    bcfind.setFlag(bcfind.getFlag() | FLAG_START);

                if (IsMatchPattern(bcfind, ss, STOP_CHAR_REVERSE, STOP_CHAR_REVERSE.GetLength(0), 0))
                    bcfind.setFlag(bcfind.getFlag() | FLAG_STOP_REV);

                if (IsMatchPattern(bcfind, ss, STOP_CHAR, STOP_CHAR.GetLength(0), ss.GetLength(0) - 9))
                    bcfind.setFlag(bcfind.getFlag() | FLAG_STOP_NORM);

                if (IsMatchPattern(bcfind, ss, START_CHAR_REVERSE, START_CHAR_REVERSE.GetLength(0), ss.GetLength(0) - 8)
                   )
                    bcfind.setFlag(bcfind.getFlag() | FLAG_START_REV);
            }


            // Pairs each start-flagged group with each stop-flagged group. The first bar of the
            // start group and the last bar of the stop group must be within 5 degrees, either way
            // round, and centre-aligned within 0.4.
            for (int i = 0; i < barcodes.size(); i++)
            {
                var bc = (Barcode1DObject)barcodes.elementAt(i);
                if ((bc.getFlag() & FLAG_START) != 0)
                {
                    for (int j = 0; j < barcodes.size(); j++)
                    {
                        var bc2 = (Barcode1DObject)barcodes.elementAt(j);
                        if ((bc2.getFlag() & FLAG_STOP_NORM) != 0)
                        {
                            //first line
                            Line ll1 = ((ImageObject)bc.bars.elementAt(0)).getPA();
                            //last line
                            Line ll2 = ((ImageObject)bc2.bars.elementAt(bc2.bars.size() - 1)).getPA();
                            if (!CompareAngles(ll1.getAngle(), ll2.getAngle(), 5))
                                continue;

                            //if too far from one to another - at least one should be perpendicular
                            if (!ll1.isCenterAligned(ll2, 0.4))
                                continue;//too far for match

                            // If ll1's first point is farther from ll2's first point than from its
                            // second, ll2's endpoints are swapped. Both bars then run the same
                            // way, so ScanArea's scan lines connect matching ends.
                            Line line1 = Line.createLine(new RPoint(ll1.x1, ll1.y1), new RPoint(ll2.x1, ll2.y1));

                            Line line2 = Line.createLine(new RPoint(ll1.x1, ll1.y1), new RPoint(ll2.x2, ll2.y2));

                            if (line1.getLength() > line2.getLength())
                                ll2 = Line.createLine(new RPoint(ll2.x2, ll2.y2), new RPoint(ll2.x1, ll2.y1));


                            // The third argument marks orientation: false here and true for the
                            // mirrored pairs below. The width correction is averaged over both
                            // groups.
                            ret.Add(new PDF417Area(ll1, ll2, false,
                                (bc.pdf417BarcodeWidthCorrection + bc2.pdf417BarcodeWidthCorrection) / 2));

                            if (debug)
                            {
                                DebugFrame.defaultInstance.show(image, new[]
                                    {
                                    ll1, ll2
                                    }, "PDF417 Area " + i);
                            }
                        }
                    }
                }
            }

            // Mirrored symbols: a reversed-stop group is paired with a reversed-start group under
            // a tighter 0.2 alignment. The start group's last bar becomes the area's start bar,
            // and the endpoints are not reoriented.
            for (int i = 0; i < barcodes.size(); i++)
            {
                var bc = (Barcode1DObject)barcodes.elementAt(i);
                if ((bc.getFlag() & FLAG_STOP_REV) != 0)
                {
                    for (int j = 0; j < barcodes.size(); j++)
                    {
                        var bc2 = (Barcode1DObject)barcodes.elementAt(j);
                        if ((bc2.getFlag() & FLAG_START_REV) != 0)
                        {
                            //first line
                            Line ll1 = ((ImageObject)bc.bars.elementAt(0)).getPA();
                            //last line
                            Line ll2 = ((ImageObject)bc2.bars.elementAt(bc2.bars.size() - 1)).getPA();

                            if (!CompareAngles(ll2.getAngle(), ll1.getAngle(), 5))
                            {
                                continue;
                            }

                            //if too far from one to another - at least one should be perpendicular
                            if (!ll2.isCenterAligned(ll1, 0.2))
                            {
                                continue;//too far for match
                            }

                            ret.Add(new PDF417Area(ll2, ll1, true,
                                  (bc.pdf417BarcodeWidthCorrection + bc2.pdf417BarcodeWidthCorrection) / 2));

                            if (debug)
                            {
                                DebugFrame.defaultInstance.show(image, new[]
                                    {
                                    ll2, ll1
                                    }, "PDF417 Area " + i);
                            }
                        }
                    }
                }


            }

            return ret;
        }

        /// <summary>
        /// Angles are in degrees. Two angles match if they differ by less than diff either directly
        /// or after one is turned 180 degrees. For example, 2 and 181 match because 182 - 181 = 1.
        /// </summary>
        private bool
            CompareAngles(double a1, double a2,
                double diff)
        {
            if (Math.Abs(a1 - a2) < diff)
                return true;

            double aa = a1 + 180;

            if (aa > 360)
                aa -= 360;

            if (Math.Abs(aa - a2) < diff)
                return true;

            aa = a2 + 180;

            if (aa > 360)
                aa -= 360;

            if (Math.Abs(a1 - aa) < diff)
                return true;


            return false;
        }


        /// <summary>
        /// Given a barcode, its width gaps and start, center or stop  pattern
        /// , determine if those widths also display match the pattern.
        /// The function also sets the barcode's width correction factor 
        /// if it determines a match, by adjusting its width by the width difference between nominal widths and displays widths.
        /// </summary>
        private bool IsMatchPattern(Barcode1DObject bc, double[] widths, int[] pattern, int patternLen, int baseIndex)
        {
            // A pattern that would start before the widths or run past their end cannot match.
            if (baseIndex < 0)
                return false;

            if ((baseIndex + patternLen) > widths.GetLength(0))
                return false;


            //calc nominal width
            double wPatternBlack = 0;
            double wPatternWhite = 0;

            int countW = 0;
            int countB = 0;

            bool black = true;

            // Colours alternate from the first element, which counts as black unless the pattern
            // starts with 3. Of the four patterns, only START_CHAR_REVERSE starts with 3. The
            // average widths of the 1-module black and white elements give a unit width for each
            // colour.
            if (pattern[0] == 3)
                black = false;

            for (int i = 0; i < patternLen; i++)
            {
                if (pattern[i] == 1)  //black or white
                {
                    if (!black)
                    {
                        countW++;
                        wPatternWhite += widths[baseIndex + i];
                    }
                    else
                    {
                        countB++;
                        wPatternBlack += widths[baseIndex + i];
                    }
                }
                black = !black;
            }

            wPatternWhite = wPatternWhite / countW;
            wPatternBlack = wPatternBlack / countB;


            //check all strips against ratio               
            black = true;
            if (pattern[0] == 3)
                black = false;

            for (int i = 0; i < patternLen; black = !black, i++)
            {
                double wPattern = wPatternWhite;
                if (black)
                    wPattern = wPatternBlack;
                // Each element's width, divided by its colour's unit width, must lie within 30% of
                // its module count; a 3 must lie in (2.1, 3.9). A 3 at either end only needs the
                // lower bound, since it can merge with open space beside the symbol.
                double ratio = widths[baseIndex + i] / wPattern;
                double v1 = pattern[i] - (pattern[i] * 0.3);
                double v2 = (pattern[i] + (pattern[i] * 0.3));
                if (i == 0 || i == patternLen - 1) //first and last character in sequence
                {
                    if (pattern[i] == 3)
                    {
                        if (ratio < v1) //last character can not be less than 3
                        {
                            return false;
                        }
                        continue;
                    }
                }
                if (!(ratio > v1 && ratio < v2))
                {
                    return false;
                }
            }


            //process for corrected width - this is just good to find candidates, results slightly incorrect 
            bc.pdf417BarcodeWidthCorrection = (wPatternWhite - wPatternBlack) / 2;

            return true;
        }
    }
}
