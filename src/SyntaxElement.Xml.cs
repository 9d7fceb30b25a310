/*
 * Converts a SyntaxElement tree to indented XML text and back with XmlSerializer, listing every
 * SyntaxElement subclass in the executing assembly as extra types so derived elements round-trip
 * under the base root type.
 */
using System.Linq;
using System.IO;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

public abstract partial class SyntaxElement
{
    public string toXmlString()
    {
            XmlSerializer ser;

            // Passing false leaves out the byte order mark, so the returned string does not begin
            // with one.
            var myEncoding = new UTF8Encoding(false);
            var mstr = new MemoryStream();

            // The derived types must be registered as extra types, otherwise XmlSerializer throws
            // when it meets a subclass instance declared as SyntaxElement.
            var types = Assembly.GetExecutingAssembly()
                .GetTypes()
                .Where(t => typeof(SyntaxElement).IsAssignableFrom(t) && t != typeof(SyntaxElement))
                .ToArray();

            // XmlWriter.Create does not return an XmlTextWriter, so one is made directly on the
            // same stream and encoding.
            var xtw = new XmlTextWriter(mstr, myEncoding);
            xtw.Formatting = Formatting.Indented;
            xtw.Indentation = 4;

            ser = new XmlSerializer(typeof(SyntaxElement), types);
            ser.Serialize(xtw, this);
            xtw.Flush();
            mstr.Flush();
            mstr.Close();

            // MemoryStream.ToArray still returns the written bytes after Close.
            return myEncoding.GetString(mstr.ToArray());
    }
    public static SyntaxElement createFromXml(string xmlString)
    {
        XmlSerializer ser;
        StringReader strdr;

        var types = Assembly.GetExecutingAssembly()
                .GetTypes()
                .Where(t => typeof(SyntaxElement).IsAssignableFrom(t) && t != typeof(SyntaxElement))
                .ToArray();

        ser = new XmlSerializer(typeof(SyntaxElement), types);
        strdr = new StringReader(xmlString);
        // DTDs are refused and no resolver is set, so the input cannot pull in external entities.
        var readerSettings = new XmlReaderSettings
        {
            DtdProcessing = DtdProcessing.Prohibit,
            XmlResolver = null
        };
        return (SyntaxElement)ser.Deserialize(XmlReader.Create(strdr, readerSettings));
    }
}
