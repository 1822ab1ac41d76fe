/*
 * Holds candidate values with counts. GetValue returns the value with the highest count, the
 * earliest on ties, or -1 if none is set, and SetValue replaces everything with a single value.
 */
namespace SELTANIA.Vision.Barcode.PDF417
{
	public class ScanCodeword
	{
		int counter = 0;
		int[] values = new int[5];
		int[] counters = new int[5];
		public ScanCodeword()
		{
		}
		public int GetValue() {
			if (counter == 0) return -1;
			int cc = 0;
			for (int i = 0; i < counter; i++) {
 			  if (counters[i] > counters[cc]) cc = i;
			}
			return values[cc];
		}
		public void SetValue(int v) {
			counter = 1;
			values[0] = v;
			counters[0] = 1;
		}
		public override string ToString()
		{
		  return "" + GetValue();
		}

	}
}
