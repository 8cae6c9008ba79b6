/*
 * Serializes and deserializes documents of type T to XML files or streams. One XmlSerializer for T
 * is built in the constructor and reused for every call. Reading goes straight to it, while
 * writing hands the serializer, the document and the stream to the injected IPaletteXmlWriter,
 * which performs the output. The file-name overloads only open the file and delegate to the stream
 * overloads.
 */
using System.IO;
using System.Xml.Serialization;

using WelroLio.Core.Serialization;

namespace WelroLio.Core.Serialization
{
    public class PaletteSerializer<T>
    {
        private readonly IPaletteXmlWriter _paletteXmlWriter;
        private readonly XmlSerializer _serializer;

        public PaletteSerializer(IPaletteXmlWriter paletteXmlWriter)
        {
            _paletteXmlWriter = paletteXmlWriter;
            _serializer = new XmlSerializer(typeof(T));
        }

        public T ReadDocument(string fName)
        {
            // Deserialize
            using (System.IO.FileStream fs = new System.IO.FileStream(fName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                // FileMode.Open needs the file to exist; the using block closes the stream after
                // deserialization, whether or not it throws.
                return this.ReadDocument(fs);
            }
        }

        public T ReadDocument(Stream stream)
        {
            T xmlDoc = (T)this._serializer.Deserialize(stream);
            return xmlDoc;
        }

        public void WriteDocument(T doc, string fName)
        {
            // Write
            using (System.IO.FileStream fs = new System.IO.FileStream(fName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                // FileMode.Create replaces any existing file of that name before the document is
                // written.
                this.WriteDocument(doc, fs);
            }
        }

        public void WriteDocument(T doc, Stream stream)
        {
            _paletteXmlWriter.WriteDocument(_serializer, doc, stream);
        }
    }
}
