/*
 * Converts Revit point, line and area loads into StruXml load records. Each load is split into one
 * record per force or moment axis whose value is not zero. The three public Process methods walk a
 * collection, hand each element to its private converter and gather the results. Each converter
 * reads the element's stored Identity and skips the element when ValidForExport rejects it. It
 * then looks up the load case Guid, converts positions and vectors to SI, builds the records and
 * writes the updated Identity back onto the element. One counter on the instance numbers every
 * emitted record in order, across all calls made on that instance.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.RevitVersion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Depends on BaseExtractor for Report, ValidForExport and CreateShowElementAction, which are
    /// used by every converter here.
    /// </summary>
    internal class LoadExtractor : BaseExtractor
    {
        /// <summary>
        /// Load cases are matched by name in GetLoadCaseGuid; the list reference passed to the
        /// constructor is kept as is.
        /// </summary>
        private List<Load_case_type> loadCases;

        /// <summary>
        /// Running sequence number written to Hash_order_id. It starts at 0 and goes up by one for
        /// each record built, so a point load with Fz and My gets 0 and 1, and the next load starts
        /// at 2.
        /// </summary>
        private int hashOrderId;

        /// <summary>
        /// These six strings are keys into the Identity's additional data, not Guids themselves.
        /// Each key holds the Guid used for one axis component when a load splits into more than
        /// one record.
        /// </summary>
        private static readonly string forceXGuid = "ForceXGuid";

        private static readonly string forceYGuid = "ForceYGuid";

        private static readonly string forceZGuid = "ForceZGuid";

        private static readonly string momentXGuid = "MomentXGuid";

        private static readonly string momentYGuid = "MomentYGuid";

        private static readonly string momentZGuid = "MomentZGuid";

        /// <summary>
        /// The counter is reset only here, so a single instance gives unique, increasing order ids
        /// over all three Process calls.
        /// </summary>
        public LoadExtractor(BaseExtractorParams baseParams, List<Load_case_type> loadCases)
            : base(baseParams)
        {
            this.loadCases = loadCases;
            hashOrderId = 0;
        }

        /// <summary>
        /// Returns every record from every exportable point load in collection order; an empty
        /// collection gives an empty list.
        /// </summary>
        public List<Point_load_type> ProcessPointLoads(IEnumerable<PointLoad> collection)
        {
            List<Point_load_type> loads = new List<Point_load_type>();
            {
                // A null result from the converter means the element was skipped or failed and
                // adds nothing.
                foreach (PointLoad pointLoad in collection)
                {
                    List<Point_load_type> exported = ProcessPointLoad(pointLoad);
                    if (exported != null)
                    {
                        loads.AddRange(exported);
                    }
                    // Called once per element whether it was exported, skipped or failed. If
                    // GetLoadCaseGuid throws inside the converter, the exception leaves this loop
                    // and no list is returned.
                    Report(1.0);
                }
                return loads;
            }
        }

        /// <summary>
        /// Same pattern as ProcessPointLoads: one converter call and one Report(1.0) per line load,
        /// and null results are dropped.
        /// </summary>
        public List<Line_load_type> ProcessLineLoads(IEnumerable<LineLoad> collection)
        {
            List<Line_load_type> loads = new List<Line_load_type>();
            {
                foreach (LineLoad lineLoad in collection)
                {
                    List<Line_load_type> exported = ProcessLineLoad(lineLoad);
                    if (exported != null)
                    {
                        loads.AddRange(exported);
                    }
                    Report(1.0);
                }
                return loads;
            }
        }

        /// <summary>
        /// Same pattern for area loads, producing surface load records.
        /// </summary>
        public List<Surface_load_type> ProcessAreaLoads(IEnumerable<AreaLoad> collection)
        {
            List<Surface_load_type> loads = new List<Surface_load_type>();
            {
                foreach (AreaLoad areaLoad in collection)
                {
                    List<Surface_load_type> exported = ProcessAreaLoad(areaLoad);
                    if (exported != null)
                    {
                        loads.AddRange(exported);
                    }
                    Report(1.0);
                }
                return loads;
            }
        }

        /// <summary>
        /// Returns null when the element is skipped as unchanged. Otherwise it returns 0 to 6
        /// records: forces X, Y, Z, then moments X, Y, Z, each only when that component is not
        /// zero.
        /// </summary>
        private List<Point_load_type> ProcessPointLoad(PointLoad pointLoad)
        {
            // A null entity means the element has never been exported. It is still passed to
            // ValidForExport, and later a new Identity is created for it.
            Identity entity = AnalyticalSchemas.GetEntity<Identity>(pointLoad);
            string[] tokens = new string[3] { "Point Load", pointLoad.Name, pointLoad.Id.ToString() };
            ExtendedReportItemData entry = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Point Load",
                AttributeType = pointLoad.Name,
                AttributeID = pointLoad.Id.ToString(),
                GUID = entity?.Guid.ToString()
            };
            // Rejected elements are logged with the NoChanges message and keep their stored
            // Identity untouched.
            if (!ValidForExport(entity))
            {
                Report(LogEntry.General(entry, CreateShowElementAction(pointLoad), Resources.NoChanges, tokens));
                return null;
            }
            // Throws when no load case has this exact name, so the method gives no result rather
            // than records without a case.
            string loadCaseGuid = GetLoadCaseGuid(pointLoad.LoadCaseName);
            // Positions are converted to meters here. The vectors below come from UnitConverter
            // already in SI, so they use convertToMeters: false.
            Point_type_3d position = pointLoad.Point.ToPoint3D(convertToMeters: true);
            // The check compares the exact runtime type with AnalyticalModel, so a host of any
            // other type, derived types included, leaves the position as the load point alone.
            if (pointLoad.HostElement != null && pointLoad.HostElement.GetType() == typeof(AnalyticalModel))
            {
                try
                {
                    Point_type_3d hostPoint = (pointLoad.HostElement as Element as AnalyticalModel).GetPoint().ToPoint3D(convertToMeters: true);
                    // The host's analytical point is added to the load point as a vector. When
                    // GetPoint throws InapplicableDataException, the position keeps the plain load
                    // point.
                    position += hostPoint;
                }
                catch (InapplicableDataException)
                {
                }
            }
            // Each vector component is later tested against exactly 0.0 to decide whether it
            // becomes a record.
            Point_type_3d force = UnitConverter.RevitForceToSI1(pointLoad.ForceVector).ToPoint3D(convertToMeters: false).GildByEpsilon();
            Point_type_3d moment = UnitConverter.RevitMomentToSI1(pointLoad.MomentVector).ToPoint3D(convertToMeters: false).GildByEpsilon();
            // New elements are marked Added with a fresh Guid and the current time. Elements that
            // already have an Identity are marked Modified and keep their Guid and
            // LastChangedDate.
            Modification_type action = Modification_type.Modified;
            if (entity == null)
            {
                action = Modification_type.Added;
                entity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                // The flag is cleared on the identity that SetEntity writes back at the end of
                // this method.
                entity.HasChanged = false;
            }
            // Fills any missing per-axis Guid keys. Keys that are already stored keep their
            // values, so a component keeps the same Guid on every export once the Identity has
            // been saved.
            SetLoadComponentGuids(ref entity);
            List<Point_load_type> list = new List<Point_load_type>();
            string comments = GetLoadComments(pointLoad);
            // Zero tests on the converted vectors; each true flag produces exactly one record
            // below.
            bool hasForceX = force.X != 0.0;
            bool hasForceY = force.Y != 0.0;
            bool hasForceZ = force.Z != 0.0;
            bool hasMomentX = moment.X != 0.0;
            bool hasMomentY = moment.Y != 0.0;
            bool hasMomentZ = moment.Z != 0.0;
            // With exactly one non-zero component, that record takes the element's own Guid. With
            // two or more, each record takes its per-axis Guid from additional data, e.g. Fz and
            // Mx give the ForceZGuid and MomentXGuid values. With zero components, no records are
            // built, yet the element is still stored and reported as exported with a count of 0.
            int componentCount = hasForceX.ToInt() + hasForceY.ToInt() + hasForceZ.ToInt() + hasMomentX.ToInt() + hasMomentY.ToInt() + hasMomentZ.ToInt();
            if (hasForceX)
            {
                // All records of one element share the position, load case, change date, action
                // and comment; they differ only in direction, type, value, order id and Guid.
                Point_load_type forceXLoad = new Point_load_type
                {
                    Direction = Statics.DirectionX,
                    Load = new Location_value(position, force.X),
                    Load_type = Force_load_type.Force,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(forceXGuid)),
                    Comment = comments
                };
                // Incremented right after use, so the next record built anywhere in this instance
                // gets the next number.
                hashOrderId++;
                list.Add(forceXLoad);
            }
            if (hasForceY)
            {
                Point_load_type forceYLoad = new Point_load_type
                {
                    Direction = Statics.DirectionY,
                    Load = new Location_value(position, force.Y),
                    Load_type = Force_load_type.Force,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(forceYGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(forceYLoad);
            }
            if (hasForceZ)
            {
                Point_load_type forceZLoad = new Point_load_type
                {
                    Direction = Statics.DirectionZ,
                    Load = new Location_value(position, force.Z),
                    Load_type = Force_load_type.Force,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(forceZGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(forceZLoad);
            }
            if (hasMomentX)
            {
                // Moments reuse the axis direction constants and differ from forces only in
                // Load_type and Guid key.
                Point_load_type momentXLoad = new Point_load_type
                {
                    Direction = Statics.DirectionX,
                    Load = new Location_value(position, moment.X),
                    Load_type = Force_load_type.Moment,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(momentXGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(momentXLoad);
            }
            if (hasMomentY)
            {
                Point_load_type momentYLoad = new Point_load_type
                {
                    Direction = Statics.DirectionY,
                    Load = new Location_value(position, moment.Y),
                    Load_type = Force_load_type.Moment,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(momentYGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(momentYLoad);
            }
            if (hasMomentZ)
            {
                Point_load_type momentZLoad = new Point_load_type
                {
                    Direction = Statics.DirectionZ,
                    Load = new Location_value(position, moment.Z),
                    Load_type = Force_load_type.Moment,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(momentZGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(momentZLoad);
            }
            // Written only after all records are built; on the skip path the element's Identity is
            // not changed.
            AnalyticalSchemas.SetEntity(pointLoad, entity);
            entry.AttributeOperation = ExtendedReportItemData.Exported;
            // The success message gets the number of records as an extra token after the kind,
            // name and id tokens.
            Report(LogEntry.Success(entry, CreateShowElementAction(pointLoad), Resources.LoadSuccessfullyExported, tokens.GetExtended(componentCount.ToString())));
            return list;
        }

        /// <summary>
        /// Like ProcessPointLoad, but each axis gives a record holding two values, one at the start
        /// point and one at the end point. It also needs an edge, and it returns null with an error
        /// entry when no edge can be found.
        /// </summary>
        private List<Line_load_type> ProcessLineLoad(LineLoad lineLoad)
        {
            Identity entity = AnalyticalSchemas.GetEntity<Identity>(lineLoad);
            string[] tokens = new string[3] { "Line Load", lineLoad.Name, lineLoad.Id.ToString() };
            ExtendedReportItemData entry = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Line Load",
                AttributeType = lineLoad.Name,
                AttributeID = lineLoad.Id.ToString(),
                GUID = entity?.Guid.ToString()
            };
            // Rejected elements are logged with NoChanges and return null before any geometry or
            // load case lookup.
            if (!ValidForExport(entity))
            {
                Report(LogEntry.General(entry, CreateShowElementAction(lineLoad), Resources.NoChanges, tokens));
                return null;
            }
            // Throws when the load case name has no match in loadCases.
            string loadCaseGuid = GetLoadCaseGuid(lineLoad.LoadCaseName);
            // Every line record is written with the global load direction; projection comes from
            // the element's IsProjected.
            Load_dir_type loadDir = Load_dir_type._global;
            bool isProjected = lineLoad.IsProjected;
            XYZ startPoint = lineLoad.StartPoint;
            XYZ endPoint = lineLoad.EndPoint;
            // Start and end are converted to meters for the values. The raw Revit points are kept
            // for GetEdge, which matches curves in Revit units.
            Point_type_3d start = startPoint.ToPoint3D(convertToMeters: true);
            Point_type_3d end = endPoint.ToPoint3D(convertToMeters: true);
            // Start and end vectors go through the line-load conversions; end 1 belongs with the
            // start point and end 2 with the end point.
            Point_type_3d force1 = UnitConverter.RevitForceToSI2(lineLoad.ForceVector1).ToPoint3D(convertToMeters: false).GildByEpsilon();
            Point_type_3d force2 = UnitConverter.RevitForceToSI2(lineLoad.ForceVector2).ToPoint3D(convertToMeters: false).GildByEpsilon();
            Point_type_3d moment1 = UnitConverter.RevitMomentToSI2(lineLoad.MomentVector1).ToPoint3D(convertToMeters: false).GildByEpsilon();
            Point_type_3d moment2 = UnitConverter.RevitMomentToSI2(lineLoad.MomentVector2).ToPoint3D(convertToMeters: false).GildByEpsilon();
            // Edge lookup comes before any Identity change, so a line load that fails here keeps
            // its stored state and is not written back.
            Edge_type edge = GetEdge(lineLoad, startPoint, endPoint);
            if (edge == null)
            {
                // Adds a fixed message to the usual kind, name and id tokens for the error entry.
                List<string> errorTokens = tokens.ToList();
                errorTokens.Add("There are missing geometric informations in line load object.");
                Report(LogEntry.Error(entry, CreateShowElementAction(lineLoad), Resources.ElementExportFailedWithError, errorTokens.ToArray()));
                return null;
            }
            // Arc edges use the normal stored on the edge. Other edges use GetSimpleNormalVector
            // of the unit vector from start to end.
            Point_type_3d normal = (edge.Type == Edgetype.Arc) ? edge.Normal : (end - start).Normalized().GetSimpleNormalVector();
            Modification_type action = Modification_type.Modified;
            if (entity == null)
            {
                action = Modification_type.Added;
                entity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                entity.HasChanged = false;
            }
            // Line loads may carry moments, so all six per-axis keys are filled.
            SetLoadComponentGuids(ref entity);
            List<Line_load_type> list = new List<Line_load_type>();
            string comments = GetLoadComments(lineLoad);
            // An axis counts when either end is not zero, and then both end values are written.
            // For example, force1.Z = -5 and force2.Z = 0 give the values (start, -5) and (end,
            // 0).
            bool hasForceX = force1.X != 0.0 || force2.X != 0.0;
            bool hasForceY = force1.Y != 0.0 || force2.Y != 0.0;
            bool hasForceZ = force1.Z != 0.0 || force2.Z != 0.0;
            bool hasMomentX = moment1.X != 0.0 || moment2.X != 0.0;
            bool hasMomentY = moment1.Y != 0.0 || moment2.Y != 0.0;
            bool hasMomentZ = moment1.Z != 0.0 || moment2.Z != 0.0;
            int componentCount = hasForceX.ToInt() + hasForceY.ToInt() + hasForceZ.ToInt() + hasMomentX.ToInt() + hasMomentY.ToInt() + hasMomentZ.ToInt();
            if (hasForceX)
            {
                // Values are always in start, end order, matching start, force1 and end, force2.
                List<Location_value> forceXValues = new List<Location_value>
                {
                    new Location_value(start, force1.X),
                    new Location_value(end, force2.X)
                };
                // The same edge, normal, direction mode and projection flag go on every record of
                // this element.
                Line_load_type forceXLoad = new Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionX,
                    Normal = normal,
                    Load_dir = loadDir,
                    Load = forceXValues,
                    Load_type = Force_load_type.Force,
                    Load_projection = isProjected,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(forceXGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(forceXLoad);
            }
            if (hasForceY)
            {
                List<Location_value> forceYValues = new List<Location_value>
                {
                    new Location_value(start, force1.Y),
                    new Location_value(end, force2.Y)
                };
                Line_load_type forceYLoad = new Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionY,
                    Normal = normal,
                    Load_dir = loadDir,
                    Load = forceYValues,
                    Load_type = Force_load_type.Force,
                    Load_projection = isProjected,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(forceYGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(forceYLoad);
            }
            if (hasForceZ)
            {
                List<Location_value> forceZValues = new List<Location_value>
                {
                    new Location_value(start, force1.Z),
                    new Location_value(end, force2.Z)
                };
                Line_load_type forceZLoad = new Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionZ,
                    Normal = normal,
                    Load_dir = loadDir,
                    Load = forceZValues,
                    Load_type = Force_load_type.Force,
                    Load_projection = isProjected,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(forceZGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(forceZLoad);
            }
            if (hasMomentX)
            {
                List<Location_value> momentXValues = new List<Location_value>
                {
                    new Location_value(start, moment1.X),
                    new Location_value(end, moment2.X)
                };
                Line_load_type momentXLoad = new Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionX,
                    Normal = normal,
                    Load_dir = loadDir,
                    Load = momentXValues,
                    Load_type = Force_load_type.Moment,
                    Load_projection = isProjected,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(momentXGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(momentXLoad);
            }
            if (hasMomentY)
            {
                List<Location_value> momentYValues = new List<Location_value>
                {
                    new Location_value(start, moment1.Y),
                    new Location_value(end, moment2.Y)
                };
                Line_load_type momentYLoad = new Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionY,
                    Normal = normal,
                    Load_dir = loadDir,
                    Load = momentYValues,
                    Load_type = Force_load_type.Moment,
                    Load_projection = isProjected,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(momentYGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(momentYLoad);
            }
            if (hasMomentZ)
            {
                List<Location_value> momentZValues = new List<Location_value>
                {
                    new Location_value(start, moment1.Z),
                    new Location_value(end, moment2.Z)
                };
                Line_load_type momentZLoad = new Line_load_type
                {
                    Edge = edge,
                    Direction = Statics.DirectionZ,
                    Normal = normal,
                    Load_dir = loadDir,
                    Load = momentZValues,
                    Load_type = Force_load_type.Moment,
                    Load_projection = isProjected,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(momentZGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(momentZLoad);
            }
            // The stored Identity now holds the per-axis Guid keys used by the records above.
            AnalyticalSchemas.SetEntity(lineLoad, entity);
            entry.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(entry, CreateShowElementAction(lineLoad), Resources.LoadSuccessfullyExported, tokens.GetExtended(componentCount.ToString())));
            return list;
        }

        /// <summary>
        /// Builds surface load records for force axes only; moment vectors of the area load are not
        /// read. Each record carries one value per reference point, from one to three, all over the
        /// same region.
        /// </summary>
        private List<Surface_load_type> ProcessAreaLoad(AreaLoad areaLoad)
        {
            Identity entity = AnalyticalSchemas.GetEntity<Identity>(areaLoad);
            string[] tokens = new string[3] { "Area Load", areaLoad.Name, areaLoad.Id.ToString() };
            ExtendedReportItemData entry = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Area Load",
                AttributeType = areaLoad.Name,
                AttributeID = areaLoad.Id.ToString(),
                GUID = entity?.Guid.ToString()
            };
            if (!ValidForExport(entity))
            {
                Report(LogEntry.General(entry, CreateShowElementAction(areaLoad), Resources.NoChanges, tokens));
                return null;
            }
            string loadCaseGuid = GetLoadCaseGuid(areaLoad.LoadCaseName);
            // Projection is always false for area records.
            bool isProjected = false;
            // The reference point count controls which of the second and third points and vectors
            // are read and added to the value lists.
            int numRefPoints = areaLoad.NumRefPoints;
            // Reference point 0 and ForceVector1 are read without a count check.
            Point_type_3d point1 = areaLoad.GetRefPoint(0).ToPoint3D(convertToMeters: true);
            Point_type_3d force1 = UnitConverter.RevitForceToSI3(areaLoad.ForceVector1).ToPoint3D(convertToMeters: false).GildByEpsilon();
            Point_type_3d point2 = Point_type_3d.NullVector;
            Point_type_3d force2 = Point_type_3d.NullVector;
            // When the count is 1 or less, point2 and force2 keep NullVector and are never added
            // to a value list.
            if (numRefPoints > 1)
            {
                point2 = areaLoad.GetRefPoint(1).ToPoint3D(convertToMeters: true);
                force2 = UnitConverter.RevitForceToSI3(areaLoad.ForceVector2).ToPoint3D(convertToMeters: false).GildByEpsilon();
            }
            Point_type_3d point3 = Point_type_3d.NullVector;
            Point_type_3d force3 = Point_type_3d.NullVector;
            if (numRefPoints > 2)
            {
                point3 = areaLoad.GetRefPoint(2).ToPoint3D(convertToMeters: true);
                force3 = UnitConverter.RevitForceToSI3(areaLoad.ForceVector3).ToPoint3D(convertToMeters: false).GildByEpsilon();
            }
            // Region lookup comes before any Identity change, so a failed lookup leaves the
            // element's stored state as it was.
            Region_type region = GetRegion(areaLoad);
            if (region == null)
            {
                List<string> errorTokens = tokens.ToList();
                errorTokens.Add("There are missing geometric informations in area load object.");
                Report(LogEntry.Error(entry, CreateShowElementAction(areaLoad), Resources.ElementExportFailedWithError, errorTokens.ToArray()));
                return null;
            }
            Modification_type action = Modification_type.Modified;
            if (entity == null)
            {
                action = Modification_type.Added;
                entity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                entity.HasChanged = false;
            }
            // Only the three force keys are filled, matching the three force checks below.
            SetLoadComponentGuids(ref entity, setOnlyForceGuids: true);
            List<Surface_load_type> list = new List<Surface_load_type>();
            string comments = GetLoadComments(areaLoad);
            // An axis counts when any of the three vectors is not zero on it.
            bool hasForceX = force1.X != 0.0 || force2.X != 0.0 || force3.X != 0.0;
            bool hasForceY = force1.Y != 0.0 || force2.Y != 0.0 || force3.Y != 0.0;
            bool hasForceZ = force1.Z != 0.0 || force2.Z != 0.0 || force3.Z != 0.0;
            // At most 3 here, so the shared-Guid case is one force axis only.
            int componentCount = hasForceX.ToInt() + hasForceY.ToInt() + hasForceZ.ToInt();
            if (hasForceX)
            {
                // The list grows to match the reference point count, e.g. 3 points give values at
                // point1, point2 and point3 in that order.
                List<Location_value> forceXValues = new List<Location_value>
                {
                    new Location_value(point1, force1.X)
                };
                if (numRefPoints > 1)
                {
                    forceXValues.Add(new Location_value(point2, force2.X));
                }
                if (numRefPoints > 2)
                {
                    forceXValues.Add(new Location_value(point3, force3.X));
                }
                Surface_load_type forceXLoad = new Surface_load_type
                {
                    Region = region,
                    Direction = Statics.DirectionX,
                    Load = forceXValues,
                    Load_type = Force_load_type.Force,
                    Load_projection = isProjected,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(forceXGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(forceXLoad);
            }
            if (hasForceY)
            {
                List<Location_value> forceYValues = new List<Location_value>
                {
                    new Location_value(point1, force1.Y)
                };
                if (numRefPoints > 1)
                {
                    forceYValues.Add(new Location_value(point2, force2.Y));
                }
                if (numRefPoints > 2)
                {
                    forceYValues.Add(new Location_value(point3, force3.Y));
                }
                Surface_load_type forceYLoad = new Surface_load_type
                {
                    Region = region,
                    Direction = Statics.DirectionY,
                    Load = forceYValues,
                    Load_type = Force_load_type.Force,
                    Load_projection = isProjected,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(forceYGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(forceYLoad);
            }
            if (hasForceZ)
            {
                List<Location_value> forceZValues = new List<Location_value>
                {
                    new Location_value(point1, force1.Z)
                };
                if (numRefPoints > 1)
                {
                    forceZValues.Add(new Location_value(point2, force2.Z));
                }
                if (numRefPoints > 2)
                {
                    forceZValues.Add(new Location_value(point3, force3.Z));
                }
                Surface_load_type forceZLoad = new Surface_load_type
                {
                    Region = region,
                    Direction = Statics.DirectionZ,
                    Load = forceZValues,
                    Load_type = Force_load_type.Force,
                    Load_projection = isProjected,
                    Hash_order_id = hashOrderId.ToString(),
                    Load_case = loadCaseGuid,
                    Last_change = entity.LastChangedDate,
                    Action = action,
                    Guid = ((componentCount == 1) ? entity.Guid.ToString() : entity.GetAdditionalData(forceZGuid)),
                    Comment = comments
                };
                hashOrderId++;
                list.Add(forceZLoad);
            }
            // Writes back the Identity holding the force Guid keys and, for new elements, the new
            // Guid.
            AnalyticalSchemas.SetEntity(areaLoad, entity);
            entry.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(entry, CreateShowElementAction(areaLoad), Resources.LoadSuccessfullyExported, tokens.GetExtended(componentCount.ToString())));
            return list;
        }

        /// <summary>
        /// Linear search with an exact, case-sensitive string comparison; when names repeat, the
        /// first case wins.
        /// </summary>
        private string GetLoadCaseGuid(string name)
        {
            foreach (Load_case_type loadCase in loadCases)
            {
                if (loadCase.Name == name)
                {
                    return loadCase.Guid;
                }
            }
            // Thrown when no case matches, including when loadCases is empty; the calling Process
            // method stops at this element.
            throw new Exception("Missing load case.");
        }

        /// <summary>
        /// Returns the first curve whose two ends lie within InDistanceAccuracy_F of the given
        /// points; an empty list or no match gives null.
        /// </summary>
        private Curve FindCurveByEndpoints(List<Curve> curves, XYZ start, XYZ end)
        {
            foreach (Curve curve in curves)
            {
                XYZ curveStart = curve.GetStart();
                XYZ curveEnd = curve.GetEnd();
                // Matches in either orientation, so a curve drawn end to start still counts.
                if ((start.InDistanceAccuracy_F(curveStart) && end.InDistanceAccuracy_F(curveEnd)) || (start.InDistanceAccuracy_F(curveEnd) && end.InDistanceAccuracy_F(curveStart)))
                {
                    return curve;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes a new Guid only under keys whose value is the empty string; existing values stay.
        /// </summary>
        private void SetLoadComponentGuids(ref Identity identity, bool setOnlyForceGuids = false)
        {
            if (identity.GetAdditionalData(forceXGuid) == "")
            {
                identity.SetAdditionalData(forceXGuid, Guid.NewGuid().ToString());
            }
            if (identity.GetAdditionalData(forceYGuid) == "")
            {
                identity.SetAdditionalData(forceYGuid, Guid.NewGuid().ToString());
            }
            if (identity.GetAdditionalData(forceZGuid) == "")
            {
                identity.SetAdditionalData(forceZGuid, Guid.NewGuid().ToString());
            }
            // Area loads pass true and get no moment keys.
            if (!setOnlyForceGuids)
            {
                if (identity.GetAdditionalData(momentXGuid) == "")
                {
                    identity.SetAdditionalData(momentXGuid, Guid.NewGuid().ToString());
                }
                if (identity.GetAdditionalData(momentYGuid) == "")
                {
                    identity.SetAdditionalData(momentYGuid, Guid.NewGuid().ToString());
                }
                if (identity.GetAdditionalData(momentZGuid) == "")
                {
                    identity.SetAdditionalData(momentZGuid, Guid.NewGuid().ToString());
                }
            }
        }

        /// <summary>
        /// Tries three sources in order and returns the first edge found. First comes the load's
        /// own curve geometry, then the host's raw analytical curves, then the host's geometry
        /// curves. The last two match by endpoints.
        /// </summary>
        private Edge_type GetEdge(LineLoad lineLoad, XYZ startPointRevit, XYZ endPointRevit)
        {
            // When the load's geometry has any Curve, the first curve is used without checking its
            // endpoints.
            List<GeometryObject> geometry = lineLoad.get_Geometry(new Options()).ToList();
            if (geometry.Count != 0)
            {
                List<Curve> curves = geometry.OfType<Curve>().ToList();
                if (curves.Count != 0)
                {
                    // Only the first edge that ToEdge produces is used.
                    return curves[0].ToEdge()[0];
                }
            }
            // Null when there is no host or it is not an AnalyticalModel; the as casts do not
            // throw.
            AnalyticalModel hostElement = lineLoad.HostElement as Element as AnalyticalModel;
            if (hostElement != null)
            {
                // Raw analytical curves of the host are searched for one whose ends match the
                // load's start and end.
                List<Curve> analyticalCurves = hostElement.GetCurves(AnalyticalCurveType.RawCurves).ToList();
                Curve curve = FindCurveByEndpoints(analyticalCurves.ToList(), startPointRevit, endPointRevit);
                if (curve != null)
                {
                    return curve.ToEdge()[0];
                }
            }
            // Without a host, the load's own geometry was the only source, so lookup ends here.
            if (hostElement == null)
            {
                return null;
            }
            // Last source: Curve objects taken directly from the host's geometry, matched by
            // endpoints as before.
            List<Curve> geometryCurves = hostElement.get_Geometry(new Options()).OfType<Curve>().ToList();
            Curve geometryCurve = FindCurveByEndpoints(geometryCurves.ToList(), startPointRevit, endPointRevit);
            if (geometryCurve != null)
            {
                return geometryCurve.ToEdge()[0];
            }
            return null;
        }

        /// <summary>
        /// Prefers the host's slab contours and falls back to regions built from the load's own
        /// curve geometry. Returns null when neither gives anything.
        /// </summary>
        private Region_type GetRegion(AreaLoad areaLoad)
        {
            // A host of any type goes to GetSlabContours after being cast with as to
            // AnalyticalModel.
            if (areaLoad.HostElement != null)
            {
                // Only the first item of the GetSlabContours result is used as the contour list.
                List<Contour_type> contours = AnalyticalDataExtractor.GetSlabContours(areaLoad.HostElement as Element as AnalyticalModel)[0];
                if (contours.Count != 0)
                {
                    // An empty contour list falls through to the load's own geometry.
                    return new Region_type(contours);
                }
            }
            // Only the Curve objects in the load's own geometry are used as boundary input.
            List<Curve> boundaryCurves = areaLoad.get_Geometry(new Options()).ToList().OfType<Curve>().ToList();
            if (boundaryCurves.Count != 0)
            {
                // Curves become edges through ToFDEdges and are grouped into regions; only the
                // contours of the first region are kept.
                List<SimpleRegion> regions = SimpleRegion.GetRegions(boundaryCurves.ToFDEdges());
                if (regions.Count != 0)
                {
                    return new Region_type(regions[0].Contours);
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the element's "Comments" parameter and always returns a string: the parameter
        /// text, else its value string, else empty.
        /// </summary>
        private string GetLoadComments(Element element)
        {
            Parameter parameter = element.LookupParameter("Comments");
            if (parameter == null)
            {
                return "";
            }
            // AsString is tried first; AsValueString is used only when it gives null.
            string comment = parameter.AsString();
            if (comment == null)
            {
                comment = parameter.AsValueString();
            }
            // A missing parameter and a parameter with no value both give the empty string.
            if (comment == null)
            {
                return "";
            }
            return comment;
        }
    }
}
