using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// COM interface for the Windows Script Host shortcut object, called through IDispatch, so each
    /// call goes by its DispId. The Guid and DispIds must match that COM type, or calls bind to the
    /// wrong members. TypeIdentifier allows type equivalence with an embedded interop type.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("FullName")]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), TypeIdentifierAttribute()]
    public interface IWshShortcut
    {
        [DispId(0)]
        string FullName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            [DispId(0)]
            get;
        }
        [DispId(1001)]
        string Description
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            [DispId(1001)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1001)]
            [param: In]
            [param: MarshalAsAttribute(UnmanagedType.BStr)]
            set;
        }
        [DispId(1003)]
        string IconLocation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            [DispId(1003)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1003)]
            [param: In]
            [param: MarshalAsAttribute(UnmanagedType.BStr)]
            set;
        }
        [DispId(1005)]
        string TargetPath
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            [DispId(1005)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1005)]
            [param: In]
            [param: MarshalAsAttribute(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Values set through the properties are persisted only when Save is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2001)]
        void Save();
    }
}
