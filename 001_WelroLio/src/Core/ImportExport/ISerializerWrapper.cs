namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// T is the type being saved; the file is read or written as a whole.
    /// </summary>
    public interface ISerializerWrapper<T>
    {
        /// <summary>
        /// Deserialize an object from the specified file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        T ReadFromFile(string filePath);

        /// <summary>
        /// Serialize the specified object to the specified file
        /// </summary>
        /// <param name="objectToWrite">Object to serialize</param>
        /// <param name="filePath">File to serialize object to</param>
        void WriteToFile(string filePath, T objectToWrite);
    }
}
