using log4net;
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace DeviceUpdater {
    /// <summary>
    /// Some helpful extensions for the DeviceUpdater.
    /// </summary>
    public static class Extensions {
        /// <summary>
        /// Validates a document using the given xml schema.
        /// </summary>        
        /// <param name="document">The document to validate</param>
        /// <param name="schema">The schema to validate against</param>
        /// <returns>Retruns true if the document can be validated against the specified schema, otherwise false.</returns>
        public static bool Validate(this XDocument document, XmlSchema schema) {
            XmlSchemaSet schemas = new XmlSchemaSet();
            schemas.Add(schema);

            try {
                XmlReaderSettings readerSettings = new XmlReaderSettings() {
                    ValidationType = ValidationType.Schema,
                    Schemas = schemas
                };
                readerSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                // Throwing here turns the first schema error, or the first warning since warnings
                // are enabled above, into an exception that the catch below maps to false.
                readerSettings.ValidationEventHandler += (s, args) => { throw args.Exception; };
                // Reading the whole document is what drives the validation; the content read is
                // discarded.
                using(XmlReader reader = XmlReader.Create(document.CreateReader(), readerSettings)) {
                    while(reader.Read()) ;
                }
                return true;
            }
            catch(Exception) {
                return false;
            }
        }
    }
}
