/*
 * Static helpers that build file paths, read the calling method's name from the stack, and give a
 * fresh GUID string, the platform newline and the current application domain; they keep no state.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

namespace DTM
{
    public static class SysHelper
    {
        /// <summary>
        /// path
        /// </summary>
        /// <param name="virtualPath">（"/Temp/a.htm"）</param>
        public static String GetPath(String virtualPath)
        {
            return "";
        }

        /// <summary>
        /// path
        /// </summary>
        /// <param name="virtualPath">（"/Temp/a.htm"）</param>
        public static String GetFullPath(String virtualPath)
        {
            // The two strings are simply joined, so the argument must bring its own leading
            // separator: "/Temp/a.htm" becomes StartupPath + "/Temp/a.htm".
            return Application.StartupPath + virtualPath;
        }

        public static String GetMethodName(int level)
        {
            // Frame 0 is GetMethodName itself, 1 its caller and 2 the caller's caller.
            return new StackTrace().GetFrame(level).GetMethod().Name;
        }

        /// <summary>
        /// Evaluated on every read, so each access yields a different hyphenated 36-character GUID.
        /// </summary>
        public static String NewGUID => Guid.NewGuid().ToString();

        public static String NewLine=>Environment.NewLine;

        public static AppDomain CurrentAppDomain => Thread.GetDomain();
        
    }


}
