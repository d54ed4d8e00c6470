/*
 * Converts Revit analytical members into StruXml beam bar records. Execute sends each element
 * through Transform and merges the per-element results, so a rejected element adds only a log
 * entry and the rest are still exported.
 */
using System.Collections.Generic;
using System.Linq;
using _Revit = Autodesk.Revit.DB;
using _Structure = Autodesk.Revit.DB.Structure;
using _Data = PribeDex.Interop.StruXml.Data;
using _Export = PribeDex.Interop.StruXml.Revit.Export;
using _SchemaData = PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export
{
	internal class BeamExporter : BarExporter
	{
		public BeamExporter(ViewModel settings) : base(settings) 
		{ }

		public ExportResult<_Data.Bar_type> Execute(List<_Revit.Element> revitElements)
		{
			return new ExportResult<_Data.Bar_type>(revitElements.Select(x => Transform(x)).ToList());
		}

		private ExportResult<_Data.Bar_type> Transform(_Revit.Element revitElement)
		{
			_Structure.AnalyticalMember analyticalElement = revitElement.As<_Structure.AnalyticalMember>();
			// The element is not an analytical member, so no identity is available and the log
			// entry carries no GUID.
			if (analyticalElement == null) return new LogMessage(LogType.Error, "Invalid Type!");
			string warning = null;

			var identity = analyticalElement.GetIdentityDataSafe();
			var materialSection = GetMaterialAndSection(analyticalElement);
			// If the material or the section fails, the element is rejected, but its identity data
			// is still written back first.
			if (!materialSection.Item1 || !materialSection.Item2)
			{
				analyticalElement.SetUpdatedIdentityData(identity);
				return Error(revitElement, identity, "Missing or unmapped material and section!");
			}
			if (materialSection.Item1.Message != null)
				warning = materialSection.Item1.Message;
			// The section's message overwrites the material's, so at most one warning is reported.
			if (materialSection.Item2.Message != null)
				warning = materialSection.Item2.Message;

			_Revit.Curve curve = analyticalElement.GetCurve();
			if (curve is _Revit.Ellipse)
				return new LogMessage(LogType.Error, "Exporting elliptical beams is not supported yet.");

			// Only the first edge produced from the analytical curve becomes the bar axis.
			_Data.Edge_type columnAxis = curve.ToEdge().First();
			// "B" is used when the id parameter gives nothing. The element name is never used
			// here, because a non-null default is passed.
			string beamId = GetFDId(revitElement, "B");
			var barPart = GetBarPart(columnAxis, materialSection.Item2.Value, materialSection.Item1.Value, analyticalElement.CrossSectionRotation, beamId);
			var analyticalBeam = new _Data.Bar_type(true)
			{
				Last_change = identity.LastChangedDate,
				Type = _Data.Beamtype.Beam,
				Action = _Data.Modification_type.Added,
				Guid = identity.Guid.ToString()
			};
			barPart.Connectivity = GetConnectivity(analyticalElement);
			analyticalBeam.Bar_part = new List<_Data.Bar_part_type>() { barPart };
			analyticalBeam.Name = beamId;

			// Writes the identity data back to the element after the bar has been built.
			analyticalElement.SetUpdatedIdentityData(identity);
			return new ExportResult<_Data.Bar_type>(analyticalBeam, SuccessOrWarning(revitElement, identity, warning));
		}
	}
}
