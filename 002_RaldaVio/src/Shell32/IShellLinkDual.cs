namespace Shell32
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Shell shortcut dispatch interface that IShellLinkDual2 extends; its members are used through
    /// IShellLinkDual2.
    /// </summary>
    [CompilerGenerated, TypeIdentifier, Guid("88A05C00-F000-11CE-8350-444553540000")]
    [ComImport]
    public interface IShellLinkDual
    {
    }
}
