/*
 * ArrayList with Java-style method names. Out-of-range indexes raise ArrayList's usual exception.
 */
using System.Collections;

namespace SELTANIA.Vision.Util
{
	/// <summary>
	/// Summary description for Vector.
	/// </summary>
	public class Vector : ArrayList
	{
		

		
		public object elementAt(int i)
		{
			return this[i];
		}

		public void setElementAt(object o,int i)
		{
			this[i]=o;
		}
		
		public void addElement(object o)
		{
			base.Add(o);
		}
		
		/// <summary>
		/// Inserts before position and shifts later elements up. position may equal size(), which
		/// appends.
		/// </summary>
		public void addElement(int position, object o)
		{
			base.Insert(position,o);
		}
		
		
		public int size()
		{
			return base.Count;
		}

		public void removeAllElements()
		{
			base.Clear();
		}

	}
}
