namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// Reads and writes one object of type T as a BinaryFormatter file.
    /// </summary>
    public interface IBinarySerializerWrapper<T> : ISerializerWrapper<T>
    {
    }
}
