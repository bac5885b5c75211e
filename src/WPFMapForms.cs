/*
 * Holds a set of option flags and one 16-bit number, marshaled field by field in declaration order
 * for exchange with unmanaged code.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace WPFMapForms
{
	/// <summary>
	/// Sequential layout keeps fields in declaration order, so reordering them changes the native
	/// layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct Options
	{
		/// <summary>
		/// Each bool here marshals as a four-byte Win32 BOOL rather than one byte.
		/// </summary>
		[MarshalAs(UnmanagedType.Bool)]
		public bool m_bInteractive;

		[MarshalAs(UnmanagedType.Bool)]
		public bool m_bMulti;

		[MarshalAs(UnmanagedType.Bool)]
		public bool m_bSize;

		[MarshalAs(UnmanagedType.Bool)]
		public bool m_bAll;

		[MarshalAs(UnmanagedType.Bool)]
		public bool m_bCustomSizing;

		[MarshalAs(UnmanagedType.Bool)]
		public bool m_bMapStreams;

		/// <summary>
		/// Marshaled as an unsigned 16-bit value, while the managed field is a signed short.
		/// </summary>
		[MarshalAs(UnmanagedType.U2)]
		public short m_sBasis;

		[MarshalAs(UnmanagedType.Bool)]
		public bool m_bISC;

		[MarshalAs(UnmanagedType.Bool)]
		public bool m_bEvaluate;

		[MarshalAs(UnmanagedType.Bool)]
		public bool m_bPartialCosting;
	}
}
