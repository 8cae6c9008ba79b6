/*
 * Declares a color array that serializes to bytes; unlike IXRColor, it does not extend IXRBase.
 */
namespace WelroLio.Core.Interop
{
    public interface IXRColorArray
    {
        byte[] SerializeToBinary();
    }
}
