namespace Quest.ZendeRel.ScriptRunner
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    using Microsoft.Win32.SafeHandles;

    /// <summary>
    /// From https://msdn.microsoft.com/en-us/library/aa363874(VS.85).aspx
    /// </summary>
    internal static class Win32Native
    {
        /// <summary>
        /// OR these bits together to form dwDesiredAccess.
        /// </summary>
        public const UInt32 GENERIC_READ                        = 0x80000000;
        public const UInt32 GENERIC_WRITE                       = 0x40000000;
        public const UInt32 GENERIC_EXECUTE                     = 0x20000000;
        public const UInt32 GENERIC_ALL                         = 0x10000000;

        /// <summary>
        /// With SetLastError, Marshal.GetLastWin32Error explains a failure, which shows up as an
        /// invalid handle. FileShare and FileMode pass straight through because their values match
        /// the Win32 constants.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        public static extern SafeFileHandle CreateFile(
        string lpFileName,
        uint dwDesiredAccess,
        FileShare dwShareMode,
        IntPtr lpSecurityAttributes,
        FileMode dwCreationDisposition,
        uint dwFlagsAndAttributes,
        IntPtr hTemplateFile);

    }
}
