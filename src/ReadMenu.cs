/*
 * Declares native entry points that the forms call to read the equipment menu tree, equipment
 * lists, configurations and sizing selections, to write them back, and to look up an install
 * directory. All use the Cdecl convention, so the caller clears the stack, and this must match the
 * native exports. Output goes into caller-allocated StringBuilder buffers, whose capacity must be
 * set before the call.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace WPFMapForms
{
    /// <summary>
    /// Used for reading menu
    /// </summary>
	public class ReadMenu
	{
         public const string MapLibrary = "Mapspc.dll";
         public const string RegLibrary = "icregut.dll";

        /// <summary>
        /// Writes newline-separated entries for name s at depth i into sb. ComponentSelection
        /// passes 1 with a super class, 2 with a class and 3 with a category, using a 2048-capacity
        /// builder, and treats an empty result or a leading "*" as a leaf.
        /// </summary>
        [DllImport(MapLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void get_menu([MarshalAs(UnmanagedType.LPTStr)]String s, int i, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder sb);

        [DllImport(MapLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool do_get_code(string pszProjData, string pszSuperClass, string pszClassName, string pszCat, string pszItemType, int nBulkType, [MarshalAs(UnmanagedType.LPStr)]StringBuilder pszCode);

        [DllImport(MapLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetEquipmentList(IntPtr pSel, int size, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder sb1, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder sb2);

        [DllImport(MapLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetConfigurationList(IntPtr pSel, String pEquipName, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder sb);

        [DllImport(MapLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetSizingSelectionList(IntPtr pSel, string pszEquipName, string pszConfig, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder sb,
            [MarshalAs(UnmanagedType.LPTStr)]StringBuilder sbchk);

        [DllImport(MapLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetActiveConfiguration(IntPtr pSel, string pszEquipName, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder sb);

        [DllImport(MapLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CommitSizeSelectionObjects(IntPtr pSel, string pszEquipName, string pszConfig, string pszSizings);

        [DllImport(MapLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CommitDisplayIndicators(IntPtr pSel, string pszEquipName, string pszConfig, string pszSizings);

        [DllImport(MapLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetActiveConfiguration(IntPtr pSel, string pszEquipName, string pszConfig);

        /// <summary>
        /// nbuffer tells the native side the capacity of sb; the LPStr marking passes ANSI text,
        /// unlike the LPTStr buffers above.
        /// </summary>
        [DllImport(RegLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IcRegGetInstallDir([MarshalAs(UnmanagedType.LPStr)]string s,[MarshalAs(UnmanagedType.LPStr)] StringBuilder sb, int nbuffer);

    }
}
