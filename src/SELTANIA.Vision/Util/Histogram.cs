/*
 * Builds a 256-bin grey-level histogram of an RImage and uses it to pick a global threshold, to
 * stretch contrast or to equalize the image. stretch and equalize write into the image the
 * histogram was built from. Neither recomputes the histogram, so later calls still see the levels
 * from construction time.
 */
using System;
using  SELTANIA.Vision.Recognition ;

namespace SELTANIA.Vision.Util
{
    public class Histogram {
        //---------------------------------------------------------
        //  constants
        //---------------------------------------------------------
        RImage image = null;
        private int MAX = 256;

        long[] histogram = null;
        long[] cumulative = null;
        long mean = 0;

        public Histogram(RImage im)
        {
            this.histogram = new long[MAX];
            this.cumulative = new long[MAX];
            this.image = im;

            int ncols = image.getWidth();
            int nrows = image.getHeight();
            long total = 0;
            long acc=0;
            // Always false here, so every pixel goes through the RGB-averaging branch.
            bool bStretch = false;

            for (int col=0; col<ncols; col++)         // For each column
            {
                for (int row=0; row<nrows; row++)              // For each row
                {
                    ++acc;

                    if (bStretch)
                    {
                        int pixels = image.getPixel(row, col);
                        this.histogram[pixels]++;
                        total += pixels;
                    }
                    else
                    {
                        int col1 = image.getPixel(row, col);
                        int red = (col1 & 0x00ff0000) >> 16;
                        int green = (col1 & 0x0000ff00) >> 8;
                        int blue = col1 & 0x000000ff;
                        // Adding 0.5 makes the truncation round. For 0x00FF8000, red is 255, green
                        // 128 and blue 0, so 383*0.3333+0.5 is about 128.15 and lands in bin 128.
                        // White gives about 255.47 and still lands in bin 255.
                        double pixelValue = (red*0.3333) + (green * 0.3333) + (blue * 0.3333) + 0.5;
                        histogram[(int) pixelValue]++;
                        total += (int)pixelValue;
                    }
                }
            }
            // acc is the pixel count, so mean is the rounded average grey level.
            this.mean = (int)Math.Round((double)total/acc);

            cumulative[0] = histogram[0];
            for (int i=1; i<histogram.GetLength(0); i++) {
                cumulative[i] = histogram[i] + cumulative[i-1];
            }
        }

        /// <summary>
        /// Iterative intermeans threshold. Starting from 128, the mean grey level below th and the
        /// mean at or above th are averaged into a new th, until th stops changing or 41 rounds
        /// have run. With equal counts at bins 50 and 200, the first round gives 125 and the second
        /// confirms it.
        /// </summary>
        public int getThreshold()
        {
            long oldThresh = 0;
            long th = 128;
            long chi=0;

            double u, uu;
            int ii = 0;

            long i = 0;
            try
            {
                while (th != oldThresh)
                {
                    ii++;
                    oldThresh = th;
                    u = uu = 0;
                    chi = 0;
                    for (i = 0; i < oldThresh; i++)
                    {
                        u += this.histogram[i] * i;
                        chi += this.histogram[i];
                    }
                    // An empty side takes the old threshold as its mean, which avoids dividing by
                    // zero.
                    if (chi == 0) u = oldThresh;
                    else u = u/chi;
                    chi = 0;
                    for (i = oldThresh; i < MAX; i++)
                    {
                        uu += this.histogram[i] * i;
                        chi += this.histogram[i];
                    }
                    if (chi == 0) uu = oldThresh;
                    else uu = uu/chi;
                    th = (int)((u + uu)*0.5);
                    if (ii > 40)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + " i=" + i);
            }

            return (int)th;
        }

        public void stretch()
        {
            int min = 0;
            int max = 0;
            int count = 0;
            int percentStretch = 10;
            // count is 5% of the pixels, because percentStretch is divided by 200 and so split
            // between the dark and bright tails.
            if (percentStretch > 0) count = (int)((image.getWidth() * image.getHeight()) * percentStretch / 200.0);
            else count = 0;

            bool exit = false;
            int i = -1;
            long accumulative = 0;
            do
            {
                i++;
                accumulative += this.histogram[i];
                if (i >= 255)
                {
                    exit = true;
                }
            }
            while ((accumulative <= count )&&(!exit));
            // min is the first bin at which the running total from the dark end exceeds count, or
            // 255 if it never does. max below is found the same way from the bright end, stopping
            // at 0 at the latest.
            min = i;

            i = MAX;
            exit = false;
            accumulative = 0;
            do
            {
                i--;
                accumulative += this.histogram[i];
                if (i <= 0)
                {
                    exit = true;
                }
            }
            while ((accumulative <= count )&&(!exit));
            max = i;

            if (max <= min) return;
            int lut;
            int[] realLut = new int[MAX];
            for (int x = 0; x < MAX; x++)
            {
                {
                    lut = x - min;
                    // Maps [min, max] linearly onto 0..256 and then clamps. With min 20 and max
                    // 220, level 120 maps to 128, and level 220 maps to 256, clamped to 255.
                    lut = (int)((256.0 * lut / (max - min)));
                    if (lut < 0) lut = 0;
                    if (lut > 255) lut = 255;
                    realLut[x] = lut;
                }
            }
            int w = image.getWidth();
            int height = image.getHeight();
            int size = 0;
            for (int x = 0; x < w; x++) {
                for (int y = 0; y < height; y++) {
                    size++;
                    int val = image.getPixel(y, x);
                    int r = (val&0x00ff0000) >> 16;
                    int g = (val&0x0000ff00) >> 8;
                    int b = (val&0x000000ff);
                    r = realLut[r];
                    g = realLut[g];
                    b = realLut[b];
                    val = (r<<16) + (g<<8) + b;
                    image.setPixel(y, x, val);
                }
            }
        }
        
        public int getMean()
        {
                return (int)mean;
        }


        public void equalize()
        {
            int w = this.image.getWidth();
            int h = this.image.getHeight();
            
            // lut
            int[] lut = new int[MAX];
            long sum = 0;
            double coeff = ((double)(MAX - 1)) / (w*h);

            for (int i=0;i<MAX;i++)
            {
                sum += histogram[i];
                // Each level maps to its cumulative share of all pixels, scaled to 255. In a
                // 100-pixel image where 40 pixels are at or below level i, lut[i] is
                // round(40*2.55) = 102.
                lut[i] = (int)Math.Round(sum * coeff);
            }

            for (int x = 0;x<w;x++)
            {
                for (int i=0;i<h;i++)
                {
                    int grey = lut[image.getGreyPixel(i, x)];
                    // The equalized grey is written as equal red, green and blue bytes.
                    image.setPixel(i, x, (grey<<16) + (grey<<8) + grey);
                }
            }

        }

    }




}
