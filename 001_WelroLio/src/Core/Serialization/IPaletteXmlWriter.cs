/*
 * Declares writing a document of any type to a stream with a supplied XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;

namespace WelroLio.Core.Serialization
{
	public interface IPaletteXmlWriter
	{
		void WriteDocument<T>(XmlSerializer serializer, T doc, Stream stream);
	}
}
