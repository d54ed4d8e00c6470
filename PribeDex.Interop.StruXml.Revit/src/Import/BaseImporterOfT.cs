/*
 * Shared base for importers that turn StruXML elements into Revit elements of type T. Each
 * subclass implements Execute and reads the document and options from the ViewModel passed to the
 * constructor. Static helpers build log messages, and ImportResult collects the created elements
 * and log entries and merges them across records. Further helpers copy StruXML metadata onto
 * elements as shared text parameters and compute corbel geometry from base columns and walls
 * looked up in the imported database.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal abstract class BaseImporter<T> where T : Element
{
    /// <summary>
    /// Pairs the Revit elements created with the log entries produced, so one record or a whole
    /// batch can be returned through the same type.
    /// </summary>
    public class ImportResult
    {
        public List<T> Elements = [];
        public List<LogMessage> Log = [];

        public ImportResult()
        {
        }

        public ImportResult(LogMessage message)
        {
            Log.Add(message);
        }

        public ImportResult(T element, LogMessage message)
        {
            Elements.Add(element);
            Log.Add(message);
        }

        /// <summary>
        /// Concatenates the elements and the logs of all results in order; enumerating results here
        /// is what runs any lazy per-record work.
        /// </summary>
        public ImportResult(IEnumerable<ImportResult> results)
        {
            foreach (var result in results)
            {
                Elements.AddRange(result.Elements);
                Log.AddRange(result.Log);
            }
        }

        public ImportResult(T element)
        {
            Elements.Add(element);
        }

        /// <summary>
        /// Lets a method that returns ImportResult return Error, Warning or TypeError directly.
        /// </summary>
        public static implicit operator ImportResult(LogMessage message)
        {
            return new ImportResult(message);
        }
    }

    protected ViewModel settings;
    /// <summary>
    /// Set from settings.Document at construction; derived constructors may assign it again.
    /// </summary>
    protected Document document;

    private readonly ParamHandler paramHandler;

    public abstract ImportResult Execute(List<ICommonProperties> struXmlElements);

    protected BaseImporter(ViewModel settings)
    {
        this.settings = settings;
        document = settings.Document;
        paramHandler = new ParamHandler(settings.UIApplication);
    }

    protected static LogMessage Success(string name, Identity identity)
    {
        return new LogMessage(LogType.Success, name + "; " + identity.Guid + "; imported.", identity.Guid.ToString());
    }

    /// <summary>
    /// A null or empty message is replaced with the generic "Some properties are not imported."
    /// text.
    /// </summary>
    protected static LogMessage Warning(string name, Identity identity, string message)
    {
        if (message == null || message == "")
        {
            return new LogMessage(LogType.Warning, name + "; " + identity.Guid + "; Some properties are not imported.", identity.Guid.ToString());
        }

        return new LogMessage(LogType.Warning, name + "; " + identity.Guid + "; " + message, identity.Guid.ToString());
    }

    /// <summary>
    /// Only null selects Success; an empty string still yields a Warning, which then shows the
    /// generic text.
    /// </summary>
    protected static LogMessage SuccessOrWarning(string name, Identity identity, string message)
    {
        if (message != null)
        {
            return Warning(name, identity, message);
        }

        return Success(name, identity);
    }

    /// <summary>
    /// Used when no identity is known, so the message has no Guid field and the Guid argument is
    /// null.
    /// </summary>
    protected static LogMessage Error(string name, string message)
    {
        if (message == null || message == "")
        {
            return new LogMessage(LogType.Error, name + "; Something went wrong!", null);
        }

        return new LogMessage(LogType.Error, name + "; " + message, null);
    }

    protected static LogMessage Error(string name, Identity identity, string message)
    {
        if (message == null || message == "")
        {
            return new LogMessage(LogType.Error, name + "; " + identity.Guid + "; Something went wrong!", identity.Guid.ToString());
        }

        return new LogMessage(LogType.Error, name + "; " + identity.Guid + "; " + message, identity.Guid.ToString());
    }

    protected static LogMessage TypeError()
    {
        return new LogMessage(LogType.Error, "Invalid Type!", null);
    }

    /// <summary>
    /// Throws instead of returning null, so callers need no null checks and a failure aborts their
    /// record.
    /// </summary>
    protected static SketchPlane CreateSketchPlane(Document familyDocument, XYZ normal, XYZ origin)
    {
        var geomPlane = Plane.CreateByNormalAndOrigin(normal, origin);
        if (geomPlane == null)
        {
            throw new Exception("Creating geometry plane failed.");
        }

        var plane = SketchPlane.Create(familyDocument, geomPlane);

        if (plane == null)
        {
            throw new Exception("Creating sketch plane failed.");
        }

        return plane;
    }

    /// <summary>
    /// For each entry it creates a shared text parameter named after the key in the "StruXML" group
    /// and binds it to the element's category under Identity Data. It then writes the value when
    /// the element exposes that parameter. The first exception stops the loop and returns false,
    /// and values already written stay set.
    /// </summary>
    protected bool AttachParameters(Element element, Dictionary<string, string> parameters)
    {
        try
        {
            foreach (var parameter in parameters)
            {
                const string groupName = "StruXML";
                var ed = paramHandler.RawCreateSharedParameter(parameter.Key, parameter.Key, groupName, SpecTypeId.String.Text, true, false);
                paramHandler.BindParameter(ed, [element.Category.BuiltInCategory], GroupTypeId.IdentityData);
                element.LookupParameter(parameter.Key)?.Set(parameter.Value);
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Builds the StruXML metadata as name/value text. Guid, Type and Name are always present and
    /// Material is added when known. Profile comes from section names for bars, piles and line
    /// foundations, and from thicknesses for slabs, panels and surface foundations.
    /// </summary>
    protected Dictionary<string, string> GetStruXmlParameters(ICommonProperties struXmlElement)
    {
        var parameters = new Dictionary<string, string>();
        string? material = null;
        var sections = new List<StruXmlSection>();
        if (struXmlElement is Bar_type or Pile_type or Lnfoundation_type)
        {
            material = settings.GetStruXmlMaterialText(struXmlElement);
            sections = settings.GetSections(struXmlElement);
        }
        else if (struXmlElement is Slab_type slabType)
        {
            material = settings.GetStruXmlMaterialText(struXmlElement);
            // A slab without parts gets no Profile entry, and only the first part's thicknesses
            // are used; for example, 0.2 and 0.25 give "0.2 - 0.25 [m]".
            if (slabType.Slab_part.Count != 0)
            {
                var firstSlabPart = slabType.Slab_part.First();
                var thicknesses = firstSlabPart.Thickness.Select(t => t.Val);
                parameters["StruXML Profile"] = string.Join(" - ", thicknesses) + " [m]";
            }
        }
        else if (struXmlElement is Panel_type panelType)
        {
            material = settings.GetStruXmlMaterialText(struXmlElement);
            var profileNames = settings.GetSections(struXmlElement)
                .Select(s => s.Name)
                .Distinct();
            parameters["StruXML Profile"] = string.Join(" - ", profileNames) + " " + string.Join(" - ", panelType.Thickness) + " [m]";
        }
        else if (struXmlElement is Sffoundation_type sffoundationType)
        {
            material = settings.GetStruXmlMaterialText(struXmlElement);
            var thicknesses = sffoundationType.Slab_part.Thickness.Select(t => t.Val);
            parameters["StruXML Profile"] = string.Join(" - ", thicknesses) + " [m]";
        }

        parameters["StruXML Guid"] = struXmlElement.Guid;
        parameters["StruXML Type"] = struXmlElement.GetElementType();
        parameters["StruXML Name"] = struXmlElement.GetElementName();
        if (material != null)
        {
            parameters["StruXML Material"] = material;
        }

        // sections is only filled for the bar, pile and line-foundation types, so only their
        // Profile comes from this step and carries no " [m]" suffix.
        if (sections.Count != 0)
        {
            var profileNames = sections.Select(s => s.Name).Distinct();
            parameters["StruXML Profile"] = string.Join(" - ", profileNames);
        }

        return parameters;
    }

    /// <summary>
    /// Returns null when the base column is not a bar part in the imported database or when the
    /// corbel length is near zero; otherwise the corbel is a straight line from its attachment
    /// point.
    /// </summary>
    protected Autodesk.Revit.DB.Curve? ColumnCorbelToCurve(Column_corbel_type columnCorbel)
    {
        var baseColumn = settings.ImportedDatabase.GetElement(columnCorbel.Base_column) as Bar_part_type;
        if (baseColumn == null)
        {
            return null;
        }

        // Each quadrant adds a quarter turn about Z, and unrecognised values fall back to no
        // rotation.
        double alpha = columnCorbel.Alpha switch
        {
            Quadrant.I => 0.0,
            Quadrant.II => Math.PI / 2.0,
            Quadrant.III => Math.PI,
            Quadrant.IV => 3.0 / 2.0 * Math.PI,
            _ => 0.0
        };

        // n is the column's local y rotated by alpha and m is the horizontal direction Z × n; for
        // example, local y (0,1,0) with Quadrant.II gives n = (-1,0,0) and m = (0,-1,0).
        var tr = Transform.CreateRotation(XYZ.BasisZ, alpha);
        var n = tr.OfVector(baseColumn.Localy.ToXYZ()).Normalize();
        var m = XYZ.BasisZ.CrossProduct(n);

        // Calculate the position along the base column
        var startPoint = baseColumn.Curve.Start.ToXYZ(true);
        var endPoint = baseColumn.Curve.End.ToXYZ(true);
        // Pos interpolates linearly along the column: 0 is the start, 1 the end and 0.5 the
        // midpoint.
        var positionPoint = startPoint + ((endPoint - startPoint) * columnCorbel.Pos);

        // Apply side offset (e)
        positionPoint += m * columnCorbel.E.MeterToFeet();

        // Apply top offset (d) if specified
        if (columnCorbel.DValueSpecified && (columnCorbel.D != null))
        {
            // D is applied along n only when it is flagged as specified and also has a value.
            positionPoint += n * columnCorbel.D.Value.MeterToFeet();
        }

        // Calculate the end point of the corbel
        var corbelLength = columnCorbel.L.MeterToFeet();
        // Stops before Line.CreateBound is asked for a degenerate line.
        if (StruXml.Data.Geometry.Statics.AlmostZeroByDistance_Feet(corbelLength))
        {
            return null;
        }
        var corbelEndPoint = positionPoint + (n * corbelLength);

        return Line.CreateBound(positionPoint, corbelEndPoint);
    }

    /// <summary>
    /// Returns the corbel's in-plane normal and the outward wall normal, and throws when the base
    /// wall is not a slab part in the imported database.
    /// </summary>
    protected (XYZ n, XYZ m) GetWallCorbelDirections(Wall_corbel_type wallCorbel)
    {
        var baseWall = settings.ImportedDatabase.GetElement(wallCorbel.Base_wall) as Slab_part_type;
        if (baseWall == null)
        {
            throw new Exception("Base wall not found.");
        }

        // Get the wall's normal direction
        var wallLocal = baseWall.Local_x.ToXYZ().CrossProduct(baseWall.Local_y.ToXYZ()).Normalize();
        // Positive_side false flips the wall normal to the opposite face.
        if (!wallCorbel.Positive_side)
        {
            wallLocal = -wallLocal;
        }

        // Calculate corbel orientation based on start and end points
        var corbelStart = wallCorbel.Start_point.ToXYZ(true);
        var corbelEnd = wallCorbel.End_point.ToXYZ(true);
        var corbelDirection = (corbelEnd - corbelStart).Normalize();

        // Calculate normal to the corbel direction and wall normal
        var normal = wallLocal.CrossProduct(corbelDirection).Normalize();

        // Ensure normal points upwards
        if (normal.DotProduct(XYZ.BasisZ) < 0)
        {
            normal = -normal;
        }

        return (normal, wallLocal);
    }
}
