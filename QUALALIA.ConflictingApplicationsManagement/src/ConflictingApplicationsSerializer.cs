/*
 * Lets the program read and write ConflictingApplications documents with
 * XmlSerializationReaderConflictingApplications and its writer, instead of having XmlSerializer
 * build them at run time. XmlSerializer calls CreateReader or CreateWriter and then hands that
 * object to Deserialize or Serialize, so the casts there hold only while the pairs stay matched.
 */
using System.Xml;
using System.Xml.Serialization;

namespace QUALALIA.ConflictingApplicationsManagement
{
    /// <summary>
    /// Serializer for ConflictingApplications documents, reading and writing through the
    /// pre-generated reader and writer instead of generating them at run time.
    /// </summary>
    public sealed class ConflictingApplicationsSerializer : XmlSerializer
    {
        protected override XmlSerializationReader CreateReader()
        {
            return new XmlSerializationReaderConflictingApplications();
        }

        protected override XmlSerializationWriter CreateWriter()
        {
            return new XmlSerializationWriterConflictingApplications();
        }

        public override bool CanDeserialize(XmlReader xmlReader)
        {
            // Checks only the root name and its empty namespace, as Read11 does, without reading
            // any content.
            return xmlReader.IsStartElement(@"ConflictingApplications", @"");
        }

        protected override void Serialize(object objectToSerialize, XmlSerializationWriter writer)
        {
            ((XmlSerializationWriterConflictingApplications)writer).Write11_ConflictingApplications(objectToSerialize);
        }

        protected override object Deserialize(XmlSerializationReader reader)
        {
            return ((XmlSerializationReaderConflictingApplications)reader).Read11_ConflictingApplications();
        }
    }
}
