/*
 * Runs a console batch test of PDF417 barcode reading. Main passes the command-line arguments to
 * the library's property store and calls runTests, which sets area limits and then scans each name
 * in testSet from the images folder. For each file, scanImage loads it through loadImage as a
 * 24-bit RGB bitmap and hands it to a PDF417Reader. It then prints every decoded result with its
 * error-correction status and any Macro PDF fields. Exceptions are caught per file, so one bad
 * image does not stop the run.
 */
using SELTANIA.Vision;
using SELTANIA.Vision.PDF417;
using SELTANIA.Vision.Util;
using System;
using System.Drawing;

public class PDF417Sample
{
    /// <summary>
    /// Image names are scanned in this order and each is appended to dir, so a file missing from
    /// that folder fails only its own iteration.
    /// </summary>
    private String[] testSet = {
  "macropdf.jpg",
  "pdf2_180.jpg",
  "pdf2_270.jpg",
  "pdf2_90.jpg",
  "pdf8.jpg",
  "pdf7.jpg",
  "pdf6.jpg",
  "pdf5.png",
  "pdf4.png",
  "pdf3.jpg",
  "pdf2.jpg",
  "PDF417_1.png",
  "pdf2_corrupt3.jpg",
  "pdf2_corrupt2.jpg", 
  "pdf2_corrupt.jpg",
  "pdfbig.jpg",
  "pdf_multiple.png",  
  "pdf417scan.jpg"
    };
    /// <summary>
    /// Relative path, resolved against the process working directory; the trailing slash is needed
    /// because file names are appended directly.
    /// </summary>
    String dir = "images/";

    [STAThread]
    public static void Main(string[] args)
    {
        // Registers the arguments with SystemProperties before runTests sets its own properties.
        SystemProperties.registerAppArgs(args);

        PDF417Sample aSample = new PDF417Sample();
        try
        {
            aSample.runTests();
        }
        catch (Exception err)
        {
            Console.WriteLine(err.Message);
            Console.WriteLine(err.StackTrace);
        }
    }

    public void runTests()
    {
        // Both limits are stored as strings and set once before the loop, so every scan uses the
        // same values.
        SystemProperties.setProperty("minArea", "60");
        SystemProperties.setProperty("maxArea", "90000");

        
        for (int i = 0; i < testSet.GetLength(0); i++)
        {
            // A load or decode failure prints its message and stack trace, then the loop moves on
            // to the next name.
            try
            {
                Console.WriteLine("");
                Console.WriteLine("---  ---------------------------");
                Console.WriteLine("Scanning File: " + testSet[i]);
                Console.WriteLine("");
                scanImage(testSet[i]);
                Console.WriteLine("------------------------------");
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
                Console.WriteLine(err.StackTrace);
            }

        }
        Console.WriteLine("END.");

    }

    public void scanImage(String file)
    {
        Bitmap image = (Bitmap)loadImage(dir + file);

        PDF417Reader reader = new PDF417Reader();
        Console.WriteLine("Start " + System.DateTime.Now);
        
        RImage rimg = new SELTANIA.Vision.RImage(image);
        PDF417Data[] results = reader.Read(rimg);
        // Read has already returned its results, so the bitmap is released before the printing
        // below, which uses only the results.
        rimg = null;
        image.Dispose();
        image = null;
        Console.WriteLine("End " + System.DateTime.Now);

        if (results.GetLength(0) == 0) Console.WriteLine("*** NO BARCODE FOUND ***");

        for (int i = 0; i < results.GetLength(0); i++)
        {
            // The sign of the confidence picks the message: below zero means errors remain
            // uncorrected, above zero means errors were corrected, and zero gives the plain found
            // message.
            if (results[i].GetConfidence() < 0)
                Console.WriteLine("\nBarcode found but It CONTAINS ERRORS which could not be corrected " + results[i].ToString());
            else if (results[i].GetConfidence() > 0)
                Console.WriteLine("\nBarcode  found and errors corrected " + results[i].ToString());
            else
                Console.WriteLine("\nBarcode  found " + results[i].ToString());

            // Macro PDF details are printed only when a segment index exists; the optional fields
            // below are each skipped when null.
            if (results[i].GetMacroPDFField(PDF417Data.MACROPDF_SEGMENT) != null)
            {

                Console.WriteLine("Macro PDF information:");
                Console.WriteLine("     Segment index: " + results[i].GetMacroPDFField(PDF417Data.MACROPDF_SEGMENT));
                Console.WriteLine("     Segment file Id " + results[i].GetMacroPDFField(PDF417Data.MACROPDF_FILEID));

                Object field;

                field = results[i].GetMacroPDFField(PDF417Data.MACROPDF_SEGMENT_COUNT);
                if (field != null) Console.WriteLine("     Segment total count: " + field);

                field = results[i].GetMacroPDFField(PDF417Data.MACROPDF_FILENAME);
                if (field != null) Console.WriteLine("     Filename: " + field);
                
                field = results[i].GetMacroPDFField(PDF417Data.MACROPDF_FILESIZE);
                if (field != null) Console.WriteLine("     File size: " + field);
                
                field = results[i].GetMacroPDFField(PDF417Data.MACROPDF_TIMESTAMP);
                if (field != null) Console.WriteLine("     TimeStamp: " + field);

                field = results[i].GetMacroPDFField(PDF417Data.MACROPDF_SENDER);
                if (field != null) Console.WriteLine("     Sender: " + field);

                field = results[i].GetMacroPDFField(PDF417Data.MACROPDF_ADRESSEE);
                if (field != null) Console.WriteLine("     Adresse: " + field);

            }
        }
    }

    public Image loadImage(String f)
    {
        // Redrawing into a new 24bpp bitmap gives a fixed pixel format and lets the source image,
        // and the file it holds open, be disposed; the caller owns the returned bitmap.
        Image img = Image.FromFile(f);
        Bitmap bmp = new Bitmap(img.Width, img.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        Graphics g = Graphics.FromImage(bmp);
        g.DrawImage(img, 0, 0, img.Width, img.Height);
        g.Dispose();
        img.Dispose();

        return bmp;

    }


}
