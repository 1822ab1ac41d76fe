/*
 * Polynomials over a GField, stored as a coefficient array where index i holds the coefficient of
 * x^i and all arithmetic goes through the field's Add and Mult. The length is fixed at
 * construction. MultX, SetCoefficient and the accessors work in place within that length, while
 * Copy, Mult and MultMod return new objects. Reads past the end yield 0 and writes past the end
 * are ignored, so callers may index beyond the stored length.
 */
namespace SELTANIA.Vision.Barcode.PDF417.RS
{
    public class GFPolynomial
    {

        int[] coefficients;

        GField gf;

        /// <summary>
        /// Copies c element by element, so later changes to the caller's array do not reach this
        /// polynomial.
        /// </summary>
        public GFPolynomial(int[] c, GField field)
        {
            gf = field;
            coefficients = new int[c.GetLength(0)];

            for (int i =0 ;i<c.GetLength(0);i++)
                coefficients[i] = c[i];


        }

        /// <summary>
        /// Builds each power of x with successive Mult calls and skips zero coefficients; for c =
        /// [2, 0, 1] at x = 3 in GF(929) the result is 2 + 9 = 11.
        /// </summary>
        public int Eval(int xval)
        {
            int result = coefficients[0];
            int xpower = 0;
            for (int i = 1; i < Length(); i++)
            {
                if (i == 1)
                    xpower = xval;
                if (i > 1)
                    xpower = gf.Mult(xpower, xval);
                if (coefficients[i] > 0)
                {
                    int term = gf.Mult(xpower, coefficients[i]);
                    result = gf.Add(result, term);


                }

            }

            return result;
        }

        /// <summary>
        /// Multiplies by x in place: every coefficient moves up one index and the top one is
        /// dropped, because the length does not grow.
        /// </summary>
        public void MultX()
        {
            for (int i = coefficients.GetLength(0) - 2; i >= 0; i--)
                coefficients[i + 1] = coefficients[i];
            coefficients[0] = 0;
        }

        public int Length()
        {
            return coefficients.GetLength(0);
        }

        /// <summary>
        /// Returns the highest index with a nonzero coefficient, or 0 for the zero polynomial,
        /// however many trailing zeros the array holds.
        /// </summary>
        public int GetDegree()
        {
            int deg = 0;

            for (int i = 0; i < Length(); i++)
                if (coefficients[i] != 0)
                    deg = i;
            return deg;
        }

        public int GetCoefficient(int pos)
        {
            if (pos >= coefficients.GetLength(0))
                return 0;

            return coefficients[pos];

        }

        public void SetCoefficient(int pos, int v)
        {
            if (pos >= coefficients.GetLength(0))
                return;

            coefficients[pos] = v;

        }

        public GFPolynomial Copy()
        {
            int[] cop = new int[coefficients.GetLength(0)];

            for (int i = 0; i < coefficients.GetLength(0); i++)
                cop[i] = coefficients[i];


            return new GFPolynomial(cop, gf);
        }

        /// <summary>
        /// Product of this and p keeping only the terms x^0 to x^b, so the result has b + 1
        /// coefficients.
        /// </summary>
        public GFPolynomial MultMod(GFPolynomial p, int b)
        {

            int[] prod = new int[(b + 1)];

            for (int i = 0; i <= b; i++)
            {
                int val = 0;
                for (int j = i; j >= 0; j--)
                {
                    val = gf.Add(val, gf.Mult(GetCoefficient(i - j),
                                       p.GetCoefficient((j))));

                }
                // Reducing the index modulo prime - 1 leaves i unchanged while i stays below prime
                // - 1.
                prod[(i % (gf.prime - 1))] = gf.Add(val, prod[i % (gf.prime - 1)]);

            }
            return new GFPolynomial(prod, gf);

        }

        /// <summary>
        /// Full product. The result has Length() + p.Length() + 1 entries, more than the product
        /// needs, and the extra entries stay zero.
        /// </summary>
        public GFPolynomial Mult(GFPolynomial p)
        {
            int maxlength = Length() + p.Length();

            int[] prod = new int[(maxlength + 1)];

            for (int i = 0; i <= maxlength; i++)
            {
                int val = 0;
                for (int j = i; j >= 0; j--)
                {

                    val = gf.Add(val, gf.Mult(GetCoefficient(i - j),
                                        p.GetCoefficient((j))));

                }
                prod[(i % (gf.prime - 1))] = gf.Add(val, prod[i % (gf.prime - 1)]);

            }

            return new GFPolynomial(prod, gf);

        }


    }
}
