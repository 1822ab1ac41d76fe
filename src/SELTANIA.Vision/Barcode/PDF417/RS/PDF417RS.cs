/*
 * Reed-Solomon decoding of one word of codewords over GF(929) with generator element 3. Decode
 * reverses the word so that index j is the coefficient of x^j, computes syndromes, runs
 * Berlekamp-Massey for the error locator, tests field elements for its roots, and gets error
 * values from a Forney-style quotient before patching rec in place. It returns the number of
 * corrected positions, 0 when all syndromes vanish, and -1 when the locator's degree or root count
 * disagrees or a denominator is zero.
 */
using System;
namespace SELTANIA.Vision.Barcode.PDF417.RS
{
    public class PDF417RS
    {
        GField gf = null;
        int prime = 929;
        int[] alphaTo = new int[930];
        int[] indexOf = new int[930];

        public PDF417RS()
        {
            gf = new GField(prime, 3);
        }
        /// <summary>
        /// rec is modified in place and its last element is taken as the x^0 coefficient; ecLen is
        /// the number of syndromes checked, and results are also reported on the console.
        /// </summary>
        public int Decode(int[] rec, int ecLen)
        {
            int recLen = rec.GetLength(0) + 1;
            int[] err_loc = new int[recLen];
            int[] err_loc2 = new int[recLen];
            int[] syndrome = new int[(ecLen + 1)];
            bool syndr = false;

            for (int i = 1; i <= ecLen; i++)
                syndrome[i] = (0);

            int[] recr = new int[rec.GetLength(0)];

            for (int i = 0; i < rec.GetLength(0); i++)
                recr[i] = (rec[(rec.GetLength(0) - (i + 1))]);
            GFPolynomial recPol = new GFPolynomial(recr, gf);


            // S_i = r(3^i) for i = 1..ecLen; syndrome[0] stays 0 and is later read as a zero term.
            for (int i = 1; i <= ecLen; i++)
            {
                syndrome[i] = recPol.Eval(gf.alphaTo[(i)]);
            }

            for (int i = 1; i <= ecLen; i++)
                if (syndrome[i] != 0)
                    syndr = true;

            // Returning here also covers ecLen = 0, since the loop below would otherwise read
            // syndrome[1].
            if (!syndr)
            {
                System.Console.WriteLine("No errors detected");
                return 0;
            }

            err_loc = new int[(ecLen + 1)];

            for (int i = 1; i <= ecLen; i++)
                err_loc[i]
                    = 0;
            err_loc[0] = 1;

            GFPolynomial lambda = new GFPolynomial(err_loc, gf);

            err_loc2 = new int[(ecLen + 1)];

            for (int i = 1; i <= ecLen; i++)
                err_loc2[i]
                    = 0;

            err_loc2[0]
                = 1;

            GFPolynomial b = new GFPolynomial(err_loc2, gf);


            // lambda is the current locator and b the correction term, both starting as 1; L is
            // the locator length and m counts the syndromes processed.
            int L = 0;
            int m = 0;

            do
            {

                m++;
                int discr = 0;

                // Discrepancy: the sum of lambda_i * S_(m-i) for i = 0..L.
                for (int i = 0; i <= L; i++)
                {
                    if (lambda.GetCoefficient(i) != 0 && syndrome[(m - i)] != 0)
                    {
                        discr = gf.Add(discr,
                                    gf.Mult(lambda.GetCoefficient(i),
                                            syndrome[(m - i)]));
                        
                    }
                }

                if (discr == 0)
                {
                    b.MultX();

                }
                else
                {
                    // copy = lambda - discr * x * b, computed only at positions where x*b is
                    // nonzero.
                    GFPolynomial temp
                        = b.Copy();
                    temp.MultX();

                    GFPolynomial copy
                        = lambda.Copy();
                    for (int i = 0; i <= ecLen; i++)
                        if (temp.GetCoefficient(i) != 0)
                            copy.SetCoefficient(
                                        i,
                                        gf.Substract(
                                                lambda.GetCoefficient(i),
                                                gf.Mult(discr,
                                                        temp.GetCoefficient(i))));
                    


                    // When 2L <= m - 1 the length changes: b becomes the old lambda divided by
                    // discr, and L becomes m - L, e.g. 0 to 1 on the first nonzero discrepancy.
                    if (2 * L <= (m - 1))
                    {
                        for (int i = 0; i <= ecLen; i++)
                        {
                            if (lambda.GetCoefficient(i) == 0)
                                b.SetCoefficient(i, 0);
                            else
                                b.SetCoefficient(i, gf.Div(lambda.GetCoefficient(i),
                                                      discr));

                        }
                        lambda = copy.Copy();
                        L = m - L;
                    }
                    else
                    {
                        lambda = copy.Copy();
                        b.MultX();
                    }
                }

            } while (m != ecLen);


            if (lambda.GetDegree() != L)
            {
                System.Console.WriteLine("Berlekamp-Massey returned too many errors");
                return -1;
            }

            int rootsNumber = 0;
            int[] Xi = new int[prime];
            int[] jlist = new int[prime];

            // With prime 929, indexOf[929] is 928, which Mult treats like the log of 1, so i = 929
            // stands in for 1 and maps to position 0. A root i maps to position 928 - log(i), e.g.
            // log 923 gives position 5, and it is kept only if that position lies inside rec.
            for (int i = 2; i <= prime; i++)
            {
                int reg = lambda.Eval(i);
                if (reg == 0 && prime - 1 - gf.indexOf[i] < rec.GetLength(0)) // a root must point into the word
                {
                    Xi[rootsNumber] = i; //  store the error location number indices
                    jlist[rootsNumber] = (prime - 1 - gf.indexOf[i]); // save the error location i.e. the log 
                    // of the error location
                    rootsNumber++;
                }
            }

            if (lambda.GetDegree() != rootsNumber)
            {
                System.Console.WriteLine("Berlekamp-Massey returned wrong number of roots " + lambda.GetDegree() +
                                    "!=" + rootsNumber);
                return -1;
            }

            // The syndrome product truncated at x^ecLen serves as the error evaluator.
            GFPolynomial syn = new GFPolynomial(syndrome, gf);

            GFPolynomial synLam = syn.MultMod(lambda, ecLen);

            for (int i = rootsNumber - 1; i >= 0; i--)
            {
                int num1 = synLam.Eval(Xi[i]); /* evalutate with the extended error location polynomial */
                /* the denominator evaluation is more complded    */
                int den = 1; 
                for (int j = 0; j < rootsNumber; j++)
                {
                    if (j != i)
                    {
                        // The factor 1 - Xi/Xj is computed as (1 + prime - Xi/Xj) mod prime so
                        // that it stays nonnegative.
                        int reg = (1 + prime - gf.Div(Xi[i], Xi[j])) % prime;
                        den = gf.Mult(den, reg);
                    }
                }

                if (den == 0)
                    return -1;

                int errval = gf.Div(num1, den);

                // A zero numerator leaves the codeword unchanged; otherwise the error value is
                // subtracted at its position in recr and copied back to the mirrored index of rec.
                if (num1 != 0)
                {
                    if (jlist[i] < recr.GetLength(0))
                    {
                        
                        recr[jlist[i]] = gf.Substract(recr[jlist[i]],
                                                      errval);
                        
                        rec[rec.GetLength(0) - (jlist[i]+1)] = recr[jlist[i]];
                    }
                }
            }

            return rootsNumber;

        }


    }
}
