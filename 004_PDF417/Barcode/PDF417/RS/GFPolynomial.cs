/*
 * Polynomial over a GField, with the coefficient of x^i stored at index i in a fixed-length copy
 * of the input array; evaluation, shifting by x and products all go through the field's Add and
 * Mult.
 */
namespace SELTANIA.Vision.Barcode.PDF417.RS
{
	public class GFPolynomial {
		int[] coefficients;
		GField gf;

		public GFPolynomial(int[] c, GField field) {
			gf = field;
			coefficients = new int[c.GetLength(0)];
			for (int i = 0; i < c.GetLength(0); i++)
				coefficients[i] = c[i];
		}

		/// <summary>
		/// Needs at least one coefficient, and zero terms are skipped. Example over 929 with
		/// [2,0,1] and x=3: the x term is skipped, x^2 = 9 adds 9, and the result is 11.
		/// </summary>
		public int Eval(int xval) {
			int r = coefficients[0];
			int xpow = 0;
			for (int i = 1; i < Length(); i++) 
			{
			  if (i == 1) xpow = xval;
			  if (i > 1) xpow = gf.Mult(xpow, xval);
			  if (coefficients[i] > 0) 
			  {
			    int product = gf.Mult(xpow, coefficients[i]);
			    r = gf.Add(r, product);
			  }
			}
			return r;
		}

		/// <summary>
		/// Multiplies by x in place without growing, so [a,b,c] becomes [0,a,b] and the top
		/// coefficient is lost.
		/// </summary>
		public void MultX() {
			for (int i = coefficients.GetLength(0) - 2; i >= 0; i--) {
				coefficients[i + 1] = coefficients[i];
			}
			coefficients[0] = 0;
		}

		public int Length() {
			return coefficients.GetLength(0);
		}

		/// <summary>
		/// Highest index holding a nonzero coefficient; an all-zero polynomial also gives 0.
		/// </summary>
		public int GetDegree() {
			int r = 0;
			for (int j = 0; j < Length(); j++) {
				if (coefficients[j] != 0)
					r = j;
			}
			return r;
		}
		/// <summary>
		/// Reads past the end give 0, so products can index either factor freely; SetCoefficient
		/// likewise ignores writes past the end.
		/// </summary>
		public int GetCoefficient(int pos) {
			if (pos >= coefficients.GetLength(0)) return 0;
			return coefficients[pos];
		}

		public void SetCoefficient(int pos, int v) {
			if (pos >= coefficients.GetLength(0)) return;
			coefficients[pos] = v;
		}

		public GFPolynomial Copy() {
			int[] c = new int[coefficients.GetLength(0)];
			for (int i = 0; i < coefficients.GetLength(0); i++) 
			  c[i] = coefficients[i];
			 
			return new GFPolynomial(c, gf);
		}

		/// <summary>
		/// Product with p that keeps only the terms x^0..x^b, which truncates it modulo x^(b+1).
		/// </summary>
		public GFPolynomial MultMod(GFPolynomial p, int b) {
		  int[] c = new int[b + 1];
		  for (int k = 0; k <= b; k++) {
			int a = 0;
			for (int j = k; j >= 0; j--) {
			  a = gf.Add(a, gf.Mult(GetCoefficient(k - j), p.GetCoefficient(j)));
			}
			  c[k % (gf.prime-1)] = gf.Add(a, c[k % (gf.prime-1)]);
		  }		  
		  return new GFPolynomial(c, gf);
		}
		
		public GFPolynomial Mult(GFPolynomial p) {
			int r = Length() + p.Length();
			int[] c = new int[r + 1];
			for (int k = 0; k <= r; k++) {
				int a = 0;
				for (int j = k; j >= 0; j--) {
					a = gf.Add(a, gf.Mult(GetCoefficient(k - j), p.GetCoefficient(j)));
				}
				// Exponents that reach prime-1 fold back onto lower slots through the modulo.
				c[k % (gf.prime - 1)] = gf.Add(a, c[k % (gf.prime - 1)]);
			}
			return new GFPolynomial(c, gf);
		}
	}
}
