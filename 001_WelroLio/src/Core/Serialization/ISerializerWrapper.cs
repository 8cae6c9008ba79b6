/*
 * Declares a typed wrapper that writes one object to a file and reads it back.
 */
namespace WelroLio.Core.Serialization
{
	public interface ISerializerWrapper<T>
	{
		void WriteToFile(string filePath, T objectToWrite);
		T ReadFromFile(string filePath);
	}
}
