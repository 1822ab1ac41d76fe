/*
 * Holds a dense matrix of doubles and offers element-wise addition, scaling, matrix product,
 * transpose and Gauss-Jordan inversion. Each arithmetic method builds and returns a new RMatrix
 * and leaves this one unchanged; only setValue writes in place. Sizes are passed in rather than
 * read from the arrays, so r and c must fit the array bounds.
 */
namespace SELTANIA.Vision.Barcode
{
    class RMatrix
    {
        int rows;
        int columns;
        double[,] data;

        /// <summary>
        /// Keeps the given array reference, so writes through setValue also show in the caller's
        /// array.
        /// </summary>
        public RMatrix(double[,] d, int r, int c)
        {
            rows = r;
            columns = c;
            data = d;
        }

        public RMatrix(int[,] d, int r, int c)
        {
            rows = r;
            columns = c;
            data = new double[rows, columns];

            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < columns; col++)
                {
                    data[row, col] = d[row, col];
                }
            }
        }

        public RMatrix(int prows, int pcolumns)
        {
            rows = prows;
            columns = pcolumns;
            data = new double[rows, columns];
            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < columns; col++)
                {
                    data[row, col] = 0;
                }
            }
        }

        public RMatrix add(RMatrix m2)
        {
            // Starts as a zero matrix of this size; if m2's dimensions differ, that zero matrix is
            // returned.
            RMatrix summ = new RMatrix(rows, columns);
            if ((rows == m2.rows) && (columns == m2.columns))
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < columns; j++)
                        summ.data[i, j] = data[i, j] + m2.data[i, j];
                }
            }
            return summ;
        }

        public RMatrix invert()
        {
            double temp;
            double element = 0.0;
            int i;

            // The working array is 1-based, hence the extra row and column. Only rows is read for
            // n, so the matrix is taken to be square.
            int n = rows;


            // 1. matrix for gauss
            double[,] m = new double[n + 1, 2 * n + 2];
            for (i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                    m[i + 1, j + 1] = data[i, j];
            }

            // p2 is the width of the augmented [A | I] block: the left n columns hold A and the
            // right n hold the identity.
            int p2 = 2 * n;

            // b matrix section - fill with identity matrix
            for (i = 1; i <= n; i++)
            {
                for (int j = 1; j <= n; j++)
                {
                    m[i, j + n] = 0.0;
                }
                m[i, i + n] = 1;
            }

            // gauss
            for (i = 1; i <= n; i++)
            {
                // a zero on the diagonal: swap in a row below that has a non-zero in this column
                for (int k = i + 1; k <= n && m[i, i] == 0.0; k++)
                    if (m[k, i] != 0.0)
                        for (int j = 1; j <= p2; j++) { temp = m[i, j]; m[i, j] = m[k, j]; m[k, j] = temp; }

                // Each pass turns column i into a unit column by dividing row i by its pivot and
                // subtracting multiples of row i from every other row. For A = [[2,0],[0,4]], row
                // 1 becomes [1,0 | 0.5,0] and row 2 becomes [0,1 | 0,0.25].
                element = m[i, i]; //get the diagonal element

                // When no lower row had a non-zero entry here, elimination stops and the right
                // half is copied out as it stands.
                if (element == 0.0)
                {
                    // means the diagonal element is zero and cannot be one to form the
                    // identity matrix, so we must end here to avoid a division by zero.
                    break;
                }

                // divide current row with diagonal element while diagonal elemenet is 1(identity)
                for (int j = 1; j <= p2; j++)
                {
                    m[i, j] /= element;
                }

                // go through each row, i has gone
                for (int j = 1; j <= n; j++)
                {
                    if (j - i != 0)
                    {
                        // temp must be read before the inner loop, because that loop overwrites
                        // m[j, i] when k reaches i.
                        temp = m[j, i];
                        // add/minus current_row with i_row
                        // to make first row 1 and the second row 0
                        for (int k = 1; k <= p2; k++)
                        {
                            m[j, k] -= temp * m[i, k];
                        }
                    }
                }

            }

            RMatrix inv = new RMatrix(rows, columns);

            // The inverse is the right half of the augmented array, columns n+1 to 2n.
            for (i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                    inv.data[i, j] = m[i + 1, j + 1 + n];
            }

            return inv;
        }

        public RMatrix mult(double v)
        {
            RMatrix mult = new RMatrix(rows, columns);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    mult.data[i, j] = v * data[i, j];
                }
            }
            return mult;
        }

        public void setValue(int r, int c, double v)
        {
            data[r, c] = v;
        }

        public double getValue(int r, int c)
        {
            return data[r, c];
        }

        public RMatrix mult(RMatrix m2)
        {
            RMatrix m1 = this;

            // The result is rows by m2.columns, and the sums rely on the new matrix starting at
            // zero. The inner dimension comes from this.columns, so m2 needs at least that many
            // rows.
            RMatrix mult = new RMatrix(m1.rows, m2.columns);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < m2.columns; j++)
                {
                    for (int k = 0; k < columns; k++)
                    {
                        mult.data[i, j] += data[i, k] * m2.data[k, j];
                    }
                }
            }
            return mult;
        }

        public RMatrix transpose()
        {
            // Swaps the dimensions, so a 2x3 matrix gives a 3x2 one with element (i,j) moved to
            // (j,i).
            RMatrix trans = new RMatrix(columns, rows);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    trans.data[j, i] = data[i, j];
                }
            }
            return trans;
        }



    }
}
