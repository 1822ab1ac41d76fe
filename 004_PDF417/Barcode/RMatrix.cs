/*
 * Dense matrix of doubles for the barcode code, with addition, scaling, transposition and
 * Gauss-Jordan inversion. Each of these operations returns a new RMatrix and leaves the receiver's
 * values unchanged.
 */
using System;
using SELTANIA.Vision.Util;

namespace SELTANIA.Vision.Barcode
{
    /// <summary>
    /// A simple matrix class for the barcode package (not part of the public API).
    /// </summary>
    class RMatrix
    {
        private int rows;
        private int columns;
        private double[,] data;

        /// <summary>
        /// Keeps the passed array itself, not a copy, so writes through either reference are
        /// shared.
        /// </summary>
        public RMatrix(double[,] d, int r, int c)
        {
            this.rows = r;
            this.columns = c;
            this.data = d;
        }
        public RMatrix(int[,] d, int r, int c)
        {
            this.rows = r;
            this.columns = c;
            this.data = new double[rows, columns];
            for (int ro = 0; ro < rows; ro++)
            {
                for (int co = 0; co < columns; co++)
                    this.data[ro, co] = d[ro, co];
            }
        }
        public RMatrix(int prows, int pcolumns)
        {
            this.rows = prows;
            this.columns = pcolumns;
            this.data = new double[rows, columns];
        
            for (int r=0; r<rows; r++)
            {
                for(int c=0; c<columns; c++)
                    this.data[r,c] = 0.0;
            }
        }

        public RMatrix add(RMatrix m2)
        {
            // The result starts zero-filled, so mismatched sizes yield an all-zero matrix of this
            // size rather than an exception.
            RMatrix erg= new RMatrix(rows, columns);
            if (rows == m2.rows && columns == m2.columns)
            {
			    for (int r=0; r<rows; r++)
			    {
				    for (int c=0; c<columns; c++)
					    erg.data[r,c] = ((double) data[r,c]) + ((double )m2.data[r,c]);
			    }
            }
		    return erg;
        }

        public RMatrix invert()
        {
		    double d, e;
		    int i, j, k;
		    int n = rows;
		    // Builds the augmented matrix [A | I] with 1-based indices: columns 1..n hold A and
		    // columns n+1..2n hold the identity. n is taken from rows, so a square matrix is
		    // assumed.
		    double[,] x = new double[n+1,2*n+2];

		    for(i=0; i<rows; i++){
			    for (j=0; j<columns; j++) x[i+1,j+1] = data[i,j];
            }

		    int m = 2*n;
		    for (i=1;i<=n; i++){
			    for (j=1; j <= n; j++) x[i,j+n] = 0.0;
			    x[i,i+n]=1.0;
		    }
    //	Gause Jordan
		    for (i=1; i<=n; i++){
			    // A zero pivot is replaced by swapping in the first lower row that has a non-zero
			    // entry in this column.
			    for (k=i+1; k<=n && x[i,i] == 0.0; k++)
				    if (x[k,i] != 0.0)
					    for (j=1; j<=m; j++) { e = x[i,j]; x[i,j] = x[k,j]; x[k,j] = e; }
			    d=x[i,i];
			    // If no such row exists, elimination stops and the right half is returned as it
			    // stands at that point.
			    if ('\0' == d.CompareTo(0.0)) {
				    break;
                }
			    for (j=1; j<=m; j++) x[i,j] = x[i,j]/d;
			    for (k=1; k<=n; k++)
				    if (k-i != 0)	{
					    e = x[k,i];
					    for (j=1; j<=m; j++) x[k,j] = x[k,j] -e*x[i,j];
				    }
		    }
		    RMatrix erg = new RMatrix(rows, columns);
		    for(i=0; i<rows; i++){
			    for (j=0; j<columns; j++) erg.data[i,j] = x[i+1,j+1+n];
            }
            return erg;
        }

        public RMatrix mult(double v)
        {
            RMatrix erg = new RMatrix(rows, columns);
		    for (int r=0; r< rows; r++)
		    {
			    for (int c=0; c< columns; c++)
					    erg.data[r,c] = v * data[r,c];
            }
            return erg;
        }

        public void setValue(int r, int c, double v)
        {
	        data[r,c] = v;
        }
        public double getValue(int r, int c)
        {
            return data[r,c];
        }
        public RMatrix transpose()
        {
            RMatrix erg = new RMatrix(columns,rows);
            for (int r=0; r<rows; r++)
            {
                for (int c=0; c<columns; c++)
                    erg.data[c,r] = data[r,c];
            }
		    return erg;
        }
        

        

    }
}
