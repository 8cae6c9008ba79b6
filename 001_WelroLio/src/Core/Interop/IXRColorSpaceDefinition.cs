/*
 * Declares a disposable native color space definition whose observer curve can be set.
 */
namespace WelroLio.Core.Interop
{
    public interface IXRColorSpaceDefinition : IXRBase
    {
        void SetColorSpaceDefinitionObserverCurve(XRObserverType observer);
    }
}
