/*
 * Runs a ProgressMonitor over three sub-processes with a ConsoleProgressListener, each reporting 5
 * of 10, and checks the captured console lines.
 */
using System;
using System.Linq;
using SELTANIA.Vision.Progress.core;
using SELTANIA.Vision.Progress.Impl;
using Xunit;

namespace SELTANIA.Vision.Tests
{
    public class ProgressTests
    {
        [Fact]
        public void MonitorReportsStartEachSubProcessShareAndTheEnd()
        {
            string output = Pictures.Capture(() => {
                ProgressMonitor monitor = new ProgressMonitor(new ConsoleProgressListener(), 3);
                for (int i = 0; i < 3; i++) {
                    monitor.startSubProcess(10);
                    monitor.reportProgress(5);
                    monitor.endSubProcess();
                }
            });
            // Empty lines are dropped before counting, so only printed progress lines make up the
            // six.
            string[] lines = output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(6, lines.Length);
            Assert.Equal("Progress 0%", lines[0]);
            Assert.StartsWith("Progress 33.33", lines[1]);
            Assert.Equal(lines[1], lines[2]);
            Assert.StartsWith("Progress 66.66", lines[3]);
            Assert.Equal("Progress 100%", lines.Last());
        }
    }
}
