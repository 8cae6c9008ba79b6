/*
 * Standard observers: 2 degree at zero, then 10 degree and CIE 2006.
 */
namespace WelroLio.Core.Interop
{
    public enum XRObserverTypes
    {
        kXRObserverType_2=0,
        kXRObserverType_10,
        kXRObserverType_CIE2006
    }
}
