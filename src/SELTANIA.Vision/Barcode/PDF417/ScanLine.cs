/*
 * Measures a scan line through a binary image as edge-to-edge distances. Init walks the line pixel
 * by pixel and, at each colour change, records three things: the distance back to the previous
 * edge of the same kind, the kind of edge, and where that previous edge was. Apart from the first
 * entry, each one therefore spans one bar and one space.
 */
using SELTANIA.Vision.Recognition;

namespace SELTANIA.Vision.Barcode.PDF417
{
    public class ScanLine
    {

        public static int B2W = 0, W2B = 1;
        Line line;
        public int[] eDistances;
        public int[] positions;
        public int[] typeOfEdge; //0 = B2W,1=W2B
        public int counter;
        RImage image;
        public double barcodeWidthCorrection = 0;

        public ScanLine(RImage im, Line scanLine, double correction)
        {
            image = im;
            line = scanLine;
            barcodeWidthCorrection = correction;
            Init();
        }

        private void Init()
        {

            eDistances = new int[(int)line.getLength()];
            positions = new int[eDistances.GetLength(0)];
            typeOfEdge = new int[eDistances.GetLength(0)];

            int walked = 0;
            // Starting as foreground makes a leading background pixel count as a black-to-white
            // edge, but it only sets wpos, because counter is still 0.
            int lastValue = RImage.FOREGROUND;
            int wpos = 0;
            int bpos = 0;

            LineWalker lw = LineWalker.Create(line);

            RPoint n = lw.getNextPoint();

            while (n != null)
            {
                walked++;
                int color = image.getPixel(n);

                if (lastValue == RImage.FOREGROUND && color == RImage.BACKGROUND)
                {
                    if (counter > 0)
                    {
                        eDistances[counter] = walked - wpos;
                        typeOfEdge[counter] = B2W;
                        positions[counter++] = wpos;

                    }
                    wpos = walked;
                }

                if (lastValue == RImage.BACKGROUND && color == RImage.FOREGROUND)
                {
                    // bpos starts at 0, so the first white-to-black entry measures from the start
                    // of the line.
                    eDistances[counter] = walked - bpos;
                    typeOfEdge[counter] = W2B;
                    positions[counter++] = bpos;
                    bpos = walked;


                }

                lastValue = color;

                n = lw.getNextPoint();


            }


        }


    }
}
