/*
 * Turns Revit analytical links into connected-points records for the StruXml data model: two end
 * points, references to the GUIDs of the two joined elements, and stiffness taken from the link's
 * type. Each exported link keeps an Identity in its schema data, created with a fresh GUID on
 * first export and marked unchanged on later ones. Successes and failures go to the base class log
 * callback, and progress advances once per link whether or not a record was produced.
 */
namespace PribeDex.Interop.StruXml.Revit.Export
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB.Structure;
    using PribeDex.Interop.StruXml.Data;
    using PribeDex.Interop.StruXml.Revit.SchemaData;
    using PribeDex.Interop.StruXml.Revit.Properties;
    using Autodesk.Revit.UI;

    class AnalyticalLinkExtractor : BaseExtractor
    {
        public AnalyticalLinkExtractor(UIDocument uiDocument, Action<double?, LogEntry> log, bool isFirstTimeExport)
            : base(uiDocument, log, isFirstTimeExport)
        {
        }

        /// <summary>
        /// Links whose processing returns null, because no link type was found, are left out; the
        /// others keep input order.
        /// </summary>
        public List<Connected_points_type> ProcessAnalyticalLinks(IEnumerable<AnalyticalLink> collection)
        {
            var result = new List<Connected_points_type>();

            foreach (var item in collection)
            {
                var connectedPoints = this.ProcessAnalyticalLink(item);
                if (connectedPoints != null)
                {
                    result.Add(connectedPoints);
                }

                // Progress rises by 1.0 for every link, skipped ones included, so the caller can
                // measure it against the collection size.
                this.Report(1.0);
            }

            return result;
        }

        public Connected_points_type ProcessAnalyticalLink(AnalyticalLink link)
        {
            // A null identity means the link has never been exported; it decides Added versus
            // Modified further down.
            var identity = AnalyticalSchemas.GetEntity<Identity>(link);
            var attributes = new[]
                             {
                                 "Analytical Link",
                                 link.Name,
                                 link.Id.ToString()
                             };

            // The report item starts as NotExported and switches to Exported only after the record
            // is built, so the error path logs it as not exported.
            var reportItem = new ExtendedReportItemData
                             {
                                 AttributeOperation = ExtendedReportItemData.NotExported,
                                 AttributeName = "Analytical Link",
                                 AttributeType = link.Name,
                                 AttributeID = link.Id.ToString(),
                                 GUID = identity != null ? identity.Guid.ToString() : null
                             };

            var start = link.Start.ToPoint3D();
            var end = link.End.ToPoint3D();
            var startElementId = link.GetStartElement();
            var endElementId = link.GetEndElement();

            var document = this.UIDocument.Document;
            var startElement = document.GetElement(startElementId);
            var endElement = document.GetElement(endElementId);

            var startIdentity = AnalyticalSchemas.GetEntity<Identity>(startElement);
            var endIdentity = AnalyticalSchemas.GetEntity<Identity>(endElement);
            
            var points = new List<Point_type_3d>
                         {
                             start,
                             end
                         };

            // The references use the Identity GUIDs stored on the two connected elements, so both
            // elements must already carry an Identity when their link is processed.
            var references = new List<Reference_type>
                             {
                                 new Reference_type
                                 {
                                     Guid = startIdentity.Guid.ToString()
                                 },
                                 new Reference_type
                                 {
                                     Guid = endIdentity.Guid.ToString()
                                 }
                             };

            Autodesk.Revit.DB.Element type;
            try
            {
                // Picks the first valid type that resolves to an AnalyticalLinkType; First throws
                // InvalidOperationException when there is none, which the SystemException catch
                // turns into an error entry and a null result.
                type = link.GetValidTypes().Select(x => document.GetElement(x)).First(x => x is AnalyticalLinkType);
            }
            catch (SystemException)
            {
                this.Report(LogEntry.Error(
                    reportItem,
                    this.CreateShowElementAction(link),
                    Resources.ElementExportFailedWithError,
                    attributes.Summarize("Missing stiffness data.")
                ));
                return null;
            }

            // The cast cannot fail because the query above only accepts AnalyticalLinkType
            // elements.
            var stiffness = ((AnalyticalLinkType) type).GetSimple_stiffness_type();

            // An existing identity gives a Modified record and has its HasChanged flag cleared;
            // otherwise a new GUID stamped with StruXmlTime.Now makes it Added.
            var action = Modification_type.Modified;
            if (identity == null)
            {
                action = Modification_type.Added;
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now);
            }
            else
            {
                identity.HasChanged = false;
            }

            // Writing the identity back stores the GUID on the link, so the next export finds it
            // and reports Modified instead of Added.
            AnalyticalSchemas.SetEntity(link, identity);

            // The local axes are fixed to global X and Y rather than derived from the link
            // direction.
            var item = new Connected_points_type
                       {
                           Point = points,
                           Local_x = Point_type_3d.UnitX,
                           Local_y = Point_type_3d.UnitY,
                           Stiffness = stiffness,
                           Ref = references,
                           Last_change = identity.LastChangedDate,
                           Action = action,
                           Guid = identity.Guid.ToString()
                       };

            reportItem.AttributeOperation = ExtendedReportItemData.Exported;
            reportItem.GUID = identity.Guid.ToString();

            this.Report(LogEntry.Success(
                reportItem,
                this.CreateShowElementAction(link),
                Resources.ElementSuccessfullyExported,
                attributes
            ));
            
            return item;
        }
    }
}
