using System;

namespace SELTANIA.Vision.Progress 
{
/**
 * This interface must be implemented if you want ask to be notified by the progress
 * of the recognition.
 */

public interface IProgressListener {
	/**
	 * This is the method called when the progress is being evaluated.
	 * @param percentage The percentage of recognition already evaluated.
	 * @param info Optional info about the current state of the recognition.
	 */
	void onProgress (double percentage, string info);

}
}
