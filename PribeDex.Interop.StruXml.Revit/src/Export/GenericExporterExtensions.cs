using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// What the generic exporters read from the wizard's mapping and from Revit panels and sketches.
    /// </summary>
    internal static class GenericExporterExtensions
    {
        /// <summary>The StruXML material mapped to the element's Revit material, or why there is none.</summary>
        public static Result<Material_type> GetMappedMaterial(this IEnumerable<MappingElement> mapping, AnalyticalElement element)
        {
            if (element.Document.GetElement(element.MaterialId) is not Material material) return "Missing material.";
            var mapped = mapping.FirstOrDefault(m => m.RevitElement.Text == RevitElement.GetText(material))?.StruXmlElement?.Material;
            if (mapped == null) return "Missing or unmapped material.";
            return mapped;
        }

        /// <summary>The outline of the panel (its openings are separate elements).</summary>
        public static List<CurveLoop> GetCurveLoops(this AnalyticalPanel panel) => new List<CurveLoop> { panel.GetOuterContour() };

        public static List<CurveLoop> ToCurveLoops(this CurveArrArray profile) => profile.Select(curves => curves.ToCurveLoop()).ToList();
    }
}
