/*
 * Declares the COM interface for a shell shortcut: it extends IShellLinkDual with Save, Path and
 * WorkingDirectory. Each DispId must match the shell's own member ID.
 */
namespace Shell32
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [CompilerGenerated, TypeIdentifier, Guid("317EE249-F12E-11D2-B1E4-00C04F8EEB3E")]
    [ComImport]
    public interface IShellLinkDual2 : IShellLinkDual
    {
        /// <summary>
        /// When vWhere is omitted, the shell saves to the link's original file, so changes to Path
        /// and WorkingDirectory are kept only after this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000f)]
        void Save([Optional, In, MarshalAs(UnmanagedType.Struct)] object vWhere);

        [DispId(0x60020000)]
        string Path { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)][param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x60020004)]
        string WorkingDirectory { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)][param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }
}
