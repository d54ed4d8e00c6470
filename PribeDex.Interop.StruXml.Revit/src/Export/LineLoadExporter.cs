/*
 * Turns Revit line loads into StruXml line loads, and splits each Revit load into one output
 * record per non-zero force or moment component. Execute sends every element through Transform.
 * Transform checks the type and curve, finds or creates the element's identity, matches the load
 * case by name, converts points, forces and moments, gets an edge from the load's own geometry or
 * its host, and emits up to six records. The hashOrderId counter inherited from LoadExporter keeps
 * growing across every element passed to the same instance, so each record gets the next order
 * number.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.RevitVersion;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export;

internal class LineLoadExporter : LoadExporter
{
    /// <summary>
    /// Transform picks the first of these load cases whose Name equals the Revit load's
    /// LoadCaseName, and writes its Guid into every record it builds.
    /// </summary>
    private List<Load_case_type> loadCases;
    /// <summary>
    /// Taken from the settings; GetEdge uses it to look up the host analytical element of a hosted
    /// load.
    /// </summary>
    private Document document;

    public LineLoadExporter(ViewModel settings, List<Load_case_type> loadCases) : base(settings)
    {
        this.loadCases = loadCases;
        document = settings.Document;
    }

    /// <summary>
    /// Returns the first edge of the load's own curve geometry. When the load has no curve and is
    /// hosted, it falls back to the curve of the host analytical element; otherwise it returns
    /// null, which Transform reports as missing geometry. Only the first curve, and only the first
    /// entry of its ToEdge result, is used.
    /// </summary>
    private Edge_type GetEdge(LineLoad lineLoad, XYZ startPointRevit, XYZ endPointRevit)
    {
        var geometryObjects = lineLoad.get_Geometry(new Options()).ToList();
        if (geometryObjects.Count != 0)
        {
            var curves = geometryObjects.OfType<Curve>().ToList();
            if (curves.Count != 0) return curves[0].ToEdge()[0];
        }

        if (lineLoad.IsHosted)
        {
            var geometryObject = document.GetElement<AnalyticalElement>(lineLoad.HostElementId)?.GetCurve();
            if (geometryObject != null) return geometryObject.ToEdge()[0];
        }

        return null;
    }

    /// <summary>
    /// Each input element yields one result, either an error message or a nested result holding
    /// that element's records, in the order of the input list.
    /// </summary>
    public BaseExporter.ExportResult<Line_load_type> Execute(List<Element> revitElements)
    {
        return new BaseExporter.ExportResult<Line_load_type>(revitElements
            .Select(x => Transform(x))
            .ToList());
    }

    private BaseExporter.ExportResult<Line_load_type> Transform(Element revitElement)
    {
        var lineLoadRevit = revitElement.As<LineLoad>();
        // An element that is not a line load becomes an error entry rather than being dropped, so
        // the output keeps one entry per input element.
        if (lineLoadRevit == null) return new LogMessage(LogType.Error, "Invalid Type!");

        if (lineLoadRevit.GetCurve() is Ellipse)
            return new LogMessage(LogType.Error, "Exporting elliptical loads is not supported yet.");

        var identity = lineLoadRevit.GetEntity<Identity>();

        // A load with no stored identity gets a fresh GUID and the current time, and is exported
        // as Added. A load that already has one keeps it, is marked Modified and has HasChanged
        // cleared.
        var modification = Modification_type.Added;
        if (identity == null)
        {
            identity = new Identity(System.Guid.NewGuid(), PribeDex.Interop.StruXmlTime.Now, false);
        }
        else
        {
            identity.HasChanged = false;
            modification = Modification_type.Modified;
        }

        var loadCase = loadCases.FirstOrNull(lc => lc.Name == lineLoadRevit.LoadCaseName);
        // This and every later error return come before SetUpdatedIdentityData, so a newly created
        // identity is not passed on for a load that fails.
        if (loadCase == null) return new LogMessage(LogType.Error, "No load case found for line load");

        // Calls SetSubpartGuid on the identity for each of the six component keys;
        // GetAdditionalData reads those keys below when a load has more than one component.
        SetLoadComponentGuids(identity);

        // Zero is cast to the enum and used as Load_dir for every record.
        Load_dir_type loadDirType = 0;

        var isProjected = lineLoadRevit.IsProjected;

        var startPointRevit = lineLoadRevit.StartPoint;
        var endPointRevit = lineLoadRevit.EndPoint;
        // Points are converted to meters here, while the force and moment vectors go through the
        // SI converters below.
        var startPoint = startPointRevit.ToPoint3D(convertToMeters: true);
        var endPoint = endPointRevit.ToPoint3D(convertToMeters: true);

        var forces1 = UnitConverter.RevitForceToSI2(lineLoadRevit.ForceVector1).ToPoint3D(false).GildByEpsilon();
        var forces2 = UnitConverter.RevitForceToSI2(lineLoadRevit.ForceVector2).ToPoint3D(false).GildByEpsilon();
        var moments1 = UnitConverter.RevitMomentToSI2(lineLoadRevit.MomentVector1).ToPoint3D(false).GildByEpsilon();
        var moments2 = UnitConverter.RevitMomentToSI2(lineLoadRevit.MomentVector2).ToPoint3D(false).GildByEpsilon();

        var edge = GetEdge(lineLoadRevit, startPointRevit, endPointRevit);
        if (edge == null) return new LogMessage(LogType.Error, "There are missing geometric informations in line load object.");

        // Arcs keep the edge's own normal. Any other edge passes the unit vector from start to end
        // to GetSimpleNormalVector; for example, start (0,0,0) and end (4,0,0) give it (1,0,0).
        var normal = edge.Type == Edgetype.Arc ? edge.Normal : (endPoint - startPoint).Normalized().GetSimpleNormalVector();

        SetLoadComponentGuids(identity);

        var results = new List<BaseExporter.ExportResult<Line_load_type>>();

        var comment = lineLoadRevit.GetParameterValue<string>("Comments");
        // A component counts as used when either end value is non-zero, so a load that is non-zero
        // at the start and zero at the end still produces a record carrying both values.
        var isForceXUsed = forces1.X != 0 || forces2.X != 0;
        var isForceYUsed = forces1.Y != 0 || forces2.Y != 0;
        var isForceZUsed = forces1.Z != 0 || forces2.Z != 0;
        var isMomentXUsed = moments1.X != 0 || moments2.X != 0;
        var isMomentYUsed = moments1.Y != 0 || moments2.Y != 0;
        var isMomentZUsed = moments1.Z != 0 || moments2.Z != 0;

        // usedCount decides each record's GUID. With exactly one component, the record reuses the
        // identity's own GUID; otherwise each record takes the entry stored under its component
        // key. For example, forces1 (0,0,-5) and forces2 (0,0,-3) with zero moments give usedCount
        // 1 and one Z force record valued -5 at the start and -3 at the end. Adding forces1.X = 2
        // gives usedCount 2 and two records that use the ForceXGuid and ForceZGuid entries. With
        // usedCount 0, no record is built.
        int usedCount = isForceXUsed.ToInt() + isForceYUsed.ToInt() + isForceZUsed.ToInt() +
            isMomentXUsed.ToInt() + isMomentYUsed.ToInt() + isMomentZUsed.ToInt();

        List<Location_value> loadValueUsed;
        Line_load_type lineLoad;

        // Each block below builds one record with the same edge, normal, load case and identity
        // data. The blocks differ only in Direction, Load_type, the chosen component values and
        // the GUID key. hashOrderId is incremented once per record, so order ids follow force X,
        // Y, Z and then moment X, Y, Z.
        if (isForceXUsed)
        {
            loadValueUsed = new List<Location_value>
            {
                new Location_value(startPoint, forces1.X),
                new Location_value(endPoint, forces2.X),
            };

            lineLoad = new Line_load_type
            {
                Edge = edge,
                Direction = Statics.DirectionX,
                Normal = normal,
                Load_dir = loadDirType,
                Load = loadValueUsed,
                Load_type = Force_load_type.Force,
                Load_projection = isProjected,
                Load_case = loadCase.Guid,
                Last_change = identity.LastChangedDate,
                Hash_order_id = (hashOrderId++).ToString(),
                Action = modification,
                Guid = usedCount == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceXGuid),
                Comment = comment
            };

            results.Add(new BaseExporter.ExportResult<Line_load_type>(lineLoad, Success(lineLoadRevit, identity)));
        }

        if (isForceYUsed)
        {
            loadValueUsed = new List<Location_value>
            {
                new Location_value(startPoint, forces1.Y),
                new Location_value(endPoint, forces2.Y),
            };

            lineLoad = new Line_load_type
            {
                Edge = edge,
                Direction = Statics.DirectionY,
                Normal = normal,
                Load_dir = loadDirType,
                Load = loadValueUsed,
                Load_type = Force_load_type.Force,
                Load_projection = isProjected,
                Load_case = loadCase.Guid,
                Last_change = identity.LastChangedDate,
                Hash_order_id = (hashOrderId++).ToString(),
                Action = modification,
                Guid = usedCount == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceYGuid),
                Comment = comment
            };

            results.Add(new BaseExporter.ExportResult<Line_load_type>(lineLoad, Success(lineLoadRevit, identity)));
        }


        if (isForceZUsed)
        {
            loadValueUsed = new List<Location_value>
            {
                new Location_value(startPoint, forces1.Z),
                new Location_value(endPoint, forces2.Z),
            };

            lineLoad = new Line_load_type
            {
                Edge = edge,
                Direction = Statics.DirectionZ,
                Normal = normal,
                Load_dir = loadDirType,
                Load = loadValueUsed,
                Load_type = Force_load_type.Force,
                Load_projection = isProjected,
                Load_case = loadCase.Guid,
                Last_change = identity.LastChangedDate,
                Hash_order_id = (hashOrderId++).ToString(),
                Action = modification,
                Guid = usedCount == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(forceZGuid),
                Comment = comment
            };

            results.Add(new BaseExporter.ExportResult<Line_load_type>(lineLoad, Success(lineLoadRevit, identity)));
        }

        // Moments reuse the same X, Y and Z directions as forces; only Load_type Moment separates
        // them from the force records.
        if (isMomentXUsed)
        {
            loadValueUsed = new List<Location_value>
            {
                new Location_value(startPoint, moments1.X),
                new Location_value(endPoint, moments2.X),
            };

            lineLoad = new Line_load_type
            {
                Edge = edge,
                Direction = Statics.DirectionX,
                Normal = normal,
                Load_dir = loadDirType,
                Load = loadValueUsed,
                Load_type = Force_load_type.Moment,
                Load_projection = isProjected,
                Load_case = loadCase.Guid,
                Last_change = identity.LastChangedDate,
                Hash_order_id = (hashOrderId++).ToString(),
                Action = modification,
                Guid = usedCount == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(momentXGuid),
                Comment = comment
            };

            results.Add(new BaseExporter.ExportResult<Line_load_type>(lineLoad, Success(lineLoadRevit, identity)));
        }

        if (isMomentYUsed)
        {
            loadValueUsed = new List<Location_value>
            {
                new Location_value(startPoint, moments1.Y),
                new Location_value(endPoint, moments2.Y),
            };

            lineLoad = new Line_load_type
            {
                Edge = edge,
                Direction = Statics.DirectionY,
                Normal = normal,
                Load_dir = loadDirType,
                Load = loadValueUsed,
                Load_type = Force_load_type.Moment,
                Load_projection = isProjected,
                Load_case = loadCase.Guid,
                Last_change = identity.LastChangedDate,
                Hash_order_id = (hashOrderId++).ToString(),
                Action = modification,
                Guid = usedCount == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(momentYGuid),
                Comment = comment
            };

            results.Add(new BaseExporter.ExportResult<Line_load_type>(lineLoad, Success(lineLoadRevit, identity)));
        }

        if (isMomentZUsed)
        {
            loadValueUsed = new List<Location_value>
            {
                new Location_value(startPoint, moments1.Z),
                new Location_value(endPoint, moments2.Z),
            };

            lineLoad = new Line_load_type
            {
                Edge = edge,
                Direction = Statics.DirectionZ,
                Normal = normal,
                Load_dir = loadDirType,
                Load = loadValueUsed,
                Load_type = Force_load_type.Moment,
                Load_projection = isProjected,
                Load_case = loadCase.Guid,
                Last_change = identity.LastChangedDate,
                Hash_order_id = (hashOrderId++).ToString(),
                Action = modification,
                Guid = usedCount == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(momentZGuid),
                Comment = comment
            };

            results.Add(new BaseExporter.ExportResult<Line_load_type>(lineLoad, Success(lineLoadRevit, identity)));
        }

        // This runs after all records are built, including when no component was used and the
        // result list is empty.
        AnalyticalSchemas.SetUpdatedIdentityData(lineLoadRevit, identity);

        // Wraps this element's per-component records into a single result, matching the
        // one-result-per-element shape of Execute.
        return new BaseExporter.ExportResult<Line_load_type>(results);
    }
}
