using System;

using SELTANIA.Vision.Recognition;


namespace SELTANIA.Vision.PDF417
{
    /// <summary>
    /// This class represents the output of the Package. 
    /// The content of the barcode as well as other additional information is stored and can be 
    /// retrieved through function calls. 
    /// </summary>
    public class PDF417Data
    {

        /// <summary>
        /// Indices into the fields array given to the constructor; GetMacroPDFField reads by these.
        /// </summary>
        public static int MACROPDF_SEGMENT = 0;
        public static int MACROPDF_FILEID = 1;
        public static int MACROPDF_FILENAME = 2;
        public static int MACROPDF_SEGMENT_COUNT = 3;
        public static int MACROPDF_TIMESTAMP = 4;
        public static int MACROPDF_SENDER = 5;
        public static int MACROPDF_ADRESSEE = 6;
        public static int MACROPDF_FILESIZE = 7;
        public static int MACROPDF_CHECKSUM = 8;

        protected int[] bvalue = null;

        protected int x = 0;
        protected int y = 0;
        protected int errors = 0;

        protected Object[] macroFields = null;

        protected int eclevel = 0;



        /// <summary>
        /// Creates new instance
        /// </summary>
        /// <param name="v">decoded content</param>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <param name="fields">macro fields</param>
        /// <param name="errorsDetected">errors </param>
        /// <param name="level">ecc level</param>
        public PDF417Data(int[] v, int x, int y, Object[] fields, int errorsDetected, int level)
        {
            // Arrays are kept by reference, not copied, so later changes by the caller show
            // through GetValue and GetMacroPDFField.
            bvalue = v;
            this.x = x;
            this.y = y;
            this.eclevel = level;
            this.macroFields = fields;
            this.errors = errorsDetected;
        }



        /// <returns>the confidence of the decoded package. </returns>
        public int GetConfidence()
        {
            // Returns the errorsDetected value exactly as the constructor received it.
            return this.errors;
        }

        /// <summary>
        /// Returns the value of a macro pdf416 field
        /// </summary>
        /// <param name="f">field type, e.g. PDF417Data.MACROPDF_FILENAME</param>
        /// <returns>string value</returns>
        public Object GetMacroPDFField(int f)
        {

            if (macroFields == null)
                return null;

            // No fields gives null, and so does an index past the end; a negative index throws.
            if (f >= macroFields.GetLength(0))
                return null;

            return macroFields[f];
        }

        /// <returns>
        /// The content of the PDF417 barcode
        /// </returns>
        public int[] GetValue()
        {
            return this.bvalue;
        }

        /// <returns>
        /// The X-coordinate of the barcode
        /// </returns>
        public int GetX()
        {
            return this.x;
        }
        /// <returns>
        /// The Y-coordinate of the barcode
        /// </returns>
        public int GetY()
        {
            return this.y;
        }

        /// <returns>
        /// The level of Error Correction of the Barcode.
        ///</returns> 
        public int GetEClevel()
        {
            return this.eclevel;
        }

        public override string ToString()
        {

            String s = "Value (int): ";

            // Throws if the constructor was given a null value array.
            for (int i = 0; i < bvalue.GetLength(0); i++)
                s += " " + bvalue[i];

            s += "\nValue (String): ";
            for (int i = 0; i < bvalue.GetLength(0); i++)
                s += (char)bvalue[i];
            s += "\n";
            s += "X: " + x + "\n";
            s += "Y: " + y + "\n";
            s += "EC Level=" + eclevel;
            return s;

        }






    }




}
