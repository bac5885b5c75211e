using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
namespace WPFMapForms
{
    /// <summary>
    /// Interface functions in utob32 library including _ic_ld_6, _ic_ld_10, _ic_ld_17, _ic_ld_20, _ic_ld_27
    /// </summary>
    public class DllFuncs
    {
        /// <summary>
        /// InterfaceLibrary
        /// </summary>
        public const string InterfaceLibrary = "utob32.dll";

        /// <summary>
        /// DLL Function from Ic Load
        /// </summary>
        /// <param name="s1">project full name</param>
        /// <param name="s2">Model ID</param>
        /// <param name="s3">returned name</param>
        /// <param name="i">buffer length</param>
        /// <returns>int</returns>
        [DllImport(InterfaceLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int _ic_ld_6([MarshalAs(UnmanagedType.LPStr)]String s1, [MarshalAs(UnmanagedType.LPStr)]String s2, [MarshalAs(UnmanagedType.LPStr)]StringBuilder s3, int i);

        /// <summary>
        /// DLL Function from Ic Load
        /// </summary>
        /// <param name="s1">projset</param>
        /// <param name="s2">supclass</param>
        /// <param name="s3">class</param>
        /// <param name="s4">return buffer</param>
        /// <param name="s5">etype</param>
        /// <returns>int</returns>
        [DllImport(InterfaceLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int _ic_ld_10([MarshalAs(UnmanagedType.LPStr)]String s1, [MarshalAs(UnmanagedType.LPStr)]String s2, [MarshalAs(UnmanagedType.LPStr)]String s3, [MarshalAs(UnmanagedType.LPStr)]StringBuilder s4, [MarshalAs(UnmanagedType.LPStr)]String s5);

        /// <summary>
        /// DLL Function from Ic Load
        /// </summary>
        /// <param name="s1">project name</param>
        /// <param name="s2">unique name</param>
        /// <param name="s3">supper class</param>
        /// <param name="s4">class</param>
        /// <returns>int</returns>
        [DllImport(InterfaceLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int _ic_ld_17([MarshalAs(UnmanagedType.LPStr)]String s1, [MarshalAs(UnmanagedType.LPStr)]String s2, [MarshalAs(UnmanagedType.LPStr)]String s3, [MarshalAs(UnmanagedType.LPStr)]String s4);

        /// <summary>
        /// DLL Function from Ic Load
        /// </summary>
        /// <param name="s1">project name</param>
        /// <param name="s2">unique name</param>
        /// <param name="s3">objname</param>
        /// <returns>int</returns>
        [DllImport(InterfaceLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int _ic_ld_20([MarshalAs(UnmanagedType.LPStr)]String s1, [MarshalAs(UnmanagedType.LPStr)]String s2, [MarshalAs(UnmanagedType.LPStr)]String s3);

        /// <summary>
        /// DLL Function from Ic Load
        /// </summary>
        /// <param name="s1">Project name</param>
        /// <param name="s2">Unique Name</param>
        /// <returns>int</returns>
        [DllImport(InterfaceLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int _ic_ld_27([MarshalAs(UnmanagedType.LPStr)]String s1, [MarshalAs(UnmanagedType.LPStr)]String s2);
    }
}
