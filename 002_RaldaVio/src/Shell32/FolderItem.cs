/*
 * Declares the COM interop view of a shell folder item, limited to its Name and a GetLink member
 * that is reached by dispatch ID.
 */
namespace Shell32
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [CompilerGenerated, TypeIdentifier, Guid("FAC32C80-CBE4-11CE-8350-444553540000")]
    [DefaultMember("Name")]
    [ComImport]
    public interface FolderItem
    {

        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0)][param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Returns the item's shortcut object as IDispatch, which callers can cast to
        /// IShellLinkDual2.
        /// </summary>
        [DispId(0x60020005)]
        object GetLink { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020005)][return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
}
