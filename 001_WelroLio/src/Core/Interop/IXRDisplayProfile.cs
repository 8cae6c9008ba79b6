namespace WelroLio.Core.Interop
{
    /// <summary>
    /// A native display profile built from measured patches.
    /// </summary>
    public interface IXRDisplayProfile : IXRBase
    {
    }
}
