/*
 * Holds a decoded result: codeword values, x and y, optional macro fields, a detected error count
 * and an error correction level. The constructor sets all of these, and getters read them back.
 */
using System;

namespace SELTANIA.Vision.PDF417
{
	public class PDF417Data
	{
		protected int[] bvalue = null;
		protected int x = 0;
		protected int y = 0;
		protected int errors = 0;

		//PDF417 Macro Fields
		public static int MACROPDF_SEGMENT = 0;
		public static int MACROPDF_FILEID = 1;
		public static int MACROPDF_FILENAME = 2;
		public static int MACROPDF_SEGMENT_COUNT = 3;
		public static int MACROPDF_TIMESTAMP = 4;
		public static int MACROPDF_SENDER = 5;
		public static int MACROPDF_ADRESSEE = 6;
		public static int MACROPDF_FILESIZE = 7;
		public static int MACROPDF_CHECKSUM = 8;
		 
		/// <summary>
		/// Indexed by the MACROPDF_ constants above.
		/// </summary>
		protected object[] macroFields = null;
		protected int eclevel = 0;
		public PDF417Data(int[] v, int x, int y, object[] fields, int errorsDetected, int level)
		{
			bvalue = v;
			this.x = x;
			this.y = y;
			eclevel = level;
			macroFields = fields;
			errors = errorsDetected;
		}
		/// <summary>
		/// Returns the error count passed to the constructor, not a computed score.
		/// </summary>
		public int GetConfidence() {
			return errors;
		}

		/// <summary>
		/// Gives null when no fields were supplied or when f is past the end.
		/// </summary>
		public object GetMacroPDFField(int f) {
			if (macroFields == null) return null;
			if (f >= macroFields.GetLength(0)) return null;
			return macroFields[f];
		}
		public int[] GetValue() {
			return bvalue;
		}
		public int GetX() {
		  return x;
		}
		public int GetY() {
		  return y;
		}
		public int GetEClevel() {
		  return eclevel;
		}
		public override string ToString()
		{
			string ss = "Value (int): ";
			for (int i = 0; i < bvalue.GetLength(0); i++) ss = ss + " " + bvalue[i];
			ss = ss + "\nValue (String): ";
			// Each value is also shown cast directly to a char.
			for (int i = 0; i < bvalue.GetLength(0); i++) ss = ss + (char)bvalue[i];
			ss = ss + "\n";
			ss = ss + "X: " + x + "\n";
			ss = ss + "Y: " + y + "\n";
			ss = ss + "EC Level=" + eclevel;
			return ss;
		}
	}
}
