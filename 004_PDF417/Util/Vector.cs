using System.Collections;
namespace SELTANIA.Vision.Util {
	public class Vector: ArrayList {
		// This is simple adapter class that allows using java-like Vector
		
		public object elementAt(int i) { return this[i]; }
		public void setElementAt(object o, int i) { this[i] = o; }
		public void addElement(object o) { Add(o); }
		/// <summary>
		/// Position comes first here, unlike setElementAt, where the index is the last argument.
		/// </summary>
		public void addElement(int position, object o) { Insert(position, o); }
		public int size() { return Count; }
		public void removeAllElements() { Clear(); }
		}


} // ends namespace
