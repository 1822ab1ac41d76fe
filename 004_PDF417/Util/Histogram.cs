/*
 * Works on an image's grey-level counts, where histogram[i] is used as the number of pixels at
 * level i and MAX as the number of levels. getThreshold finds a binarization threshold by
 * iterating between the means of the two classes it splits. stretch makes the darkest and
 * brightest 5% of pixels saturate, and equalize remaps levels through the cumulative count. Both
 * stretch and equalize write back into the image.
 */
using System;
namespace SELTANIA.Vision.Util {
	public partial class Histogram {
		
		private int MAX;
		long[] histogram;
		long[] cumulative;
		RImage image;
		long mean;
		
		/// <summary>
		/// Starts at 128 and sets the threshold to the midpoint of the mean level below it and the
		/// mean level at or above it. This repeats until the threshold stops moving or 41 rounds
		/// have run. Example: half the pixels at 50 and half at 200 give means 50 and 200 and
		/// threshold 125, and a second round yields 125 again, so the loop stops.
		/// </summary>
		public int getThreshold() {
			long k = 0;
			long threshold = 128;
			long total = 0;
			double e1, e2;
			int control = 0;
			long lenght = 0;
			
			try {
				while(threshold != k ){
					control++;
					k = threshold;
					
					
					
					e1 = e2 = 0;
					total = 0;
					for(long i = 0; i < k; i++) {
						e1 += histogram[i]*i;
						total += histogram[i];
					}
					// An empty class takes the current threshold as its mean, so the other class
					// alone pulls the threshold.
					if( total == 0)
						e1 = k;
					else
						e1 /= total;
					
					total = 0;
					for( long i = k; i < MAX; i++) {
						lenght = i;
						e2 += histogram[i]*i;
						total += histogram[i];
					}
					if( total == 0)
						e2 = k;
					else
						e2 /= total;
					threshold = (int)((e1 + e2) / 2);
					
					
					if( control > 40) {
						break;
					}
					
				}
			}catch( System.Exception e) {
				// On any exception the threshold reached so far is returned, and lenght shows the
				// last upper-class level read.
				Console.WriteLine(e.StackTrace);
				Console.WriteLine(e.Message+" i="+lenght);
			}
			return (int)threshold;
		}

		public void stretch() {
			int min = 0; // Min for Color Stretching
			int max = 0; // Max for Color Stretching
			int count;
			
			// This is to stretch by maximum 10%
			double percentStretch = 10; // Max Stretch
			// The percentage is halved per side, so 10% clips 5% of all pixels at each end, which
			// is 500 pixels of a 100x100 image.
			if (percentStretch > 0)
				count = (int) (image.getWidth () * image.getHeight () * percentStretch / 200);
			else
				count = 0;
			
			// ColorStretch
			int pixelSum = -1;
			bool foundS = false;
			long countUntilNow = 0;
			do {
				pixelSum ++;
				countUntilNow += histogram[pixelSum];
				foundS = countUntilNow > count;
			} while (foundS == false && pixelSum < 255);
			min = pixelSum;

			pixelSum = 256;
			foundS = false;
			countUntilNow = 0;
			do {
				pixelSum --;
				countUntilNow += histogram [pixelSum];
				foundS = countUntilNow > count;
			} while (foundS == false && pixelSum > 0);
			
			// Maximum to stretch
			max = pixelSum;
			
			// Don't stretch if both pixels are equal
			if( max <= min){
				return;
			}
			
			// Create pixel array
			int pixel;
			int[] colors = new int[256];

			// Stretch each color
			for (int i = 0; i < 256; i++) {
				pixel = i - min;
				// Levels map linearly so that min goes to 0 and max to 256 before clamping. With
				// min 20 and max 220, level 120 becomes 256*100/200 = 128.
				pixel = (int) ((256 * pixel) / (max - min));
				
				if (pixel < 0)
					pixel = 0;
				
				if (pixel > 255)
					pixel = 255;
				
				colors[i] = pixel;
			}
			
			// Get image dimensions
			int width = image.getWidth();
			int height = image.getHeight();
			
			// Stretch pixels
			int c1 = 0;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					c1 ++;
					
					// Get color
					int c = image.getPixel (j, i);
					
					// The red, green and blue bytes each pass through the same table, so grey
					// pixels stay grey.
					int r = (c & 0xFF0000) >> 16;
					int g = (c & 0x00FF00) >> 8;
					int b = (c & 0x0000FF);
					// Render color
					r = colors[r];
					g = colors[g];
					b  = colors[b];
					c = (r << 16) + (g << 8) + b;
					
					image.setPixel (j, i, c);
				}
			}
			
		}

		public int getMean() {
			return (int)this.mean;
		}
		
		
		public void equalize() {
			int w = image.getWidth ();
			int h = image.getHeight ();
			
			int[] values = new int[MAX];
			
			long pixelSum = 0;
			// lambda scales the running count onto 0..MAX-1. With MAX 256 and 100 pixels, a level
			// whose cumulative count is 50 maps to Math.Round(127.5) = 128.
			double lambda = (double)(MAX-1) / (w*h);
			for (int i = 0; i < MAX; i++) {
				pixelSum += histogram[i];
				values[i] = (int)Math.Round(pixelSum * lambda);
			}
			
			// Multiplying by 0x010101 copies the new grey value into all three colour bytes.
			for (int i = 0; i < w; i++)
				for (int j = 0; j < h; j++)
					image.setPixel (j, i, values[image.getGreyPixel (j, i)] * 0x010101);
			
		}	
		
	}

}
