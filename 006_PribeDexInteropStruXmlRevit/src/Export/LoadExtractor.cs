/*
 * Turns Revit point, line and area loads into StruXml point, line and surface load records, one
 * record per nonzero force or moment axis. Each public Process method walks a collection, hands
 * every element to a private per-kind method and joins the returned lists, skipping elements that
 * yield null. The per-kind methods read the identity entity stored on the element and skip
 * unchanged elements. They then resolve the load case GUID by name and find the geometry (point,
 * edge or region) before building records. Afterwards the identity, now holding per-component
 * GUIDs, is written back to the element so later exports reuse the same GUIDs, while a running
 * counter shared by all calls numbers the records in the order the Process methods are invoked.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using PribeDex.Interop.LinearMath.Expresion;
using PribeDex.Interop.Revit2015.Utility;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Revit2015;
using System;
using System.Collections.Generic;
using System.Linq;
using Stru = PribeDex.Interop.StruXml;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Extractor zatizeni z modelu Revit.
    /// </summary>
    internal class LoadExtractor : BaseExtractor
    {
        /// <summary>
        /// Load cases supplied by the caller; the list reference is stored, not copied, and is only
        /// read by GetLoadCaseGuid to turn a Revit load case name into the GUID written into every
        /// record.
        /// </summary>
        private List<Stru.Data.Load_case_type> loadCases;
        /// <summary>
        /// Sequence number written as Hash_order_id; it starts at 0 in the constructor and grows by
        /// one per emitted record across all three Process methods of this instance, e.g. a point
        /// load with X and Z forces takes 0 and 1, and a following single-axis line load takes 2.
        /// </summary>
        private int hashOrderId; // hashovaci id zatizeni

        /// <summary>
        /// Keys under which per-component GUIDs are kept in the identity's additional data;
        /// SetLoadComponentGuids fills them, and each record that has siblings reads its GUID from
        /// the matching key. The three moment keys are used only for point and line loads.
        /// </summary>
        private static readonly string forceXGuid = "ForceXGuid";
        private static readonly string forceYGuid = "ForceYGuid";
        private static readonly string forceZGuid = "ForceZGuid";
        private static readonly string momentXGuid = "MomentXGuid";
        private static readonly string momentYGuid = "MomentYGuid";
        private static readonly string momentZGuid = "MomentZGuid";

        /// <summary>
        /// Vytvori instanci tridy <see cref="LoadExtractor"/> s predanymi parametry.
        /// </summary>
        public LoadExtractor(UIDocument uiDocument, Action<double?, LogEntry> log, bool isFirstTimeExport, List<Stru.Data.Load_case_type> loadCases)
            : base(uiDocument, log, isFirstTimeExport)
        {
            this.loadCases = loadCases;
            // Numbering restarts only with a new extractor instance, not between Process calls.
            this.hashOrderId = 0;
        }

        /// <summary>
        /// Zpracuje danou kolekci bodovych zatizeni.
        /// </summary>
        /// <param name="collection">Kolekce bodovych zatizeni urcena ke zpracovani.</param>
        /// <returns>V pripade uspesneho zpracovani kolekce vrati novy seznam bodovych zatizeni.</returns>
        public List<Point_load_type> ProcessPointLoads(IEnumerable<PointLoad> collection)
        {
            // Results are appended in collection order; an element that is unchanged or lacks
            // geometry returns null and adds nothing. Report() runs after every element, exported
            // or not, so it is reached once per item. An exception from one element, such as an
            // unknown load case, is not caught here and ends the whole loop.
            List<Point_load_type> result = new List<Point_load_type>();
            foreach(PointLoad pointLoad in collection)
            {
                List<Point_load_type> loadList = ProcessPointLoad(pointLoad);
                if(loadList != null)
                    result.AddRange(loadList);
                Report();
            }
            return result;
        }

        /// <summary>
        /// Zpracuje danou kolekci podelnych zatizeni.
        /// </summary>
        /// <param name="collection">Kolekce podelnych zatizeni urcena ke zpracovani.</param>
        /// <returns>V pripade uspesneho zpracovani kolekce vrati novy seznam podelnych zatizeni.</returns>
        public List<Stru.Data.Line_load_type> ProcessLineLoads(IEnumerable<LineLoad> collection)
        {
            // Same flow as for point loads, applied to line loads through ProcessLineLoad.
            List<Stru.Data.Line_load_type> result = new List<Stru.Data.Line_load_type>();
            foreach(LineLoad lineLoad in collection)
            {
                List<Stru.Data.Line_load_type> loadList = ProcessLineLoad(lineLoad);
                if(loadList != null)
                    result.AddRange(loadList);
                Report();
            }
            return result;
        }

        /// <summary>
        /// Zpracuje danou kolekci plosnych zatizeni.
        /// </summary>
        /// <param name="collection">Kolekce plosnych zatizeni urcena ke zpracovani.</param>
        /// <returns>V pripade uspesneho zpracovani kolekce vrati novy seznam plosnych zatizeni.</returns>
        public List<Surface_load_type> ProcessAreaLoads(IEnumerable<AreaLoad> collection)
        {
            // Same flow for area loads; each element yields at most three surface records, since
            // area loads export forces only.
            List<Surface_load_type> result = new List<Surface_load_type>();
            foreach(AreaLoad areaLoad in collection)
            {
                List<Surface_load_type> loadList = ProcessAreaLoad(areaLoad);
                if(loadList != null)
                    result.AddRange(loadList);
                Report();
            }
            return result;
        }

        #region PrivateMethods

        /// <summary>
        /// Builds up to six point load records for one element, one per nonzero force or moment
        /// axis, all sharing location, load case and identity data. Returns null when the element
        /// is skipped as unchanged.
        /// </summary>
        private List<Stru.Data.Point_load_type> ProcessPointLoad(PointLoad pointLoad)
        {
            // The identity is null for elements never exported before; that case later becomes an
            // insert with a fresh GUID.
            Identity identity = AnalyticalSchemas.GetEntity<Identity>(pointLoad);
            string[] localized = { "Point Load", pointLoad.Name, pointLoad.Id.ToString() };
            // Report data starts as not exported and is switched to exported only after all
            // records are built.
            ExtendedReportItemData extendedData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Point Load",
                AttributeType = pointLoad.Name,
                AttributeID = pointLoad.Id.ToString(),
                GUID = identity == null ? null : identity.Guid.ToString()
            };
            // The base class decides from the stored identity whether the element must be
            // exported; when it declines, a no-changes entry is logged and nothing is returned.
            if(!ValidForExport(identity))
            {
                Report(LogEntry.General(extendedData, CreateShowElementAction(pointLoad), Resources.NoChanges, localized));
                return null;
            }
            // Throws when no load case has this name, before any identity change is made.
            string loadCaseGuid = GetLoadCaseGuid(pointLoad.LoadCaseName);
            Stru.Data.Load_dir_type loadDir = Stru.Data.Load_dir_type.global;
            bool projection = false;
            Point_type_3d point = pointLoad.Point.ToPoint3D(true);
            // When the host is exactly an AnalyticalModel (runtime types compared directly, not
            // assignability), the host's point is added to the load point. If GetPoint throws
            // InapplicableDataException, the offset is skipped and the point stays as read.
            if(pointLoad.HostElement != null && pointLoad.HostElement.GetType() == typeof(AnalyticalModel))
            {
                // apply offset
                try
                {
                    Point_type_3d offset = pointLoad.HostElement.GetPoint().ToPoint3D(true);
                    point += offset;
                }
                catch(InapplicableDataException) { }
            }
            // Force and moment go through the point-load conversion and then GildByEpsilon; the
            // zero tests below run on these converted values.
            Point_type_3d force = pointLoad.Force.RevitForceToSI1().ToPoint3D(false).GildByEpsilon();
            Point_type_3d moment = pointLoad.Moment.RevitMomentToSI1().ToPoint3D(false).GildByEpsilon();
            // A stored identity gives modified records; a missing one gives inserted records and a
            // new identity with a new GUID and the current StruXml time. HasChanged is cleared on
            // a reused identity before it is saved back.
            Stru.Data.Modification_type actionType = Stru.Data.Modification_type.modified;
            if(identity == null)
            {
                actionType = Stru.Data.Modification_type.inserted;
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
                identity.HasChanged = false;
            // Must run before records are built, because records with siblings read their GUID
            // from the keys this fills in.
            SetLoadComponentGuids(ref identity);
            List<Stru.Data.Point_load_type> result = new List<Stru.Data.Point_load_type>();
            // An axis counts only when its converted value is exactly nonzero.
            bool isXForceValid = force.X != 0;
            bool isYForceValid = force.Y != 0;
            bool isZForceValid = force.Z != 0;
            bool isXMomentValid = moment.X != 0;
            bool isYMomentValid = moment.Y != 0;
            bool isZMomentValid = moment.Z != 0;
            // Number of nonzero axes, 0 to 6. With exactly 1 the single record takes the
            // identity's own GUID, otherwise each record takes its per-component GUID. Example:
            // only Force.Z nonzero gives one record with identity.Guid; Force.X and Moment.Y
            // nonzero give two records using the ForceXGuid and MomentYGuid values.
            int loadCounter = 0 + isXForceValid.ToInt() + isYForceValid.ToInt() + isZForceValid.ToInt() +
                        isXMomentValid.ToInt() + isYMomentValid.ToInt() + isZMomentValid.ToInt();
            // The six blocks run in the fixed order force X, Y, Z then moment X, Y, Z, which fixes
            // the Hash_order_id order within one element.
            if(isXForceValid)
            {
                Stru.Data.Point_load_type pload = new Stru.Data.Point_load_type
                {
                    Direction = Statics.DirectionX,
                    Load_dir = loadDir,
                    Load = new Location_value(point, force.X),
                    Load_type = Stru.Data.Loadtype.force,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceXGuid)
                };
                hashOrderId++;
                result.Add(pload);
            }
            if(isYForceValid)
            {
                Stru.Data.Point_load_type pload = new Stru.Data.Point_load_type
                {
                    Direction = Statics.DirectionY,
                    Load_dir = loadDir,
                    Load = new Location_value(point, force.Y),
                    Load_type = Stru.Data.Loadtype.force,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceYGuid)
                };
                hashOrderId++;
                result.Add(pload);
            }
            if(isZForceValid)
            {
                Stru.Data.Point_load_type pload = new Stru.Data.Point_load_type
                {
                    Direction = Statics.DirectionZ,
                    Load_dir = loadDir,
                    Load = new Location_value(point, force.Z),
                    Load_type = Stru.Data.Loadtype.force,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceZGuid)
                };
                hashOrderId++;
                result.Add(pload);
            }
            // Moment records reuse the axis directions of the force records and differ only in
            // Load_type, value and GUID key.
            if(isXMomentValid)
            {
                Stru.Data.Point_load_type pload = new Stru.Data.Point_load_type
                {
                    Direction = Statics.DirectionX,
                    Load_dir = loadDir,
                    Load = new Location_value(point, moment.X),
                    Load_type = Stru.Data.Loadtype.moment,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(momentXGuid)
                };
                hashOrderId++;
                result.Add(pload);
            }
            if(isYMomentValid)
            {
                Stru.Data.Point_load_type pload = new Stru.Data.Point_load_type
                {
                    Direction = Statics.DirectionY,
                    Load_dir = loadDir,
                    Load = new Location_value(point, moment.Y),
                    Load_type = Stru.Data.Loadtype.moment,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(momentYGuid)
                };
                hashOrderId++;
                result.Add(pload);
            }
            if(isZMomentValid)
            {
                Stru.Data.Point_load_type pload = new Stru.Data.Point_load_type
                {
                    Direction = Statics.DirectionZ,
                    Load_dir = loadDir,
                    Load = new Location_value(point, moment.Z),
                    Load_type = Stru.Data.Loadtype.moment,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(momentZGuid)
                };
                hashOrderId++;
                result.Add(pload);
            }
            // Saving the identity stores the per-component GUIDs so the next export produces
            // matching GUIDs. This also runs when every axis is zero: the list is empty, yet the
            // identity is saved and success is reported with a count of 0.
            AnalyticalSchemas.SetEntity(pointLoad, identity);
            extendedData.AttributeOperation = ExtendedReportItemData.Exported;
            // The success message is the localized array extended with the number of records
            // produced.
            Report(LogEntry.Success(extendedData, CreateShowElementAction(pointLoad), Resources.LoadSuccessfullyExported, localized.GetExtended(loadCounter.ToString())));
            return result;
        }

        /// <summary>
        /// Builds line load records for one element, one per force or moment axis that is nonzero
        /// at either end; each record carries the edge, its normal and two values, at the start and
        /// end point. Returns null when unchanged or when no edge can be found.
        /// </summary>
        private List<Stru.Data.Line_load_type> ProcessLineLoad(LineLoad lineLoad)
        {
            Identity identity = AnalyticalSchemas.GetEntity<Identity>(lineLoad);
            string[] localized = { "Line Load", lineLoad.Name, lineLoad.Id.ToString() };
            ExtendedReportItemData extendedData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Line Load",
                AttributeType = lineLoad.Name,
                AttributeID = lineLoad.Id.ToString(),
                GUID = identity == null ? null : identity.Guid.ToString()
            };
            if(!ValidForExport(identity))
            {
                Report(LogEntry.General(extendedData, CreateShowElementAction(lineLoad), Resources.NoChanges, localized));
                return null;
            }
            string loadCaseGuid = GetLoadCaseGuid(lineLoad.LoadCaseName);
            Stru.Data.Load_dir_type loadDir = Stru.Data.Load_dir_type.global;
            // Unlike point and area loads, the projection flag is read from the element.
            bool projection = lineLoad.ProjectedLoad;
            XYZ startPointRevit = lineLoad.StartPoint;
            XYZ endPointRevit = lineLoad.EndPoint;
            Point_type_3d startPoint = startPointRevit.ToPoint3D(true);
            Point_type_3d endPoint = endPointRevit.ToPoint3D(true);
            // Start (1) and end (2) values go through the line-load conversion before the zero
            // tests.
            Point_type_3d force1 = lineLoad.Force1.RevitForceToSI2().ToPoint3D(false).GildByEpsilon();
            Point_type_3d force2 = lineLoad.Force2.RevitForceToSI2().ToPoint3D(false).GildByEpsilon();
            Point_type_3d moment1 = lineLoad.Moment1.RevitMomentToSI2().ToPoint3D(false).GildByEpsilon();
            Point_type_3d moment2 = lineLoad.Moment2.RevitMomentToSI2().ToPoint3D(false).GildByEpsilon();
            // The edge is resolved before the identity is touched, so a missing edge logs an error
            // and leaves the element's stored identity as it was.
            Stru.Data.Edge_type edge = GetEdge(lineLoad, startPointRevit, endPointRevit);
            if(edge == null)
            {
                List<string> relocalized = localized.ToList();
                relocalized.Add("There are missing geometric informations in line load object.");
                Report(LogEntry.Error(extendedData, CreateShowElementAction(lineLoad), Resources.ElementExportFailedWithError, relocalized.ToArray()));
                return null;
            }
            Point_type_3d edgeNormal;
            // Arc edges carry their own normal; for other edges a normal is derived from the unit
            // direction from start to end point.
            if(edge.Type == Edgetype.arc)
                edgeNormal = edge.Normal;
            else
            {
                Point_type_3d direction = (endPoint - startPoint).Normalized();
                edgeNormal = direction.GetSimpleNormalVector();
            }
            Stru.Data.Modification_type actionType = Stru.Data.Modification_type.modified;
            if(identity == null)
            {
                actionType = Stru.Data.Modification_type.inserted;
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
                identity.HasChanged = false;
            SetLoadComponentGuids(ref identity);
            List<Stru.Data.Line_load_type> result = new List<Stru.Data.Line_load_type>();
            // An axis is exported when either end is nonzero; e.g. Force1.Z = 0 and Force2.Z = 5
            // give one Z record with value 0 at the start and 5 at the end.
            bool isXForceValid = force1.X != 0 || force2.X != 0;
            bool isYForceValid = force1.Y != 0 || force2.Y != 0;
            bool isZForceValid = force1.Z != 0 || force2.Z != 0;
            bool isXMomentValid = moment1.X != 0 || moment2.X != 0;
            bool isYMomentValid = moment1.Y != 0 || moment2.Y != 0;
            bool isZMomentValid = moment1.Z != 0 || moment2.Z != 0;
            // Counts axes 0 to 6; with exactly one, the record takes the identity GUID, otherwise
            // the per-component GUID key.
            int loadCounter = 0 + isXForceValid.ToInt() + isYForceValid.ToInt() + isZForceValid.ToInt() +
                        isXMomentValid.ToInt() + isYMomentValid.ToInt() + isZMomentValid.ToInt();
            // Blocks keep the order force X, Y, Z then moment X, Y, Z, fixing Hash_order_id order
            // within the element.
            if(isXForceValid)
            {
                // The first value belongs to the start point and the second to the end point,
                // matching Force1/Force2 and Moment1/Moment2.
                List<Location_value> loads = new List<Location_value>
                {
                    new Location_value(startPoint, force1.X),
                    new Location_value(endPoint, force2.X)
                };
                Stru.Data.Line_load_type load = new Stru.Data.Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionX,
                    Normal = edgeNormal,
                    Load_dir = loadDir,
                    Load = loads,
                    Load_type = Stru.Data.Loadtype.force,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceXGuid)
                };
                hashOrderId++;
                result.Add(load);
            }
            if(isYForceValid)
            {
                List<Location_value> loads = new List<Location_value>
                {
                    new Location_value(startPoint, force1.Y),
                    new Location_value(endPoint, force2.Y)
                };
                Stru.Data.Line_load_type load = new Stru.Data.Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionY,
                    Normal = edgeNormal,
                    Load_dir = loadDir,
                    Load = loads,
                    Load_type = Stru.Data.Loadtype.force,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceYGuid)
                };
                hashOrderId++;
                result.Add(load);
            }
            if(isZForceValid)
            {
                List<Location_value> loads = new List<Location_value>
                {
                    new Location_value(startPoint, force1.Z),
                    new Location_value(endPoint, force2.Z)
                };
                Stru.Data.Line_load_type load = new Stru.Data.Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionZ,
                    Normal = edgeNormal,
                    Load_dir = loadDir,
                    Load = loads,
                    Load_type = Stru.Data.Loadtype.force,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceZGuid)
                };
                hashOrderId++;
                result.Add(load);
            }
            if(isXMomentValid)
            {
                List<Location_value> loads = new List<Location_value>
                {
                    new Location_value(startPoint, moment1.X),
                    new Location_value(endPoint, moment2.X)
                };
                Stru.Data.Line_load_type load = new Stru.Data.Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionX,
                    Normal = edgeNormal,
                    Load_dir = loadDir,
                    Load = loads,
                    Load_type = Stru.Data.Loadtype.moment,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(momentXGuid)
                };
                hashOrderId++;
                result.Add(load);
            }
            if(isYMomentValid)
            {
                List<Location_value> loads = new List<Location_value>
                {
                    new Location_value(startPoint, moment1.Y),
                    new Location_value(endPoint, moment2.Y)
                };
                Stru.Data.Line_load_type load = new Stru.Data.Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionY,
                    Normal = edgeNormal,
                    Load_dir = loadDir,
                    Load = loads,
                    Load_type = Stru.Data.Loadtype.moment,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(momentYGuid)
                };
                hashOrderId++;
                result.Add(load);
            }
            if(isZMomentValid)
            {
                List<Location_value> loads = new List<Location_value>
                {
                    new Location_value(startPoint, moment1.Z),
                    new Location_value(endPoint, moment2.Z)
                };
                Stru.Data.Line_load_type load = new Stru.Data.Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionZ,
                    Normal = edgeNormal,
                    Load_dir = loadDir,
                    Load = loads,
                    Load_type = Stru.Data.Loadtype.moment,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(momentZGuid)
                };
                hashOrderId++;
                result.Add(load);
            }
            // As for point loads, the identity is written back even when no axis was nonzero.
            AnalyticalSchemas.SetEntity(lineLoad, identity);
            extendedData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(extendedData, CreateShowElementAction(lineLoad), Resources.LoadSuccessfullyExported, localized.GetExtended(loadCounter.ToString())));
            return result;
        }

        /// <summary>
        /// Builds surface load records for one area load: forces only, one record per axis nonzero
        /// at any reference point, each with the region and one value per reference point in use.
        /// Returns null when unchanged or when no region can be built.
        /// </summary>
        private List<Stru.Data.Surface_load_type> ProcessAreaLoad(AreaLoad areaLoad)
        {
            Identity identity = AnalyticalSchemas.GetEntity<Identity>(areaLoad);
            string[] localized = { "Area Load", areaLoad.Name, areaLoad.Id.ToString() };
            ExtendedReportItemData extendedData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Area Load",
                AttributeType = areaLoad.Name,
                AttributeID = areaLoad.Id.ToString(),
                GUID = identity == null ? null : identity.Guid.ToString()
            };
            if(!ValidForExport(identity))
            {
                Report(LogEntry.General(extendedData, CreateShowElementAction(areaLoad), Resources.NoChanges, localized));
                return null;
            }
            string loadCaseGuid = GetLoadCaseGuid(areaLoad.LoadCaseName);
            Stru.Data.Load_dir_type loadDir = Stru.Data.Load_dir_type.global;
            bool projection = false;
            // The first reference point is always read; the second and third only when the element
            // reports that many. Points beyond the third are never read.
            int refPointsCount = areaLoad.NumRefPoints;
            Point_type_3d point1 = areaLoad.get_RefPoint(0).ToPoint3D(true);
            Point_type_3d area1 = areaLoad.Force1.RevitForceToSI3().ToPoint3D(false).GildByEpsilon();
            // Unused second and third points and forces stay Zero, so they never make an axis
            // count as nonzero.
            Point_type_3d point2 = Point_type_3d.Zero;
            Point_type_3d area2 = Point_type_3d.Zero;
            if(refPointsCount > 1)
            {
                point2 = areaLoad.get_RefPoint(1).ToPoint3D(true);
                area2 = areaLoad.Force2.RevitForceToSI3().ToPoint3D(false).GildByEpsilon();
            }
            Point_type_3d point3 = Point_type_3d.Zero;
            Point_type_3d area3 = Point_type_3d.Zero;
            if(refPointsCount > 2)
            {
                point3 = areaLoad.get_RefPoint(2).ToPoint3D(true);
                area3 = areaLoad.Force3.RevitForceToSI3().ToPoint3D(false).GildByEpsilon();
            }
            // The region is resolved before the identity changes; a null region logs an error and
            // leaves stored data untouched.
            Stru.Data.Region_type region = GetRegion(areaLoad);
            if(region == null)
            {
                List<string> relocalized = localized.ToList();
                relocalized.Add("There are missing geometric informations in area load object.");
                Report(LogEntry.Error(extendedData, CreateShowElementAction(areaLoad), Resources.ElementExportFailedWithError, relocalized.ToArray()));
                return null;
            }
            Stru.Data.Modification_type actionType = Stru.Data.Modification_type.modified;
            if(identity == null)
            {
                actionType = Stru.Data.Modification_type.inserted;
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
                identity.HasChanged = false;
            // Passing true creates only the three force keys, since area loads never emit moment
            // records.
            SetLoadComponentGuids(ref identity, true);
            List<Stru.Data.Surface_load_type> result = new List<Stru.Data.Surface_load_type>();
            // Example: with NumRefPoints = 1 and converted Force1 = (0, 0, -2), only Z is valid,
            // loadCounter is 1 and the single record uses the identity GUID with one location
            // value.
            bool isXForceValid = area1.X != 0 || area2.X != 0 || area3.X != 0;
            bool isYForceValid = area1.Y != 0 || area2.Y != 0 || area3.Y != 0;
            bool isZForceValid = area1.Z != 0 || area2.Z != 0 || area3.Z != 0;
            int loadCounter = 0 + isXForceValid.ToInt() + isYForceValid.ToInt() + isZForceValid.ToInt();
            if(isXForceValid)
            {
                // The value list has one entry per reference point in use, 1 to 3, each paired
                // with its point.
                List<Location_value> loads = new List<Location_value>();
                loads.Add(new Location_value(point1, area1.X));
                if(refPointsCount > 1)
                    loads.Add(new Location_value(point2, area2.X));
                if(refPointsCount > 2)
                    loads.Add(new Location_value(point3, area3.X));
                Stru.Data.Surface_load_type load = new Stru.Data.Surface_load_type
                {
                    Region = region,
                    Direction = Statics.DirectionX,
                    Load_dir = loadDir,
                    Load = loads,
                    Load_type = Stru.Data.Loadtype.force,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceXGuid)
                };
                hashOrderId++;
                result.Add(load);
            }
            if(isYForceValid)
            {
                List<Location_value> loads = new List<Location_value>();
                loads.Add(new Location_value(point1, area1.Y));
                if(refPointsCount > 1)
                    loads.Add(new Location_value(point2, area2.Y));
                if(refPointsCount > 2)
                    loads.Add(new Location_value(point3, area3.Y));
                Stru.Data.Surface_load_type load = new Stru.Data.Surface_load_type
                {
                    Region = region,
                    Direction = Statics.DirectionY,
                    Load_dir = loadDir,
                    Load = loads,
                    Load_type = Stru.Data.Loadtype.force,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceYGuid)
                };
                hashOrderId++;
                result.Add(load);
            }
            if(isZForceValid)
            {
                List<Location_value> loads = new List<Location_value>();
                loads.Add(new Location_value(point1, area1.Z));
                if(refPointsCount > 1)
                    loads.Add(new Location_value(point2, area2.Z));
                if(refPointsCount > 2)
                    loads.Add(new Location_value(point3, area3.Z));
                Stru.Data.Surface_load_type load = new Stru.Data.Surface_load_type
                {
                    Region = region,
                    Direction = Statics.DirectionZ,
                    Load_dir = loadDir,
                    Load = loads,
                    Load_type = Stru.Data.Loadtype.force,
                    Load_projection = projection,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = identity.LastChangedDate,
                    Action = actionType,
                    Guid = loadCounter == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceZGuid)
                };
                hashOrderId++;
                result.Add(load);
            }
            // Same write-back and success report as the other kinds, with a count of 0 to 3.
            AnalyticalSchemas.SetEntity(areaLoad, identity);
            extendedData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(extendedData, CreateShowElementAction(areaLoad), Resources.LoadSuccessfullyExported, localized.GetExtended(loadCounter.ToString())));
            return result;
        }

        /// <summary>
        /// Linear search returning the GUID of the first load case whose name equals the given one
        /// by ordinal, case-sensitive comparison. If none matches, a plain Exception is thrown,
        /// which nothing in this class catches.
        /// </summary>
        private string GetLoadCaseGuid(string name)
        {
            foreach(Stru.Data.Load_case_type loadCase in loadCases)
            {
                if(loadCase.Name == name)
                    return loadCase.Guid;
            }
            throw new Exception("Missing load case.");
        }

        /// <summary>
        /// Returns the first curve whose endpoints match start and end within the
        /// InDistanceAccuracy_F tolerance, in either orientation, so a reversed curve also matches.
        /// Returns null for an empty list or when nothing matches.
        /// </summary>
        private Curve FindCurveByEndpoints(List<Curve> curves, XYZ start, XYZ end)
        {
            foreach(Curve curve in curves)
            {
                XYZ curveStart = curve.GetStart();
                XYZ curveEnd = curve.GetEnd();
                if((start.InDistanceAccuracy_F(curveStart) && end.InDistanceAccuracy_F(curveEnd)) ||
                    (start.InDistanceAccuracy_F(curveEnd) && end.InDistanceAccuracy_F(curveStart)))
                    return curve;
            }
            return null;
        }

        /// <summary>
        /// Ensures each component key holds a GUID: a key whose lookup gives an empty string gets a
        /// new GUID, and existing values are kept so GUIDs stay stable between exports. With
        /// setOnlyForceGuids true the moment keys are left as they are.
        /// </summary>
        private void SetLoadComponentGuids(ref Identity identity, bool setOnlyForceGuids = false)
        {
            if(identity.GetAdditionalData(forceXGuid) == "")
                identity.SetAdditionalData(forceXGuid, Guid.NewGuid().ToString());
            if(identity.GetAdditionalData(forceYGuid) == "")
                identity.SetAdditionalData(forceYGuid, Guid.NewGuid().ToString());
            if(identity.GetAdditionalData(forceZGuid) == "")
                identity.SetAdditionalData(forceZGuid, Guid.NewGuid().ToString());
            if(!setOnlyForceGuids)
            {
                if(identity.GetAdditionalData(momentXGuid) == "")
                    identity.SetAdditionalData(momentXGuid, Guid.NewGuid().ToString());
                if(identity.GetAdditionalData(momentYGuid) == "")
                    identity.SetAdditionalData(momentYGuid, Guid.NewGuid().ToString());
                if(identity.GetAdditionalData(momentZGuid) == "")
                    identity.SetAdditionalData(momentZGuid, Guid.NewGuid().ToString());
            }
        }

        /// <summary>
        /// Tries three sources in order and returns the first edge found: the load's own geometry,
        /// taking its first curve; the host analytical model's actual curves matched by endpoints;
        /// the host's geometry curves matched by endpoints. Returns null when none yields a curve,
        /// and directly after the second source when there is no host.
        /// </summary>
        private Stru.Data.Edge_type GetEdge(LineLoad lineLoad, XYZ startPointRevit, XYZ endPointRevit)
        {
            // datove zatizeni (z osnov)
            List<GeometryObject> curves = lineLoad.get_Geometry(new Options()).ToList();
            if(curves.Count != 0)
            {
                // Only Curve objects count; other geometry objects are ignored, and the first edge
                // that ToEdge gives for the first curve is used.
                IList<Curve> lineCurves = curves.OfType<Curve>().ToList();
                if(lineCurves.Count != 0)
                    return lineCurves[0].ToEdge()[0];
            }
            // analyticky model
            AnalyticalModel analyticalElement = lineLoad.HostElement;
            if(analyticalElement != null)
            {
                if(analyticalElement != null)
                {
                    // Matching by endpoints picks the host curve lying under the load when the
                    // host has several curves.
                    IList<Curve> analyticalCurves = analyticalElement.GetCurves(AnalyticalCurveType.ActualCurves);
                    Curve curve = FindCurveByEndpoints(analyticalCurves.ToList(), startPointRevit, endPointRevit);
                    if(curve != null)
                        return curve.ToEdge()[0];
                }
            }
            // host geometry
            if(analyticalElement == null)
                return null;
            // Last fallback reads the host element's geometry instead of its analytical curves,
            // again matched by endpoints.
            IList<Curve> hostCurves = analyticalElement.get_Geometry(new Options()).OfType<Curve>().ToList();
            Curve hostCurve = FindCurveByEndpoints(hostCurves.ToList(), startPointRevit, endPointRevit);
            if(hostCurve != null)
                return hostCurve.ToEdge()[0];

            return null;
        }

        /// <summary>
        /// Prefers the host's slab contours; otherwise builds regions from the load's own geometry
        /// curves and uses the first. Returns null when neither source gives contours.
        /// </summary>
        private Stru.Data.Region_type GetRegion(AreaLoad areaLoad)
        {
            // analyticky model
            if(areaLoad.HostElement != null)
            {
                // Only the first entry of GetSlabContours is used; an empty contour list falls
                // through to the load's own geometry.
                List<Stru.Data.Contour_type> contours = AnalyticalDataExtractor.GetSlabContours(areaLoad.HostElement)[0];
                if(contours.Count != 0)
                    return new Stru.Data.Region_type(contours);
            }
            // datove zatizeni (z osnov)
            List<Curve> curves = areaLoad.get_Geometry(new Options()).ToList().OfType<Curve>().ToList();
            if(curves.Count != 0)
            {
                // Curves are converted with ToFDEdges and grouped into regions; only the first
                // region's contours are kept.
                List<SimpleRegion> regions = SimpleRegion.GetRegions(curves.ToFDEdges());
                if(regions.Count != 0)
                {
                    List<Stru.Data.Contour_type> contours = regions[0].Contours;
                    return new Stru.Data.Region_type(contours);
                }
            }
            return null;
        }

        #endregion
    }
}
