/*
 * Holds the start and end bar lines of a found barcode, a reverse flag and a width correction, all
 * set once by the constructor.
 */
using SELTANIA.Vision.Barcode.PDF417;
using SELTANIA.Vision.Recognition;

namespace SELTANIA.Vision.Barcode.PDF417
{
    public class PDF417Area
    {

        bool reverse = false;
        public double barcodeWidthCorrection = 0;
        public Line startBar, endBar;
        public PDF417Area(Line start, Line end, bool rev,
                          double correction)
        {

            startBar = start;
            endBar = end;
            reverse = rev;
            barcodeWidthCorrection = correction;

        }


    }


}
