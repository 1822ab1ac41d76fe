/*
 * Arithmetic in a prime field through log and antilog tables built from powers of 3 modulo prime,
 * whatever a is; a only makes Add and Substract use XOR when it is 2. Otherwise they work modulo
 * prime, while Mult and Div add or subtract logs modulo prime - 1.
 */
namespace SELTANIA.Vision.Barcode.PDF417.RS
{
    public class GField
    {
        public int prime = 0;
        int alpha = 0;
        int mm = 0;
        public int[] alphaTo = new int[930];
        public int[] indexOf = new int[930];

        public GField(int c, int a)
        {
            prime = c;
            alphaTo = new int[prime + 1];
            indexOf = new int[prime + 1];
            alpha = a;
            mm = c;
            Init();
        }

        private void Init()
        {
            alphaTo = new int[prime + 1];
            indexOf = new int[prime + 1];
            int mask = 1;
            indexOf[1] = prime - 1;


            // For prime 929 this gives alphaTo[0]=1, alphaTo[1]=3 and alphaTo[2]=9, with indexOf
            // as the inverse, e.g. indexOf[9]=2.
            for (int i = 0; i < prime - 1; i++)
            {
                alphaTo[i] = mask;
                indexOf[mask] = i;
                mask = mask * 3 % prime;
            }
            indexOf[0] = 928;
            indexOf[indexOf.GetLength(0) - 1] = 928;
            alphaTo[alphaTo.GetLength(0) - 1] = 1;
        }

        public int GetCardinality()
        {
            return prime;
        }

        public int Add(int a, int b)
        {
            if (alpha == 2) return a ^ b;
            return (a + b) % prime;
        }

        public int Substract(int a, int b)
        {
            if (alpha == 2) return a ^ b;
            // C# % keeps the dividend's sign, so 2 - 5 gives -3, which is lifted to 926 for prime
            // 929.
            int ret = (a - b) % prime;
            if (ret < 0) ret += prime;
            return ret;

        }

        public int Mult(int a, int b)
        {
            if (a == 0 || b == 0) return 0;
            // Example: Mult(3, 9) = alphaTo[1 + 2] = 27.
            return alphaTo[(indexOf[a] + indexOf[b]) % (prime - 1)];
        }

        public int Neg(int x)
        {
            return Substract(0, x);
        }

        public int Div(int a, int b)
        {
            int i = (indexOf[a] - indexOf[b]) % (prime - 1);
            if (i < 0) i = i + prime - 1;
            return alphaTo[i];
        }



    }
}
