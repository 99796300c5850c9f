using System;
using System.Runtime.InteropServices;

namespace EvdaZa
{
    /// <summary>
    /// Win32 declarations used by the library.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Renames the file named in pFrom to the name in pTo.
        /// </summary>
        public const UInt32 FO_RENAME = 0x0004;

        /// <summary>
        /// Shows no progress dialog box.
        /// </summary>
        public const UInt16 FOF_SILENT = 0x0004;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public UInt32 wFunc;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String pFrom;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String pTo;
            public UInt16 fFlags;
            [MarshalAs(UnmanagedType.Bool)]
            public Boolean fAnyOperationsAborted;
            public IntPtr hNameMappings;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpszProgressTitle;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern Int32 SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern Boolean EnableWindow(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] Boolean bEnable);
    }
}
