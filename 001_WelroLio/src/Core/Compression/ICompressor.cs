/*
 * Contract for compressing byte arrays and decompressing gzBuffer data, injected as a singleton.
 */
using WelroLio.Core.Config;


namespace WelroLio.Core.Compression
{
    [InjectedSingleton()]
    public interface ICompressor
    {
        byte[] Compress(byte[] buffer);
        byte[] Decompress(byte[] gzBuffer);
    }
}
