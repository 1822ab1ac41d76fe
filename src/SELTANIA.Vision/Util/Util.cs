/*
 * Copies len integers from one array into another, starting at the given offsets.
 */
namespace SELTANIA.Vision.Util
{
	public class Util
	{
		public static void Arraycopy(int[] tmp, int start, int[] output, int start2,
			int len)
		{
			// Copies in ascending order, so len zero or less copies nothing, and an index past
			// either array throws IndexOutOfRangeException.
			for (int a = 0; a < len; a++) output[a + start2] = tmp[a + start];
		}
	}
}
