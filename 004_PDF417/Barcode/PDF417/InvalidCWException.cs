/*
 * Exception whose only member forwards a message string to Exception.
 */
using System;


namespace SELTANIA.Vision.Barcode.PDF417
{
	public class InvalidCWException:Exception
	{

		public InvalidCWException(string m):base(m)
		{
		}
		
	}
}
