namespace WelroLio.Core.ImportExport
{
    public interface IXmlSerializerWrapper<T> : ISerializerWrapper<T>
    {
        /// <summary>
        /// Serialize the specified object to a string
        /// </summary>
        /// <param name="objectToWrite">Object to serialize</param>
        /// <returns></returns>
        string WriteToString(T objectToWrite);

        /// <summary>
        /// Deserialize an object from the specified string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        T ReadFromString(string value);
    }
}
