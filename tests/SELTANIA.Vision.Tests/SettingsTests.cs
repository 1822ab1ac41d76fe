/*
 * Checks the SystemProperties lookups, the -Debug argument and the contrast setting of
 * PDF417Reader. getProperty returns the environment variable when one is set, otherwise the last
 * setProperty value, otherwise the default. Each test clears in finally what it sets, because the
 * settings are shared by the whole process.
 */
using System;
using System.Drawing;
using SELTANIA.Vision.PDF417;
using SELTANIA.Vision.Util;
using Xunit;

namespace SELTANIA.Vision.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void EnvironmentComesBeforePropertiesThenTheDefault()
        {
            SystemProperties.setProperty("settingsTestValue", "property");
            Assert.Equal("property", SystemProperties.getProperty("settingsTestValue", "default"));
            SystemProperties.setProperty("settingsTestValue", "second");
            Assert.Equal("second", SystemProperties.getProperty("settingsTestValue", "default"));
            Environment.SetEnvironmentVariable("settingsTestValue", "environment");
            try { Assert.Equal("environment", SystemProperties.getProperty("settingsTestValue", "default")); }
            finally { Environment.SetEnvironmentVariable("settingsTestValue", null); }
            Assert.Equal("default", SystemProperties.getProperty("settingsTestUnset", "default"));
        }

        [Fact]
        public void AppArgumentsTurnOnDebug()
        {
            SystemProperties.registerAppArgs(new[] { "picture.jpg" });
            Assert.False(SystemProperties.getDebug());
            SystemProperties.registerAppArgs(new[] { "-Debug" });
            // setDebug(false) undoes the flag, which would otherwise stay on for the rest of the
            // run.
            try { Assert.True(SystemProperties.getDebug()); }
            finally { SystemProperties.setDebug(false); }
        }

        [Fact]
        public void ContrastOptionReadsALowContrastPicture()
        {
            // pdf2 in dark grey on mid grey
            Bitmap b = Pictures.Load("pdf2.jpg");
            for (int x = 0; x < b.Width; x++)
                for (int y = 0; y < b.Height; y++) {
                    // Maps green 0..255 onto grey 100..140: white 255 gives 140, and black gives
                    // 100.
                    int v = 100 + b.GetPixel(x, y).G * 40 / 255;
                    b.SetPixel(x, y, Color.FromArgb(v, v, v));
                }
            Environment.SetEnvironmentVariable("contrast", "1");
            PDF417Reader reader;
            // The variable is needed only while the reader is built; applyContrast is set by the
            // constructor and stays set after the variable is cleared.
            try { reader = new PDF417Reader(); }
            finally { Environment.SetEnvironmentVariable("contrast", null); }
            Assert.True(reader.applyContrast);

            RImage image = new RImage(b);
            PDF417Data[] r = reader.Read(image);
            Assert.Equal(Pictures.PDF2.Substring(3), Pictures.Text(r[0]));
        }
    }
}
