namespace WelroLio.Core.Interop
{
    /// <summary>
    /// An open native profile with its header information.
    /// </summary>
    public interface IXRProfileHandle : IXRBase, IXRProfileInfo
    {
    }
}
