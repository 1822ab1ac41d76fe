/*
 * Corrects a codeword array in place with Reed-Solomon decoding modulo 929. Decode reverses the
 * array into a polynomial and computes its syndromes. It finds an error locator with
 * Berlekamp-Massey, searches that locator for roots, and subtracts the corrections it computes
 * from an evaluator polynomial.
 */
using System;


namespace SELTANIA.Vision.Barcode.PDF417.RS
{
	public class PDF417RS
	{
		GField gf;
		int prime = 929;
		int[] alphaTo = new int[930];
		int[] indexOf = new int[930];

		public PDF417RS() {
		  gf = new GField(prime,3);
		}

	    
		/// <summary>
		/// Returns 0 when every syndrome is zero, -1 when the locator is inconsistent, and
		/// otherwise the number of roots found; corrected values are written back into rec.
		/// </summary>
		public int Decode(int[] rec, int ecLen) {
          int maxDeg = (rec.GetLength(0)+1);
		  int[] L = new int[maxDeg];
          int[] LPrime = new int[maxDeg];
          int[] S = new int[ecLen+1];
		  bool errors = false;

		  for (int i=1; i <= ecLen; i++) S[i]=0;
		  
		  // The array is reversed so that coefficient 0 holds the last codeword.
		  int[] ir = new int[rec.GetLength(0)];
		  for (int i = 0; i < rec.GetLength(0); i++) {
		    ir[i] = rec[rec.GetLength(0) - (i + 1)];
		  }

		  GFPolynomial recpoly = new GFPolynomial(ir, gf);
		  // S[i] is the received polynomial evaluated at 3^i for i = 1..ecLen; S[0] stays 0.
		  for (int i=1;i <= ecLen; i++) S[i]=recpoly.Eval(gf.alphaTo[i]);

		  for (int i = 1; i <= ecLen; i++) if (S[i] != 0) errors = true;
		  if (!errors) {
		    Console.WriteLine("No errors detected");
			return 0; 
		  }

		   L = new int[ecLen+1];
           for (int i=1;i <= ecLen; i++) L[i]=0;
		   L[0]=1;
	  	   GFPolynomial C = new GFPolynomial(L, gf);

           LPrime = new int[ecLen+1];
           for (int i=1;i <= ecLen; i++) LPrime[i]=0;
           LPrime[0]=1;
		   GFPolynomial B = new GFPolynomial(LPrime, gf);

		  int lpos = 0;
		  int l = 0;

		  // Each step computes the discrepancy del of C against syndrome lpos, then updates C
		  // using B, the shifted earlier locator.
		  do {
            lpos = lpos + 1;
		    int del=0;
            for (int i=0;i <= l; i++)
              if (C.GetCoefficient(i) != 0 && S[lpos-i] != 0) 
			    del=gf.Add(del,gf.Mult(C.GetCoefficient(i),S[lpos-i]));

            if (del == 0)
			  B.MultX();
            else 
			{
		       GFPolynomial T = B.Copy();
			   T.MultX();
		     
		       GFPolynomial sub = C.Copy();
		       for (int i=0; i <= ecLen; i++) {
				 if (T.GetCoefficient(i) != 0)
  			       sub.SetCoefficient(i, gf.Substract(C.GetCoefficient(i),
				                                      gf.Mult(del,T.GetCoefficient(i))));
			   }
			   // The locator length l grows only when twice the old length is at most lpos - 1; B
			   // then becomes the old C divided by del.
			   if (2*l <= lpos - 1) {
                 for (int i = 0; i <= ecLen; i++) {
                   if (C.GetCoefficient(i) == 0) 
					 B.SetCoefficient(i, 0);
				   else
					 B.SetCoefficient(i, gf.Div(C.GetCoefficient(i), del));
				 }
				 C = sub.Copy();
		         l = lpos - l;
			   } else {
			     C = sub.Copy();
				 B.MultX();
			   }   
			}
			if (lpos == ecLen) break;
		  } while(true);
		  if (C.GetDegree() != l) {
		    Console.WriteLine("Berlekamp-Massey returned too many errors");
		    return -1;
		  }

		  int roots=0;
		  int[] loc = new int[prime];
          int[] wpos = new int[prime];
		  // A root at 3^k marks position prime-1-k in ir, so 3^927 gives position 1, the
		  // second-last codeword of rec.
		  for (int i = 2; i <= prime; i++) {
		    int r=C.Eval(i);
		    if (r == 0 && prime-1-gf.indexOf[i] < rec.GetLength(0)) {
			  loc[roots] = i;
			  wpos[roots] = prime-1-gf.indexOf[i];
			  roots++;
            }

		  }
		  if (C.GetDegree() != roots) {
		    Console.WriteLine("Berlekamp-Massey returned wrong number of roots " + C.GetDegree() + "!=" + roots);
		    return -1;
		  }

		  // The evaluator is S times C truncated to degree ecLen.
		  GFPolynomial magf = new GFPolynomial(S, gf);
		  GFPolynomial mag = magf.MultMod(C, ecLen);
		  
		  for (int j = roots - 1; j >= 0; j--) {
            int m = mag.Eval(loc[j]);
            int bot = 1;
            for (int k = 0; k < roots; k++){
			  if (k != j) {
                // x1 is 1 minus loc[j]/loc[k], taken modulo prime.
                int x1 = 1 + prime - gf.Div(loc[j], loc[k]);
		        x1 = x1 % prime;
                bot = gf.Mult(bot, x1);
			  }
			}
            if (bot == 0) return -1;

            int c = gf.Div(m, bot);

	        if (m != 0 && wpos[j] < ir.GetLength(0)) {
               ir[wpos[j]] = gf.Substract(ir[wpos[j]], c);
			   rec[rec.GetLength(0) - (wpos[j]+1)] = ir[wpos[j]];	
		    }
		  }
		  return roots;
		}

	}
}
