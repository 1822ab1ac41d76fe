/*
 * Decodes the data codewords of a PDF417 symbol into a sequence of byte values and fills macro
 * PDF417 fields along the way. Decode walks the codewords from index 1 up to the count held in the
 * first codeword, picks a compaction mode from each latch, and hands off to DecodeText,
 * DecodeBinary or DecodeNumeric. All three take a one-element pointer array and leave it on the
 * codeword that ended them, which Decode then dispatches on; FromBase900 does the same for macro
 * fields. Decoded bytes are concatenated in order, and the macro segment, file id and optional
 * fields are stored as strings in macroPDFFields.
 */
using System;
using System.Text;
using SELTANIA.Vision;
using SELTANIA.Vision.Util;
using SELTANIA.Vision.PDF417;

namespace SELTANIA.Vision.Barcode.PDF417
{
    public class PDF417CWDecoder 
    {

        /// <summary>
        /// In PDF417, codeword values of 900 and above are mode and control codewords, while data
        /// codewords lie in 0..899.
        /// </summary>
        public static int LATCH_TO_TEXT = 900;
        public static int LATCH_TO_BYTE = 901;
        public static int LATCH_TO_NUMERIC = 902;
        public static int SHIFT_TO_BYTE = 913;
        public static int READER_INITIALISATION = 921;
        public static int MACRO_TERMINATOR = 922;
        public static int MACRO_SEPARATOR = 923;
        public static int LATCH_TO_BYTE6 = 924;
        public static int ECI_USER = 925;
        public static int ECI_GENERAL = 926;
        public static int ECI_CODEPAGE = 927;
        public static int MACRO_START = 928;
      
      

        /// <summary>
        /// Any of these ends a text, byte or numeric run. SHIFT_TO_BYTE, READER_INITIALISATION and
        /// the ECI codewords are not in the list, so the runs meet them directly. All three names
        /// refer to the same array object.
        /// </summary>
        public static int[] NUMERIC_MODE_TERMINATORS = { LATCH_TO_TEXT, LATCH_TO_BYTE, LATCH_TO_NUMERIC, LATCH_TO_BYTE6,
                                                  MACRO_TERMINATOR, MACRO_SEPARATOR, MACRO_START};
        public static int[] BYTE_MODE_TERMINATORS = NUMERIC_MODE_TERMINATORS;
        public static int[] TEXT_MODE_TERMINATORS = NUMERIC_MODE_TERMINATORS;



        //text submodes
        protected string[] setMixed = {"0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "&", System.Convert.ToChar(13)+"", System.Convert.ToChar(9)+"", ",", ":",
                                 "#", "-", ".", "$", "/", "+", "%", "*", "=", "^", "PL", " ", "LL", "AL", "PS"};
        /// <summary>
        /// Each text submode table has 30 entries indexed by a base-30 value. Two-letter entries
        /// are controls, not characters: LL, AL, ML and PL latch to lower, upper, mixed and
        /// punctuation, while AS and PS shift to upper or punctuation for one character.
        /// </summary>
        protected string[] setPunctuation = {";", "<", ">", "@", "[", "\\", "]", "_", "`", "~", "!", System.Convert.ToChar(13)+"", System.Convert.ToChar(9)+"", ",", ":",
                                 System.Convert.ToChar(10)+"", "-", ".", "$", "/", "\"", "|", "*", "(", ")", "?", "{", "}", System.Convert.ToChar(39)+"", "AL"};

        protected string[] setUpperAlpha = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W",
                                   "X", "Y", "Z", " ", "LL", "ML", "PS"};
        protected string[] setLowerAlpha = { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w",
                                     "x", "y", "z", " ", "AS", "ML", "PS"};

        private int PDF_TEXT = 1;

        private int SUBMODE_UPPER = 0;
        private int SUBMODE_LOWER = 1;
        private int SUBMODE_MIXED = 2;
        private int SUBMODE_PUNCTUATION = 3;

        /// <summary>
        /// Holds the macro PDF417 fields in the slots given by the PDF417Data constants. Decode
        /// fills them as strings and leaves unseen slots null; the values persist across Decode
        /// calls on the same instance.
        /// </summary>
        public object[] macroPDFFields = new object[9];
        

