/*
 * Wraps System.Numerics.BigInteger behind Java-style method names. Each arithmetic call returns a
 * new instance and changes neither operand.
 */
namespace SELTANIA.Vision.Util
{
	/// <summary>
	/// The calls of Java's BigInteger that the codeword decoder makes, handed on to
	/// System.Numerics.BigInteger.
	/// </summary>
	public class BigInteger
	{
		private System.Numerics.BigInteger bvalue;

		private BigInteger(System.Numerics.BigInteger v)
		{
			bvalue = v;
		}

		public static BigInteger valueOf(long v)
		{
			return new BigInteger(v);
		}

		public BigInteger add(BigInteger b)
		{
			return new BigInteger(bvalue + b.bvalue);
		}

		public BigInteger multiply(BigInteger b)
		{
			return new BigInteger(bvalue * b.bvalue);
		}

		public BigInteger divide(BigInteger b)
		{
			return new BigInteger(bvalue / b.bvalue);
		}

		public BigInteger mod(BigInteger b)
		{
			// C# % keeps the sign of the dividend, so -7 mod 3 gives -1.
			return new BigInteger(bvalue % b.bvalue);
		}

		public int intValue()
		{
			// The explicit cast throws OverflowException when the value lies outside the int
			// range.
			return (int)bvalue;
		}

		public int compareTo(BigInteger b)
		{
			return bvalue.CompareTo(b.bvalue);
		}

		public override string ToString()
		{
			return bvalue.ToString();
		}
	}
}
