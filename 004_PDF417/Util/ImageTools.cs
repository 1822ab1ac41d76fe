/*
 * Turns an RImage into a two-valued image of BACKGROUND and FOREGROUND pixels, written into a
 * second image. It uses either one global threshold from Histogram.getThreshold or a local
 * threshold from each pixel's 9x9 neighbourhood.
 */
using System;
using System.Drawing;
namespace SELTANIA.Vision.Util {
	public class ImageTools {
		
		public static RImage toBackWhite(RImage image) {
			return applyThreshold(image);
		}
		
		public static RImage applyAdaptativeThreshold (RImage image) {
			int h = image.getHeight ();
			int w = image.getWidth ();
			// A copy of the image to return
			Bitmap outputImage = new Bitmap(w,h);
			Graphics g2 = Graphics.FromImage(outputImage);
			g2.FillRectangle(Brushes.White,new Rectangle(0,0,w,h));
			g2.DrawImage(image.getImage(),0,0);
			g2.Dispose();
			g2 = null;
			RImage rimage = new RImage (outputImage);	
			
			// A pixel becomes FOREGROUND only when its grey value is at most the integer mean of
			// its window minus 7. With mean 100, grey 93 becomes FOREGROUND and 94 becomes
			// BACKGROUND, so flat areas turn to BACKGROUND.
			int kernel = 9;
			int refValue = 0;
			int sum = 0;
			int count = 0;
			int tempi = 0;
			int tempj = 0;
			for( int j = 0; j < h; j++) {
				for( int i = 0; i < w; i++) {
		
					// Build local kernel
					refValue = 0;
					count = 0;
					sum = 0;
					for( int k = 0; k < kernel; k++) {
						for( int l = 0; l < kernel; l++) {
							tempj = j - kernel/2 + k;
							tempi = i - kernel/2 + l;
							// The window is clipped at the borders, so at corner (0,0) only 5x5 =
							// 25 pixels count. count is never 0 because the centre pixel is always
							// inside.
							if( tempj >= 0 && tempi >= 0 && 
							    tempj < h && tempi < w) {
								sum += image.getGreyPixel (tempj, tempi);
								count ++;
							}
						}
					}
					// Calculate Threshold
					refValue = (sum/count) - 7;
					
					// Apply threshold
					if( image.getGreyPixel(j,i) > refValue)
						rimage.setPixel(j, i, RImage.BACKGROUND);
					else
						rimage.setPixel(j, i, RImage.FOREGROUND);
				}
			}
			return rimage;
		}

		public static RImage applyThreshold(RImage image) {
			int h = image.getHeight();
			int w = image.getWidth();
			Histogram hist = new Histogram(image);
			int threshold = hist.getThreshold();
			RImage rimage = image.getCopy();

			for(int j = 0; j < h; j++) {
				for(int i = 0; i < w; i++) {
					int colorv = image.getGreyPixel(j,i);
					// Levels strictly above the threshold become BACKGROUND, and the threshold
					// level itself becomes FOREGROUND.
					if( colorv > threshold)
						rimage.setPixel(j, i, RImage.BACKGROUND);
					else
						rimage.setPixel(j, i, RImage.FOREGROUND);
				}
			}
			return rimage;
		}

	} // ends 
} // ends namespace