        /// <summary>
        /// Demonstration entry point that decodes a fixed codeword list and prints each resulting
        /// byte value, or prints the stack trace if decoding throws.
        /// </summary>
        public static void main(string[] args)
        {
            PDF417CWDecoder test = new PDF417CWDecoder();

            int[] startCodewords = { 61, 1, 63, 121, 211, 117, 1, 228, 33, 216, 117, 117, 627, 237, 627, 118,
                   32, 92, 92, 123, 843, 607, 607, 813, 830, 814, 835, 830, 829, 835, 830, 817,
                   830, 31, 211, 211, 830, 110, 230, 118, 87, 607, 603, 230, 857, 813, 607,
                   543, 859, 893, 894, 830, 230, 213, 607, 830, 913, 65, 1 };
            try
            {


                int[] text = test.Decode(startCodewords);
                System.Console.WriteLine("result = ");
                for (int t = 0; t < text.GetLength(0); t++)
                {
                    System.Console.WriteLine(", " + text[t]);
                }
                System.Console.WriteLine("");

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.StackTrace);

            }

        }





        /// <summary>
        /// Linear search, used to test a codeword against the terminator lists.
        /// </summary>
        private bool inArray(int[] a, int val)
        {
            for (int c = 0; c < a.GetLength(0); c++)
                if (a[c] == val)
                    return true;
            return false;
        }

        public int[] Decode(int[] cws)
        {
            // A one-element array lets the helpers advance the shared read position. Index 0 holds
            // the length codeword, so reading starts at 1.
            int[] pointer = { 1 };
            int text_count = 0;
            // Sized for the widest expansion: numeric compaction yields up to 44 digits per 15
            // codewords. That is more than text's 2 characters per codeword or byte mode's 6 bytes
            // per 5 codewords.
            int[] text = new int[cws.GetLength(0) * 44 / 15];
            int mode = PDF_TEXT;
            // The first codeword counts all data codewords including itself. The loop also stops
            // at the array end if that count is larger.
            int totalCws = cws[0];

         
                while (pointer[0] < totalCws&& pointer[0] < cws.GetLength(0))
                {
                    int cw = cws[pointer[0]];

                    if (cw == LATCH_TO_NUMERIC)
                    {
                        // The numeric latch is consumed here before decoding the run.
                        pointer[0]++;
                        int[] result = DecodeNumeric(cws, pointer, totalCws);
                       Util.Util.Arraycopy(result, 0, text, text_count, result.GetLength(0));
                        text_count += result.GetLength(0);
                    }
                    else if (cw == LATCH_TO_BYTE || cw == LATCH_TO_BYTE6)
                    {
                        // The byte latch is not skipped, because DecodeBinary reads it to choose
                        // between the rules for 901 and 924.
                        int[] buffer = DecodeBinary(cws, pointer, totalCws);
                        Util.Util.Arraycopy(buffer, 0, text, text_count, buffer.GetLength(0));
                        text_count += buffer.GetLength(0);
                    }
                    else if (cw == READER_INITIALISATION)
                    {
                        pointer[0]++;
                    }
                    else if (cw == MACRO_START)
                    {
                        pointer[0]++;
                      
                        // The segment index is taken as exactly two codewords and converted
                        // through FromBase900 with its own pointer and a limit of 2.
                        int[] segmentCodewords = new int[2];
                        segmentCodewords[0] = cws[pointer[0]++];
                        segmentCodewords[1] = cws[pointer[0]++];
                        int[] segmentPointer = { 0 };

                        macroPDFFields[PDF417Data.MACROPDF_SEGMENT] = FromBase900(segmentCodewords, segmentPointer, 2);

                      
                        // The file id is every following codeword up to a separator or terminator,
                        // kept as decimal values joined by hyphens; for example, codewords 17 and
                        // 5 give "17-5".
                        string message = "";
                        while (pointer[0] < totalCws&& pointer[0] < cws.GetLength(0))
                        {
                            cw = cws[pointer[0]];
                            if (cw == MACRO_SEPARATOR)
                                break;
                            if (cw == MACRO_TERMINATOR)
                                break;
                            if (message.Length > 0)
                                message += "-";
                            message += cw;
                            pointer[0]++;


                        }
                        macroPDFFields[PDF417Data.MACROPDF_FILEID] = message;
                        
                    }
                    else if (cw == MACRO_SEPARATOR)
                    {
                        pointer[0]++;
                        int op = cws[pointer[0]++];
                        // The designator after the separator selects the slot: its value plus two
                        // indexes macroPDFFields. Numeric fields are read as one base-900 number.
                        // All other fields are text-compacted bytes read as ISO-8859-1, and they
                        // are stored only when the slot exists.
                        int field = op + 2;

                        if (field == PDF417Data.MACROPDF_SEGMENT_COUNT || field == PDF417Data.MACROPDF_FILESIZE || field == PDF417Data.MACROPDF_CHECKSUM || field == PDF417Data.MACROPDF_TIMESTAMP)
                        {
                            macroPDFFields[field] = FromBase900(cws, pointer, totalCws);
                        }
                        else
                        {
                            int[] stringCW = DecodeText(cws, pointer, totalCws);
                            byte[] bytes;
                            bytes = new byte[stringCW.GetLength(0)];
                            for (int x = 0; x < stringCW.GetLength(0); x++)
                                bytes[x] = (byte)stringCW[x];
                            try
                            {
                                System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("iso-8859-1");
                               
                                if (field >= 0 && field < macroPDFFields.GetLength(0))
                                    macroPDFFields[field]= encoding.GetString(bytes);
                            }
                            catch (System.Exception exp)
                            {
                                System.Console.WriteLine(exp.StackTrace);
                            }
                        }


                    }


                    else if (cw == MACRO_TERMINATOR)
                    {
                        pointer[0]++;

                    }
                    else
                    {
                        // Text is the default mode, so any other codeword, latched or not, starts
                        // a text run; only the explicit text latch is skipped first.
                        if (cw == LATCH_TO_TEXT)
                            pointer[0]++;

                        int[] result = DecodeText(cws, pointer, totalCws);
                        Util.Util.Arraycopy(result, 0, text, text_count, result.GetLength(0));
                        text_count += result.GetLength(0);
                    }
                }
            
            


            // Trims the buffer to the bytes actually produced.
            int[] text2 = new int[text_count];
            Util.Util.Arraycopy(text, 0, text2, 0, text_count);
            return text2;
        }

        private int[] DecodeText(int[] cw, int[] pointer, int totalCws)
        {
            // Each call starts in the upper submode with no shift pending, whatever the previous
            // text run ended in.
            int index = pointer[0];
            int alphaSubmode = SUBMODE_UPPER;
            int prevAlphaSubmode = SUBMODE_UPPER;
            bool shift = false;

            string message = "";
            while (index < cw.GetLength(0) && index < totalCws)
            {
                int curCw = cw[index];
                // A latch or macro codeword stops the run without being consumed, so the pointer
                // is left on it for Decode.
                if (inArray(TEXT_MODE_TERMINATORS, curCw))
                {
                    break;
                }
                //shift to byte submode without changing the current submode
                if (curCw == SHIFT_TO_BYTE)
                {
                    // Shift-to-byte emits the following codeword directly as one character and
                    // keeps the current submode. A shift with nothing after it is dropped.
                    index++;
                    if (index >= cw.GetLength(0) || index >= totalCws)
                    {
                        break;
                    }
                    message += (char)cw[index];
                    index++;
                }
                else
                {
                    // Any other value of 900 or more, such as reader initialisation or an ECI
                    // codeword, is rejected inside text.
                    if (curCw >= 900)
                        throw new InvalidCWException("Codeword " + curCw + " found in Text mode");
                    // Each text codeword packs two base-30 values, high first. For example,
                    // codeword 1 gives 0 and 1, which in the upper submode are "A" then "B".
                    int[] m = { curCw / 30, curCw % 30 };
                    for (int i = 0; i < 2; i++)
                    {
                        string[] alpha = setUpperAlpha;
                        if (alphaSubmode == SUBMODE_LOWER)
                            alpha = setLowerAlpha;
                        if (alphaSubmode == SUBMODE_MIXED)
                            alpha = setMixed;
                        if (alphaSubmode == SUBMODE_PUNCTUATION)
                            alpha = setPunctuation;

                       
                        string ch = alpha[m[i]];


                        //substycle control characters
                        if (ch.Length == 2)
                        {
                            if (ch.Equals("LL"))
                                alphaSubmode = SUBMODE_LOWER;
                            if (ch.Equals("AL"))
                                alphaSubmode = SUBMODE_UPPER;
                            if (ch.Equals("AS"))
                            {
                                shift = true;
                                prevAlphaSubmode = alphaSubmode;
                                alphaSubmode = SUBMODE_UPPER;

                            }
                            if (ch.Equals("ML"))
                                alphaSubmode = SUBMODE_MIXED;
                            if (ch.Equals("PS"))
                            {
                                // When PS is the second value and the next codeword is a byte
                                // shift, no punctuation shift is set, and the byte shift alone
                                // supplies the next character.
                                if (i == 1 && index + 1 < cw.GetLength(0) && cw[index + 1] == SHIFT_TO_BYTE)
                                {
                                    break;
                                }


                                // A shift remembers the submode to return to once the next
                                // character has been emitted.
                                shift = true;
                                prevAlphaSubmode = alphaSubmode;
                                alphaSubmode = SUBMODE_PUNCTUATION;

                            }
                            if (ch.Equals("PL"))
                                alphaSubmode = SUBMODE_PUNCTUATION;
                        }
                        else
                        {
                            message += ch;
                            if (shift)
                            {
                                shift = false;
                                alphaSubmode = prevAlphaSubmode;
                            }

                        }


                    }
                    index++;
                }



            }
           
           
                
            
            // The pointer is left on the codeword that stopped the run, or at the end of the
            // input.
            pointer[0] = index;

            byte[] bytes;
            try
            {
                // Characters from the submode tables and from byte shifts become bytes through
                // ISO-8859-1. An encoding failure is rethrown as DecodeCWException.
                System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("iso-8859-1");
               
                bytes = encoding.GetBytes(message);
             }
            catch (System.Exception exp)
            {
                throw new DecodeCWException(exp.Message);
            }
            int[] erg = new int[bytes.GetLength(0)];
            for (int i = 0; i < bytes.GetLength(0); i++)
                erg[i] = bytes[i];
            return erg;
        }

        /// <summary>
        /// Decodes a byte-compaction run starting at its latch codeword, turning full groups of
        /// five codewords into six bytes. Under latch 901 the codewords of the final group, even a
        /// full group of five, each give one byte. Under latch 924 the run must end on a full
        /// group.
        /// </summary>
        private int[] DecodeBinary(int[] cw, int[] pointer, int totalCws)
        {
            int index = pointer[0];
           
            // Byte mode yields at most 6 bytes per 5 codewords, so twice the input length leaves
            // room.
            int[] text = new int[cw.GetLength(0) * 2];
            int text_count = 0;
            int cwLatch = cw[pointer[0]];

            index++;
            int[] nums = new int[5];
            int numCount = 0;
            for (; index < cw.GetLength(0) && index < totalCws; index++ )
            {
                int curCW = cw[index];
                if (inArray(BYTE_MODE_TERMINATORS, curCW))
                {
                    break;
                }
                int added6 = 0;
                nums[numCount] = curCW;
                numCount++;
                //every 5 codewords form 6 bytes
                if (numCount == 5)
                {
                    // A group of five becomes six bytes as a non-final group only if more data
                    // codewords follow. If the next codeword is a terminator, or the input ends,
                    // index moves onto that terminator (or past the end) and this group is the
                    // last.
                    added6 = 1;
                    //decide whether 5 or 6 codewords should be decoded in this iteration
                    //if nextSub mode is a terminator, decode 5 codewords
                    if (index + 1 < cw.GetLength(0) && index + 1 < totalCws)
                    {
                        int nextSubMode = cw[index + 1];
                        if (inArray(BYTE_MODE_TERMINATORS, nextSubMode))
                        {
                            index++;
                            added6 = 0;
                        }
                    }
                    else
                    {
                        index++;
                        added6 = 0;
                    }
                    //a6 = 0 indicated that binary store is shorter than usual
                    //only allowed in Latch binary with 6 codewords
                    if (added6 == 0 && cwLatch == LATCH_TO_BYTE)
                    {
                        // Under latch 901 a final group of five is not converted; leaving numCount
                        // at 5 sends it to the one-byte-per-codeword path below.
                        break;
                    }



                    // The five codewords are read as one base-900 number and written out as six
                    // base-256 digits, most significant first. For example, 0,0,0,1,0 is 900 =
                    // 3*256+132, giving bytes 0,0,0,0,3,132.
                    BigInteger b = BigInteger.valueOf(nums[0]);
                    for (int j= 1; j<5; j++){
                        b = b.multiply(BigInteger.valueOf(900));
                        b = b.add(BigInteger.valueOf(nums[j]));
                    }
           
                    for (int j=1 ;j<=6;j++)
                    {
                        text[text_count + (6 - j)] = (b.mod(BigInteger.valueOf(256))).intValue();
                        b = b.divide(BigInteger.valueOf(256));
                    }
                    //during each iteration, 5 codewords are taken as input
                    text_count += 6;
                    numCount = 0;
                    if (added6 == 0) break;
                }
            }


            
            // A run that ends on a full group must use latch 924, and a run with leftover
            // codewords must use latch 901; otherwise InvalidCWException is thrown.
            if (numCount == 0 && cwLatch != LATCH_TO_BYTE6)
                throw new InvalidCWException("Latch should be LATCH_TO_BYTE6");
            if (numCount != 0 && cwLatch != LATCH_TO_BYTE)
                throw new InvalidCWException("Latch should be LATCH_TO_BYTE");

            //take care about rest codewords
            //these codewords can't be changed into 6 bytes
            //each codeword (<900) is one byte
            if (numCount > 0 && cwLatch == LATCH_TO_BYTE)
            {
                for (int i = 0; i < numCount; i++)
                {
                    text[text_count++] = nums[i];
                }
            }


            int[] erg = new int[text_count];
            for (int i = 0; i < text_count; i++)
                erg[i] = text[i];

            pointer[0] = index;
            return erg;



        }
        /// <summary>
        /// Reads codewords from the pointer as one base-900 number and returns its decimal string
        /// without the first character. Reading stops at a macro separator or terminator, or at the
        /// lesser of the limit and the array length. For example, codewords 1 and 5 give 905,
        /// returned as "05". The pointer is left on the stopping codeword.
        /// </summary>
        private string FromBase900(int[] cws, int[] pointer, int cwsCounter)
        {
            int limit = Math.Min(cwsCounter, cws.GetLength(0));
            int[] cwTmp = new int[Math.Max(0, limit - pointer[0])];
            int cwTmpCnt = 0;
            while (pointer[0] < limit)
            {
                int cw = cws[pointer[0]];
                if (cw == MACRO_SEPARATOR
                        || cw == MACRO_TERMINATOR)
                    break;

                cwTmp[cwTmpCnt++] = cw;
                pointer[0]++;
        }

        BigInteger b = BigInteger.valueOf(0);

            for (int i=0; i< cwTmpCnt; i++)
            {
                b = b.multiply(BigInteger.valueOf(900));
                b = b.add(BigInteger.valueOf(cwTmp[i]));

            }


            string fileName = b.ToString();
            return (fileName.Substring(1));
    }

        /// <summary>
        /// Handles numeric compaction: each group of up to 15 codewords is one base-900 number, and
        /// its decimal digits after the first are the data. A shorter final group is handled the
        /// same way. The digits come back as ASCII codes 48..57, and the pointer is left on the
        /// terminator.
        /// </summary>
        private int[] DecodeNumeric(int[] cw, int[] pointer, int totalCws)
        {
            int index = pointer[0];

            string message = "";

            int tcount = 0;
            BigInteger temp = BigInteger.valueOf(0);
            for (; index < cw.GetLength(0) && index < totalCws; index++)
            {
                int curCW = cw[index];
                if (inArray(NUMERIC_MODE_TERMINATORS, curCW))
                {
                    
                    break;
                }
                temp = temp.multiply(BigInteger.valueOf(900));
                temp = temp.add(BigInteger.valueOf(curCW));
                tcount++;
                //every 15 numeric cws are converted to 44 character cw
                if (tcount == 15)
                {
                    
                    message += decodeDigits(temp);
                    tcount = 0;
                    temp = BigInteger.valueOf(0);
                }
            }

            //generate rest characters
            if (tcount > 0)
                message += decodeDigits(temp);

            pointer[0] = index;

            byte[] bytes;
            try
            {
                System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                bytes = encoding.GetBytes(message);
            }
            catch (System.Exception exp)
            {
                throw new DecodeCWException(exp.Message);
            }

            //convert byte array to int array for generic output
            int[] erg = new int[bytes.GetLength(0)];
            for (int i = 0; i < bytes.GetLength(0); i++)
                erg[i] = bytes[i];
            return erg;
        }

        /// <summary>
        /// Builds the decimal string by repeated division by 10 and drops its leading digit, which
        /// PDF417 numeric compaction adds as a 1 so that leading zeros survive. For example,
        /// codewords 1 and 100 give 1000, returned as "000".
        /// </summary>
        private string decodeDigits(BigInteger codeval)
        {
            string result = "";
            for (; codeval.compareTo(BigInteger.valueOf(0)) > 0; codeval = codeval.divide(BigInteger.valueOf(10)))
            {
                int digit = codeval.mod(BigInteger.valueOf(10)).intValue();
                result = "" + digit + result;
            }
            return result.Substring(1, result.Length - 1);
        }
    }
}
