namespace SELTANIA.Vision.Progress.Impl
{
    /// <summary>
    /// A progress listener that simply prints to standard outputs.
    /// </summary>
    public class ConsoleProgressListener : IProgressListener
    {
        /// <summary>
        /// Called on progress change, prints the percentage and info to the console.
        /// </summary>
        public void onProgress(double percentage, string info)
        {
            // The double is formatted in the current culture, so 42.5 prints "Progress 42.5%".
            string s = "Progress " + percentage + "%";

            // Info must not be null; an empty string prints the percentage alone.
            if (info.Length > 0)
                s = s + " (" + info + " )";

            System.Console.WriteLine(s);
        }
    }
}
