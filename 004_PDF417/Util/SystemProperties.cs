/*
 * Holds process-wide settings in static state: a debug flag and a string table that command-line
 * arguments can fill. getProperty prefers a non-empty environment variable of the same name, then
 * a non-empty table entry, then the given default.
 */
using System;
using System.Collections;
namespace SELTANIA.Vision.Util {
	
	public class SystemProperties {
		private static Hashtable props = new Hashtable();

		private static bool bDebug = false;

		public static bool getDebug() {
			return bDebug;
		}

		public static void setDebug(bool b) {
			bDebug = b;
		}

		/// <summary>
		/// Matching is case-insensitive. This must run before creating objects that read the debug
		/// flag at construction, such as PAVectorizer.
		/// </summary>
		public static void registerAppArgs(String[] a) {
			for(int i = 0; i < a.GetLength(0); i++) {
				if( a[i].ToLower().Equals("-debug"))
					setDebug(true);
				if( a[i].ToLower().Equals("-debugfinder"))
					setProperty("debugFinder", "1");
			}
		}


		public static void setProperty(string name, string val) {
			props[name] = val;
		}

		public static string getProperty(string name,string def) {
			try {
				// First check in environment variables
				string s = Environment.GetEnvironmentVariable(name);
				if( s == null)
					s = "";
				if(s.Length == 0)
					s = (string)props[name];
				if(s == null)
					return def;
				if(s.Length == 0)
					return def;
				else
					return s;
			}catch(System.Exception e) {
				// Any failure while reading falls back to the default after printing the stack
				// trace.
				Console.WriteLine(e.StackTrace);
				return def;
			}
		}

	} 

} 
