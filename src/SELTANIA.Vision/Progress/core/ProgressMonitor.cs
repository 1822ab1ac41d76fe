using System;
using SELTANIA.Vision.Progress;

namespace SELTANIA.Vision.Progress.core
{
    /// <summary>
    /// Normalized Process monitor with subprocesses
    /// </summary>
    public class ProgressMonitor
    {       
        DateTime lastReport;
        double percentStep = 0;
        double currentPercent = 0f;

        int currentStep = 0;
        int numberofStepsSubprocess = 0;

        private int numberOfSteps = 0;
        IProgressListener listener;

        /// <summary>
        /// Set the listerner for the progress - progress listener can be left empty
        /// </summary>
        /// <param name="steps">define the steps in the procees</param>
        public ProgressMonitor(IProgressListener l, double steps)
        {
            listener = l;
            // Each subprocess owns an equal share of 100; with steps = 4 every subprocess is worth
            // 25.
            percentStep = 100 / steps;

            numberOfSteps = (int)steps;

            currentStep = 0;
            currentPercent = 0.0;
        }

        /// <summary>
        /// start a subprocess within the current process
        /// </summary>
        /// <param name="steps">define steps in the subprocess</param>
        public void startSubProcess(int steps)
        {
            currentStep++;
            numberofStepsSubprocess = steps;

            if (listener != null)
                listener.onProgress(currentPercent, "");

            lastReport = DateTime.Now;
        }

        /// <summary>
        /// Currently the max value is 100 
        /// But the process should not hang at 100 if it calls endSubProcess before calling startSubProcess the next time 
        /// </summary>
        /// <param name="step">step in within subprocess</param>
        public void reportProgress(double step)
        {
            // Maps a step inside the current subprocess onto the overall scale: with percentStep
            // 25, currentPercent 50 and step 3 of 6 this gives 50, then 12.5, then 62.5.
            double percentSub = step / numberofStepsSubprocess * 100f;
            percentSub = percentSub * percentStep / 100;

            percentSub = percentSub + currentPercent;
            //Only report when passed 2 seconds

            if (listener != null && DateTime.Now.Subtract(lastReport).TotalSeconds > 2)
            {
                listener.onProgress(percentSub, "");
                // startSubProcess and endSubProcess always report and reset this timer too, so an
                // intermediate report comes only after two quiet seconds.
                lastReport = DateTime.Now;
            }
        }

        /// <summary>
        /// needs to be called when subprocess ended
        /// Consumes the steps that does not directly fire the the end of the process
        /// </summary>
        public void endSubProcess()
        {
            // currentStep is advanced in startSubProcess, so at the end of the last subprocess the
            // total is forced to 100; summing 3 × 33.33 alone would stop at 99.99.
            currentPercent += percentStep;

            // Necessary so we surly reach 100 at end prevent from hanging at 99
            if (currentStep == numberOfSteps) currentPercent = 100;

            if (listener != null)
                listener.onProgress(currentPercent, "");

            lastReport = DateTime.Now;
        }
    }
}
