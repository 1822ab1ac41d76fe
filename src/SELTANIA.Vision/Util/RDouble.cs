/*
 * Wraps a double so that it can be ordered through IComparable.
 */
using System;

namespace SELTANIA.Vision.Util
{
    public class RDouble : IComparable {
        public RDouble(double d) {
            this.dvalue=d;
        }
        
        public double doubleValue() {
            return dvalue;
        }
        
        public override string ToString() {
            return ""+dvalue;
        }
        
        public int CompareTo(Object obj) {
            // Any argument that is not an RDouble fails the cast. If either value is NaN, both
            // tests are false and the result is -1.
            RDouble newv = (RDouble)obj;
            if (newv.doubleValue()==doubleValue()) 
                    return 0;
            else if (doubleValue()>newv.doubleValue())
                return 1;
            return -1;
        }

        double dvalue = 0;

    }


}
