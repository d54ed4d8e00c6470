/*
 * Imports connected-point links from StruXml data as Revit analytical links. ReadAnalyticalLinks
 * first caches the document's analytical link types with their stiffness, GUID-to-ElementId pairs
 * read from Identity entities on walls, floors, family instances, continuous footings, boundary
 * conditions and their analytical models, and all hubs. Each link is then resolved against these
 * caches. An AnalyticalLink is created only when a link type with matching stiffness exists and
 * both references resolve to hubs; otherwise an error report is written. The caches are fields set
 * only in ReadAnalyticalLinks, so calling ReadAnalyticalLink directly needs them filled first.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Element = Autodesk.Revit.DB.Element;

namespace PribeDex.Interop.StruXml.Revit.Import {
    class AnalyticalLinkReader : BaseReader {
        /// <summary>
        /// Rebuilt on every ReadAnalyticalLinks call; GetLinkType scans it in order, so the first
        /// type whose stiffness matches wins.
        /// </summary>
        List<Pair<Simple_stiffness_type, AnalyticalLinkType>> analyticalLinkTypes;
        /// <summary>
        /// Keys are GUID strings; one element can contribute two entries, one for itself and one
        /// for its analytical model.
        /// </summary>
        List<Pair<string, ElementId>> guidElementIdPairs;
        List<Hub> allHubs;

        public AnalyticalLinkReader(ExternalCommandData commandData, System.Action<double?, LogEntry> log) : base(commandData, log) {
        }

        /// <summary>
        /// A null list means nothing to import; Report(1) advances progress once per link, whether
        /// or not it was imported.
        /// </summary>
        public void ReadAnalyticalLinks(List<Connected_points_type> links) {
            if (links == null) {
                return;
            }
            analyticalLinkTypes = document.GetElements<AnalyticalLinkType>()
                .Select(x => new Pair<Simple_stiffness_type, AnalyticalLinkType>(x.GetSimple_stiffness_type(), x)).ToList();
            guidElementIdPairs = GetRelevantFDGuidElementIdPairs(document);
            allHubs = document.GetElements<Hub>();
            foreach (Connected_points_type link in links) {
                ReadAnalyticalLink(link);
                Report(1);
            }
        }

        public void ReadAnalyticalLink(Connected_points_type link) {
            ElementId linkType = GetLinkType(link.Stiffness);
            // The report data starts as not imported and becomes imported only after creation, so
            // each early return reports a failure with this data.
            var ed = new ExtendedReportItemData {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Analytical link", AttributeType = "Analytical link",
                AttributeID = link.Name + " (" + link.Guid + ")",
                GUID = link.Guid
            };

            if (linkType == null) {
                ErrorReport("Analytical link", link.Name, "missing equivalent link type", ed);
                return;
            }

            Pair<ElementId, ElementId> hubs = GetHubs(link.Ref, link.Point);
            if (hubs == null) {
                ErrorReport("Analytical link", link.Name, "missing references", ed);
                return;
            }
            AnalyticalLink.Create(document, linkType, hubs.First, hubs.Second);
            ed.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Analytical link", ed.AttributeID, ed);
        }

        ElementId GetLinkType(Simple_stiffness_type stiffness) {
            foreach (var stype in analyticalLinkTypes) {
                // Returns null when no type matches, which the caller reports as a missing link
                // type.
                if (stype.First.IsEquals(stiffness)) {
                    return stype.Second.Id;
                }
            }
            return null;
        }

        /// <summary>
        /// Exactly two references and two points are required, paired by index: refs[0] with
        /// refPts[0], refs[1] with refPts[1]. Any other count, an unknown GUID or an unmatched hub
        /// yields null.
        /// </summary>
        Pair<ElementId, ElementId> GetHubs(List<Reference_type> refs, List<Point_type_3d> refPts) {
            if (refs.Count != 2 || refPts.Count != 2) {
                return null;
            }

            var d1 = guidElementIdPairs.First_M(x => x.First == refs[0].Guid);
            var d2 = guidElementIdPairs.First_M(x => x.First == refs[1].Guid);
            if (d1 == null || d2 == null) {
                return null;
            }

            // Each end is located separately, so both ends may resolve to the same hub if the host
            // and point match it.
            ElementId ref1Hub = GetHub(d1.Second, refPts[0]);
            ElementId ref2Hub = GetHub(d2.Second, refPts[1]);
            if (ref1Hub == null || ref2Hub == null) {
                return null;
            }

            return new Pair<ElementId, ElementId>(ref1Hub, ref2Hub);
        }

        /// <summary>
        /// Walks every hub, its connectors and each connector's connected references, returning the
        /// first hub that has a reference owned by hostId whose origin equals refPt within distance
        /// accuracy. Work grows with hubs times connectors, for each link end.
        /// </summary>
        ElementId GetHub(ElementId hostId, Point_type_3d refPt) {
            foreach (var el in allHubs) {
                var hub = el as Hub;
                var connectorManager = hub.GetHubConnectorManager();
                var set = connectorManager.Connectors;
                foreach (Connector c in set) {
                    var connectorSet = c.AllRefs;
                    foreach (Connector con in connectorSet) {
                        if (con.Owner.Id == hostId) {
                            var pt = con.Origin;
                            if (Point_type_3d.EqualByDistanceAccuracy(pt.ToPoint3D(true), refPt)) {
                                return hub.Id;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public static List<Element> GetRelevantElements(Document document) {
            var elements = new List<Element>();
            elements.AddRange(document.GetElements<Wall>());
            elements.AddRange(document.GetElements<Floor>());
            elements.AddRange(document.GetElements<FamilyInstance>());
            elements.AddRange(document.GetElements<ContFooting>());
            elements.AddRange(document.GetElements<Floor>());
            elements.AddRange(document.GetElements<BoundaryConditions>());

            return elements;
        }

        /// <summary>
        /// Elements without an Identity entity add no entry of their own, but their analytical
        /// model is still checked and added if it carries one.
        /// </summary>
        public static List<Pair<string, ElementId>> GetRelevantFDGuidElementIdPairs(Document document) {
            List<Element> elements = GetRelevantElements(document);
            var pairs = new List<Pair<string, ElementId>>();
            foreach (Element e in elements) {
                Identity id = e.GetEntity<Identity>();
                if (id != null) {
                    pairs.Add(new Pair<string, ElementId>(id.Guid.ToString(), e.Id));
                }

                AnalyticalModel an = e.GetAnalyticalModel();
                if (an != null) {
                    Identity anId = an.GetEntity<Identity>();
                    if (anId != null) {
                        pairs.Add(new Pair<string, ElementId>(anId.Guid.ToString(), an.Id));
                    }
                }
            }
            return pairs;
        }
    }
}
