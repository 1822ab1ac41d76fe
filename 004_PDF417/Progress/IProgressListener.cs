/*
 * Declares a callback that receives a progress percentage and an informational text.
 */
using System;

namespace SELTANIA.Vision.Progress
{
	public interface IProgressListener
	{
		void onProgress(double percentage, String info);
	}
}
