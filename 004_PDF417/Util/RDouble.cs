/*
 * Wraps a double so it can be sorted as an object, with CompareTo ordering by value and returning
 * 0, 1 or -1. The argument is cast to RDouble, so comparing against any other type throws
 * InvalidCastException.
 */
using System;
namespace SELTANIA.Vision.Util
{

    public class RDouble : IComparable
    {
        double dvalue = 0;
        public RDouble(double d)
        {
            dvalue = d;
        }
        public double doubleValue()
        {
            return dvalue;
        }
        public override string ToString()
        {
            return "" + dvalue;
        }

        // for Collections sorting
        public int CompareTo(Object obj)
        {
            RDouble ii = (RDouble)obj;
            if (ii.doubleValue() == doubleValue())
                return 0;
            else if (doubleValue() > ii.doubleValue())
                return 1;
            else return -1;
        }


    }

}
