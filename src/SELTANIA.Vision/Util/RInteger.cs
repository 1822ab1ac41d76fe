/*
 * Wraps an int with value-based ordering, equality and hashing, so equal values match in hashed
 * collections.
 */
using System;

namespace SELTANIA.Vision.Util
{

	public class RInteger :  IComparable { 
	  public RInteger(int i) {
		ivalue=i;
	  }
	      
	  public int intValue() {
		return ivalue;
	  }
	
	  public int CompareTo(Object o1) {
	    // Anything that is not an RInteger, including null, raises ArgumentException.
	    if (o1 is RInteger) {
		    if (ivalue==((RInteger)o1).intValue())
		      return 0;
		    else if (ivalue<((RInteger)o1).intValue()) 
		      return -1;
		    else return 1;
		} else
		  throw new ArgumentException("Object is not a RInteger");
	  }

	  public override int GetHashCode() 
	  {
	    return ivalue;
	  }
	  
	  public override bool Equals(Object o1) 
	  {	    
	    if (o1 is RInteger)
		return ivalue==((RInteger)o1).intValue();
	    else return false; 
	  }

	  int ivalue=0;

	}

}
