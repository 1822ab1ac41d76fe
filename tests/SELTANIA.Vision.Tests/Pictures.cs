using System;
using System.Drawing;
using System.IO;
using SELTANIA.Vision;
using SELTANIA.Vision.PDF417;
using Xunit;

// The reader, the settings and the console are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SELTANIA.Vision.Tests
{
    /// <summary>The committed test pictures, loaded the way the sample program loads them.</summary>
    static class Pictures
    {
        public const string PDF2 = "PDF417 test 2: order 1234567890123456789012345 shipped";

        public static string Root()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "images"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public static Bitmap Load(string name)
        {
            // Loaded through the sample program so the tests see the same pixels it does.
            return (Bitmap)new PDF417Sample().loadImage(Path.Combine(Root(), "images", name));
        }

        public static PDF417Data[] Read(string name)
        {
            return new PDF417Reader().Read(new RImage(Load(name)));
        }

        /// <summary>The text of a result from index 3 on: the evaluation version may replace the first three values.</summary>
        public static string Text(PDF417Data d)
        {
            string s = "";
            foreach (int c in d.GetValue()) s += (char)c;
            // A result with fewer than three values throws here.
            return s.Substring(3);
        }

        public static string Capture(Action a)
        {
            TextWriter old = Console.Out;
            StringWriter w = new StringWriter();
            Console.SetOut(w);
            try { a(); }
            finally { Console.SetOut(old); }
            return w.ToString();
        }
    }
}
