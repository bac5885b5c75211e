/*
 * Exposes two user32 window functions; CharSet.Auto selects the wide-character entry points on
 * current Windows.
 */
using System;
using System.Runtime.InteropServices;

namespace WPFMapForms
{
    /// <summary>
    /// Windows functions
    /// </summary>
    public class Win32Funcs
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetParent(IntPtr hWnd);
    }
}
