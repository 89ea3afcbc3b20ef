using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace QUALALIA.BaseServices
{
    /// <summary>
    /// Reads and writes XML data files.
    /// </summary>
    public static class Utilities
    {
        public static void Serialize(string fileName, XmlSerializer serializer, object o)
        {
            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                serializer.Serialize(writer, o);
            }
        }

        /// <summary>
        /// Reads the object stored in the file, which another program may have open for writing.
        /// When the file cannot be read, the given object is returned if returnDefaultOnError is
        /// set; otherwise the error is thrown.
        /// </summary>
        public static object Deserialize(string fileName, XmlSerializer serializer, object defaultObject, bool returnDefaultOnError)
        {
            try
            {
                using (StreamReader reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    return serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                if (!returnDefaultOnError)
                {
                    throw;
                }
                Trace.TraceError("{0} could not be read: {1}", fileName, ex);
                return defaultObject;
            }
        }

        /// <summary>
        /// Returns the text of the first node the XPath selects, or null when none matches.
        /// </summary>
        public static string ReadXmlElement(string fileName, string xpath)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            XmlNode node = document.SelectSingleNode(xpath);
            return (node == null) ? null : node.InnerText;
        }
    }
}
