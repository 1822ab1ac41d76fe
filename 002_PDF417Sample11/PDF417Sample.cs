/*
 * Runs a console test that reads each listed image from a relative folder, redraws it as a 24-bit
 * RGB bitmap and hands it to a PDF417Reader, printing every barcode it returns. Main registers the
 * command-line arguments, and runTests sets the minArea and maxArea properties before any reader
 * is created. Each file is scanned inside its own try block, so an exception on one image is
 * printed and the loop continues with the next. Results are sorted by the sign of their
 * confidence, and Macro PDF fields are printed only when a segment index is present.
 */
using System;
using System.Drawing;
using SELTANIA.Vision;
using SELTANIA.Vision.Util;
using SELTANIA.Vision.PDF417;
public class PDF417Sample
{
	/// <summary>
	/// Files are scanned in this order; each name is appended to dir to form the path.
	/// </summary>
	private String[] testSet = {"macropdf.jpg", "pdf2_180.jpg", "pdf2_270.jpg", "pdf2_90.jpg", "pdf8.jpg", "pdf7.jpg", "pdf6.jpg", "pdf5.png", "pdf4.png", "pdf3.jpg", "pdf2.jpg", "PDF417_1.png", "pdf2_corrupt3.jpg", "pdf2_corrupt2.jpg", "pdf2_corrupt.jpg", "pdfbig.jpg", "pdf_multiple.png", "pdf417scan.jpg" };
	/// <summary>
	/// Joined by plain string concatenation, so this prefix must end with a separator; the path is
	/// relative to the working directory.
	/// </summary>
	private String dir = "images\\";
	[STAThread]
	public static void Main(String[] args) 
	{
		SELTANIA.Vision.Util.SystemProperties.registerAppArgs(args);
		PDF417Sample test = new PDF417Sample();
		try
		{
			test.runTests();
		}
		catch(System.Exception e)
		{
			Console.WriteLine(e.Message);
			Console.WriteLine(e.StackTrace);
		}  
	}
	public void runTests()
	{
		// Both values are set as strings once, before the loop, so every reader created in
		// scanImage is created after they are set.
		SELTANIA.Vision.Util.SystemProperties.setProperty("minArea", "60");
		SELTANIA.Vision.Util.SystemProperties.setProperty("maxArea", "90000");
		for (int i = 0; i < testSet.GetLength(0); i++)
		{
			try
			{
				System.Console.WriteLine("");
				System.Console.WriteLine("---  ---------------------------");
				System.Console.WriteLine("Scanning File: " + testSet[i]);
				System.Console.WriteLine("");
				scanImage(testSet[i]);
				System.Console.WriteLine("------------------------------");
			}
			catch(System.Exception e)
			{
				System.Console.WriteLine(e.Message);
				System.Console.WriteLine(e.StackTrace);
			}    
		} 
		System.Console.WriteLine("END.");
	}
	public void scanImage(String file)
	{
		// loadImage always returns a new Bitmap, so this cast succeeds.
		Bitmap bit = (Bitmap)loadImage(dir + file);
		SELTANIA.Vision.PDF417.PDF417Reader scanner = new SELTANIA.Vision.PDF417.PDF417Reader(); 
		System.Console.WriteLine("Start " + System.DateTime.Now);
		SELTANIA.Vision.RImage rimg = new RImage(bit);
		SELTANIA.Vision.PDF417.PDF417Data[] symDatas = scanner.Read(rimg);
		// The source bitmap is disposed right after Read returns; the two timestamps bracket only
		// the conversion and the Read call.
		rimg = null;
		bit.Dispose();
		bit = null;
		System.Console.WriteLine("End " + System.DateTime.Now);

		// With an empty result array this message prints and the loop below runs zero times.
		if (symDatas.GetLength(0) == 0)
			System.Console.WriteLine("*** NO BARCODE FOUND ***" );
		for (int i = 0; i < symDatas.GetLength(0); i++)
		{
			// A negative confidence gets the uncorrectable-errors message, a positive one the
			// errors-corrected message, and zero the plain found message.
			if (symDatas[i].GetConfidence() < 0)
				System.Console.WriteLine("\nBarcode found but It CONTAINS ERRORS which could not be corrected " + 
					symDatas[i].ToString());
			else if (symDatas[i].GetConfidence() > 0)
				System.Console.WriteLine("\nBarcode  found and errors corrected " + 
					symDatas[i].ToString());
			else
				System.Console.WriteLine("\nBarcode  found " + symDatas[i].ToString());
			object obj = symDatas[i].GetMacroPDFField(SELTANIA.Vision.PDF417.PDF417Data.MACROPDF_SEGMENT);
			// The file id is printed without a null check, while every later field is checked
			// before printing.
			if (obj != null)
			{
				System.Console.WriteLine("Macro PDF information:");
				System.Console.WriteLine("     Segment index: " + symDatas[i].GetMacroPDFField(SELTANIA.Vision.PDF417.PDF417Data.MACROPDF_SEGMENT));
				System.Console.WriteLine("     Segment file Id " +  symDatas[i].GetMacroPDFField(SELTANIA.Vision.PDF417.PDF417Data.MACROPDF_FILEID));
				obj = symDatas[i].GetMacroPDFField(SELTANIA.Vision.PDF417.PDF417Data.MACROPDF_SEGMENT_COUNT);
				if (obj != null)
					System.Console.WriteLine("     Segment total count: " + obj);
				obj = symDatas[i].GetMacroPDFField(SELTANIA.Vision.PDF417.PDF417Data.MACROPDF_FILENAME);
				if (obj != null)
					System.Console.WriteLine("     Filename: " + obj);
				obj = symDatas[i].GetMacroPDFField(SELTANIA.Vision.PDF417.PDF417Data.MACROPDF_FILESIZE);
				if (obj != null)
					System.Console.WriteLine("     File size: " + obj);
				obj = symDatas[i].GetMacroPDFField(SELTANIA.Vision.PDF417.PDF417Data.MACROPDF_TIMESTAMP);
				if (obj != null)
					System.Console.WriteLine("     TimeStamp: " + obj);
				obj = symDatas[i].GetMacroPDFField(SELTANIA.Vision.PDF417.PDF417Data.MACROPDF_SENDER);
				if (obj != null)
					System.Console.WriteLine("     Sender: " + obj);
				obj = symDatas[i].GetMacroPDFField(SELTANIA.Vision.PDF417.PDF417Data.MACROPDF_ADRESSEE);
				if (obj != null)
					System.Console.WriteLine("     Adresse: " + obj);
			}
		}
	}
	public System.Drawing.Image loadImage(String f)
	{
		System.Drawing.Image img = System.Drawing.Image.FromFile(f);
		// Drawing onto a new 24bpp bitmap gives the reader the same pixel format whatever the
		// source file's format; disposing img afterwards releases the file that FromFile keeps
		// open.
		System.Drawing.Bitmap bufimg = new System.Drawing.Bitmap(img.Width, img.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb );
		System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bufimg);
		g.DrawImage(img, 0, 0, img.Width, img.Height);
		g.Dispose();
		img.Dispose();
		return bufimg;
	}
}
