/*
 * Declares a COM shortcut interface whose members are dispatched by their DispId: FullName can
 * only be read, IconLocation and TargetPath are read and written as BSTR strings, and changes are
 * written out by calling Save.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

namespace IWshRuntimeLibrary
{
	/// <summary>
	/// The Guid identifies the interface, so this embedded copy matches other declarations of it.
	/// </summary>
	[TypeIdentifier]
	[Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
	[DefaultMember("FullName")]
 	[ComImport]
	public interface IWshShortcut
	{
		[DispId(0)]
		string FullName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
		
		[DispId(1003)]
		string IconLocation
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1003)]
			get;
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1003)]
			set;
		}
		
		[DispId(1005)]
		string TargetPath
		{
			[DispId(1005)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1005)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
		
		[DispId(2001)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Save();
	}
}
