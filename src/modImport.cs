/*
 * Declares three Windows API functions: initializing the common controls, checking for an attached
 * debugger, and writing a text to the debugger output.
 */
using System.Runtime.InteropServices;

namespace GBak
{
    static class modImport
    {
        [DllImport("comctl32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError=true)]
        public static extern void InitCommonControls();

        /// <summary>
        /// IsDebuggerPresent returns nonzero when a debugger is attached to the process.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern int IsDebuggerPresent();

        /// <summary>
        /// The string is passed by reference as a VB-style ANSI buffer to the ANSI variant of the
        /// function.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "OutputDebugStringA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern void OutputDebugString([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpOutputString);
    }
}
