/*
 * Maps progress through a fixed number of sub-processes onto one 0-100 percentage for an optional
 * listener, giving each sub-process an equal slice. Calls go startSubProcess, then any number of
 * reportProgress, then endSubProcess. reportProgress relies on the substep count and timestamp
 * that startSubProcess sets.
 */
using System;

namespace SELTANIA.Vision.Progress.core
{
    public class ProgressMonitor
    {
        private IProgressListener listener;
        private int numberOfSteps = 0;
        private double percentStep = 0;
        private double currentPercent = 0;
        private int currentStep = 0;
        private int numberofStepsSubprocess = 0;
        private DateTime lastReport;

        public ProgressMonitor(IProgressListener l, double steps)
        {
            listener = l;
            percentStep = 100 / steps;
            numberOfSteps = (int)steps;
            currentStep = 0;
            currentPercent = 0;
        }
        public void startSubProcess(int steps)
        {
            currentStep++;
            numberofStepsSubprocess = steps;

            if (listener != null)
                listener.onProgress(currentPercent, "");
            lastReport = DateTime.Now;
        }
        /// <summary>
        /// Example: with 4 steps each slice is 25. In the second slice (base 25) with 10 substeps,
        /// step 5 gives 50% of 25 plus 25, which is 37.5. These reports are throttled to one per
        /// two seconds.
        /// </summary>
        public void reportProgress(double step)
        {

            double percentSub = step / numberofStepsSubprocess * 100;
            percentSub = percentSub * percentStep / 100;
            percentSub = percentSub + currentPercent;
            if (listener != null)
                if (DateTime.Now.Subtract(lastReport).TotalSeconds > 2)
                {
                    listener.onProgress(percentSub, "");
                    lastReport = DateTime.Now;
                }

        }
        public void endSubProcess()
        {
            currentPercent += percentStep;
            // On the last step the total is forced to exactly 100, which absorbs rounding in 100 /
            // steps.
            if (currentStep == numberOfSteps)
                currentPercent = 100;
            if (listener != null)
                listener.onProgress(currentPercent, "");
            lastReport = DateTime.Now;

        }
    }
}
