/*
 * Win32 interop for a native tooltip window: the RECT and TOOLINFO layouts the tooltip messages
 * read, and SendMessage overloads that differ only in how wParam and lParam are passed.
 */
using System;
using System.Runtime.InteropServices;

namespace ToolTipLibrary
{

internal static class NativeMethods
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// The tool description sent with TTM_ADDTOOL, TTM_UPDATETIPTEXT, TTM_DELTOOL and
    /// TTM_TRACKACTIVATE. Auto strings match the ANSI or wide message chosen by BallonToolTip.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct TOOLINFO
    {
        public int cbSize;
        public int flags;
        public IntPtr hwnd;
        public IntPtr uId;
        public RECT rect;
        public IntPtr hinst;
        public string text;
        public IntPtr lParam;

        public TOOLINFO(int flags)
        {
            // Zeroing the whole struct first meets the language rule that a struct constructor
            // assign every field, and leaves the handles, rect and text empty.
            this = new TOOLINFO();
            // cbSize must hold the marshalled size, not the managed one, for the tooltip control
            // to accept the struct.
            this.cbSize = Marshal.SizeOf(typeof(TOOLINFO));
            this.flags = flags;
        }
    }

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, int lParam);
    /// <summary>
    /// This overload hands the message a pointer to a marshalled copy of the TOOLINFO.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref TOOLINFO lParam);
}

}
