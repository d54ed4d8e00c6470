namespace PribeDex.Interop.StruXml
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>
    /// Validation reports failure only by throwing: an error-level event raises its
    /// XmlSchemaException, while warnings are ignored and validation continues.
    /// </summary>
    public class StruXmlValidator
    {
        /// <summary>
        /// Validating the <see cref="XmlReader"/> against the 'Pribedex schema'.
        /// </summary>
        /// <param name="documentToValidate"><see cref="XmlReader"/> that to be validated by Pribedex schema.</param>
        public void Validate(XmlReader documentToValidate)
        {
            var schemaSet = new XmlSchemaSet();
            // The resource name must match the assembly default namespace plus the folder path of
            // the embedded xsd; renaming either one makes this return null.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("PribeDex.Interop.StruXml.Data.pribedex.xsd"))
            {
                if (stream == null)
                {
                    throw new MissingManifestResourceException("Could not load schema.");
                }

                // Schema read errors go to the same handler, so a malformed schema throws before
                // any document is read.
                using (XmlReader r = XmlReader.Create(new StreamReader(stream)))
                {
                    schemaSet.Add(XmlSchema.Read(r, ValidationEventHandler));
                }
            }

            var settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas = schemaSet;
            // ProcessIdentityConstraints enforces the key and keyref rules in the schema, so
            // references that do not resolve are reported as errors.
            settings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings |
                                       XmlSchemaValidationFlags.ProcessIdentityConstraints;
            settings.ValidationEventHandler += ValidationEventHandler;

            // The validating reader wraps the caller's reader, and reading advances it; the given
            // reader cannot be used again for this document afterwards.
            using (XmlReader reader = XmlReader.Create(documentToValidate, settings))
            {
                // Reading to the end is what runs validation; the first error stops the loop by
                // throwing.
                while (reader.Read())
                {
                }
            }
        }

        /// <summary>
        /// Validating the <see cref="XmlReader"/> against the 'Pribedex schema'.
        /// This method will check against a custom schema file that is stored in given path.
        /// This should be used for testing schema updates.
        /// </summary>
        /// <param name="documentToValidate"><see cref="XmlReader"/> of a model.</param>
        /// <param name="schemaPath">Path to a schema file to validate against.</param>
        public void Validate(XmlReader documentToValidate, string schemaPath)
        {
            var schemaSet = new XmlSchemaSet();
            // FileShare.ReadWrite lets the schema file stay open in an editor while it is checked.
            // The stream is closed only through the StreamReader that disposes with the XmlReader
            // below.
            FileStream stream = new FileStream(schemaPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            using (XmlReader r = XmlReader.Create(new StreamReader(stream)))
            {
                schemaSet.Add(XmlSchema.Read(r, ValidationEventHandler));
            }

            var settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas = schemaSet;
            settings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings |
                                       XmlSchemaValidationFlags.ProcessIdentityConstraints;
            settings.ValidationEventHandler += ValidationEventHandler;

            using (XmlReader reader = XmlReader.Create(documentToValidate, settings))
            {
                while (reader.Read())
                {
                }
            }
        }

        /// <summary>
        /// Only errors throw; warnings requested through ReportValidationWarnings arrive here and
        /// are dropped.
        /// </summary>
        private static void ValidationEventHandler(object sender, ValidationEventArgs args)
        {
            if (args.Severity == XmlSeverityType.Error)
            {
                throw args.Exception;
            }
        }
    }
}
