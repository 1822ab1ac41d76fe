/*
 * Turns an RImage into a two-valued foreground/background image. It uses either one global
 * threshold taken from the histogram or a local threshold taken from each pixel's 9 by 9
 * neighbourhood.
 */
using System;
using SELTANIA.Vision.Recognition;
using System.Drawing;

namespace SELTANIA.Vision.Util
{
    public class ImageTools
    {
        public static RImage toBackWhite(RImage image)
        {
           return applyThreshold(image);
        }


        public static RImage applyAdaptativeThreshold(RImage image)
        {
            int br = image.getHeight();
            int bc = image.getWidth();
            // The source is drawn over a white fill into a new bitmap of the same size, which then
            // becomes the output image.
            Bitmap img = new Bitmap(bc, br);
            Graphics g = Graphics.FromImage(img);
            g.FillRectangle(Brushes.White, new Rectangle(0, 0, bc, br));
            g.DrawImage(image.getImage(), 0, 0);
            g.Dispose();
            g = null;
            RImage newImage = new RImage(img);

            int MaskSize = 9;
            int px = 0;
            int total = 0;
            int i = 0;
            int a = 0;
            int b = 0;

            for (int j = 0; j < br; j++)
            {
                for (int k = 0; k < bc; k++)
                {
                    px = 0;
                    i = 0;
                    total = 0;
                    for (int l = 0; l < MaskSize; l++)
                    {
                        for (int m = 0; m < MaskSize; m++)
                        {
                            // The window spans offsets -4 to +4 around the pixel, and only
                            // in-bounds pixels are averaged. A corner pixel therefore averages 25
                            // values instead of 81. i is never zero, because the pixel itself
                            // always counts.
                            a = j - MaskSize / 2 + l;
                            b = k - MaskSize / 2 + m;
                            if (a >= 0 && b >= 0 && a < br && b < bc)
                            {
                                total += image.getGreyPixel(a,b);
                                i++;
                            }
                        }
                    }
                    // Integer division truncates the local mean. With a mean of 100, px is 93, so
                    // grey 93 becomes foreground and grey 94 becomes background.
                    px = total / i - 7;
                        // hace falta que el objeto este reforzado con su propia mascara de 3*3 restando 7
                    if (image.getGreyPixel(j,k) > px)
                        newImage.setPixel(j,k,RImage.BACKGROUND);
                    else
                        newImage.setPixel(j, k, RImage.FOREGROUND);
                }
            }
            return newImage;
        }

        public static RImage applyThreshold(RImage image)
        {
            int br = image.getHeight();
            int bc = image.getWidth();
            Histogram h = new Histogram(image);
            int th = h.getThreshold();
            RImage newImage = image.getCopy();

            for (int j = 0; j < br; j++)
                {
                    for (int k = 0; k < bc; k++)
                    {
                        int g = image.getGreyPixel(j, k);
                        // Levels equal to the threshold count as foreground: with th 125, grey 125
                        // gives FOREGROUND.
                        if (g > th)
                            newImage.setPixel(j, k, RImage.BACKGROUND);
                        else
                            newImage.setPixel(j, k, RImage.FOREGROUND);
                    }
                }

            return newImage;
        }

    }
}
