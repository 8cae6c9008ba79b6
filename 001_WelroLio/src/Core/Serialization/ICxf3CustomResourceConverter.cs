/*
 * Declares a handler for one custom XML namespace in CxF v3 files: it adjusts color values as they
 * are read, loads custom XML into a palette, and writes custom XML for one resource type.
 */
using com.colorexchangeformat.v3;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Serialization
{
	public interface ICxf3CustomResourceConverter
	{
		void ConvertReadColorValue(ref ColorValue colorValue);
		string SupportedNamespace { get; }
		void ConvertFromCustomXmlForRead(string cxfCustomXml, Palette palette);
		FileCustomResourceTypes SupportedWriteType { get; }
		string ConvertToCustomXmlForWrite(Palette palette, CxF cxfDoc);
	}
}
