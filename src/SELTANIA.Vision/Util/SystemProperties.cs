/*
 * Process-wide settings held in static fields: a debug flag, and a string table filled from
 * command-line switches or setProperty. Readers such as PAVectorizer's field initializers read at
 * construction time, so values must be registered before that.
 */
using System;
using System.Collections;

namespace SELTANIA.Vision.Util
{
    public class SystemProperties
    {
        public static bool getDebug()
        {
            return bDebug;
        }
        public static void setDebug(bool b)
        {
            bDebug = b;
        }

        public static void registerAppArgs(String[] a)
        {
            for (int i=0;i<a.GetLength(0);i++)
            {
                // Switches match case-insensitively but only as whole arguments, and an argument
                // that follows a switch is not read as its value.
                if (a[i].ToLower().Equals("-debug"))
                {
                    SystemProperties.setDebug(true);
                }
                
                if (a[i].ToLower().Equals("-debugfinder"))
                {
                    SystemProperties.setProperty("debugFinder", "1");                    
                }
            }
        }


        public static void setProperty(String name, String val)
        {
           
            props[name] = val;
        }
        
        public static String getProperty(String name, String def)
        {
            
            try
            {
                // A non-empty environment variable wins over the table. An empty or missing result
                // from both sources gives def.
                String val = System.Environment.GetEnvironmentVariable(name);
                if (val == null) val = "";
                if (val.Length == 0)
                {
                    val = (String)props[name];
                }
                if (val == null) return def;
                if (val.Length == 0) return def;
                return val;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);                
                return def;
            }
        }

        private static Hashtable props = new Hashtable();
        private static bool bDebug = false;

    }
}
