using System.Xml;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Writes a command's fields to XML and reads them back, for the commands the site file keeps
    /// as XML (the control outputs). The layout is
    /// &lt;name&gt;&lt;Field Index="0"&gt;wire text&lt;/Field&gt;...&lt;/name&gt;.
    /// </summary>
    public static class CommandSerialization
    {
        private const string FieldElement = "Field";
        private const string IndexAttribute = "Index";

        /// <summary>
        /// Writes one element named elementName holding each field's wire text, and flushes the
        /// writer so the text is complete in its target.
        /// </summary>
        /// <param name="command">The command whose fields are written.</param>
        /// <param name="elementName">The name of the element written.</param>
        /// <param name="writer">The writer to write to.</param>
        public static void SerializeToXml(DeltaCommand command, string elementName, XmlWriter writer)
        {
            writer.WriteStartElement(elementName);
            for (var i = 0; i < command.Fields.Count; i++)
            {
                writer.WriteStartElement(FieldElement);
                writer.WriteAttributeString(IndexAttribute, i.ToString());
                writer.WriteString(command.Fields[i].ToString(false));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Reads the Field elements written by SerializeToXml into the command's fields. A field
        /// with no element, or an index out of range, is left unchanged.
        /// </summary>
        /// <param name="command">The command whose fields are filled.</param>
        /// <param name="reader">A reader positioned before the command's element.</param>
        public static void DeserializeFromXml(DeltaCommand command, XmlReader reader)
        {
            reader.MoveToContent();
            while (!reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element || reader.Name != FieldElement)
                {
                    reader.Read();
                    continue;
                }

                int index;
                var valid = int.TryParse(reader.GetAttribute(IndexAttribute), out index) && index >= 0 && index < command.Fields.Count;
                // Reading the content also moves the reader past the element.
                var text = reader.ReadElementContentAsString();
                if (valid)
                    command.Fields[index].Parse(text);
            }
        }
    }
}
