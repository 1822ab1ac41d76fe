/*
 * Majority vote over up to five distinct candidate values for one codeword, each with a hit count.
 * AddValue counts a repeat or appends a new value. GetValue returns the value with the highest
 * count, the earliest one on a tie, and -1 when empty.
 */
namespace SELTANIA.Vision.Barcode.PDF417
{
    public class ScanCodeword
    {
        private int counter = 0;
        private int[] values = new int[5];
        private int[] counters = new int[5];
        public int GetValue()
        {
            if (counter == 0)
                return -1;

            int pos = 0;

            for (int i = 0; i < counter; i++)
                if (counters[i] > counters[pos])
                    pos = i;

            return values[pos];
        }

        public void SetValue(int v)
        {
            counter = 1;
            values[0] = v;
            counters[0] = 1;
        }

        public override string ToString()
        {
            return "" + GetValue();
        }


        /// <summary>
        /// Once five distinct values are held, a further new value is not recorded. Example: adding
        /// 7, 7 and 3 gives counts 2 and 1, so GetValue returns 7.
        /// </summary>
        public void AddValue(int v)
        {
            for (int i = 0; i < values.GetLength(0); i++)
            {
                if (i < counter)
                {
                    if (values[i] == v)
                    {
                        counters[i]++;
                        break;
                    }
                }
                else
                {
                    values[i] = v;
                    counters[i] = 1;
                    counter++;
                    break;
                }
            }


        }

    }


}
