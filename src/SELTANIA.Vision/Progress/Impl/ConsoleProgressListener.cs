/*
 * Prints each progress report to the console, adding the info text in parentheses when it is
 * non-empty.
 */
using System;

namespace SELTANIA.Vision.Progress.Impl 
{
public class ConsoleProgressListener : IProgressListener { 

	public void onProgress (double percentage, String info) {
		string s = "Progress "+percentage+"%";
		if (info.Length > 0) s += " (" + info + " )";
		Console.WriteLine (s);
	}

}
}
