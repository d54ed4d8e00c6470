/*
 * Imports StruXML slab foundations into Revit as footing family instances. For each element, a
 * foundation family is built from the slab outline and thickness. The contours are translated by
 * minus the slab's local position and down by the thickness, extruded by the thickness in a new
 * Generic Model family document, saved to a temporary .rfa file and loaded into the project.
 * Families are cached in existingFoundations for the importer's lifetime, so slabs with the same
 * thickness and identical contours share one family. The instance is then placed at the slab's
 * local position and tagged with the element's identity.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal class SlabFoundationImporter(ViewModel settings) : BaseImporter<FamilyInstance>(settings)
{
	private static readonly string FamilyNameTemplate = "StruXML Slab Foundation {0}";
	private static readonly string FamilySymbolName = "Slab Foundation";

	/// <summary>
	/// Numbers the created families; it starts at 0 for each importer instance and increases only
	/// when a new family is loaded.
	/// </summary>
	private int familyCnt = 0;

	/// <summary>
	/// Cache of families this importer created, searched linearly before any new family is built.
	/// </summary>
	List<FoundationData> existingFoundations = [];

	public override ImportResult Execute(List<ICommonProperties> struXmlElements)
	{
		return new ImportResult(struXmlElements.Select(x => Transform(x)));
	}

	private ImportResult Transform(ICommonProperties struXmlElement)
	{
		// Elements that are not slab foundations return a type error without touching the
		// document.
		if (struXmlElement.As<Sffoundation_type>() is not Sffoundation_type elementGroup)
		{
			return TypeError();
		}

		SchemaData.Identity identity = new(new Guid(struXmlElement.Guid), struXmlElement.Last_change);

		try
		{
			var (family, errorText) = GetFoundationLoadedFamily(elementGroup.Slab_part);
			// The instance uses the family's first symbol, which was activated when the family was
			// first created.
			FamilySymbol symbol = document.GetElement(family.GetFamilySymbolIds().FirstOrDefault()) as FamilySymbol;

			XYZ insertPoint = elementGroup.Slab_part.Local_pos.ToXYZ();

			FamilyInstance revitElement = document.Create.NewFamilyInstance(insertPoint, symbol, StructuralType.Footing);
			SchemaData.AnalyticalSchemas.SetEntity(revitElement, identity);

			return new(revitElement, SuccessOrWarning("Slab Foundation", identity, errorText));
		}
		catch (Exception ex)
		{
			// Any failure, including unsupported variable thickness or a failed family load,
			// becomes an error result for this element only, so the other elements still import.
			return Error("Slab Foundation", identity, ex.Message);
		}
	}

	private (Family, string) GetFoundationLoadedFamily(Slab_part_type slabPart)
	{
		string? errorText = null;

		// Exactly one thickness entry is required; zero or several entries throw, and the element
		// is reported as an error.
		if (slabPart.Thickness.Count != 1)
		{
			throw new ArgumentException("Foundations with variable thickness are not supported.");
		}

		double thickness = slabPart.Thickness.First().Val.MeterToFeet();
		// Example: if Local_pos.ToXYZ() is (10, 5, 2) and the thickness is 1, the translation is
		// (-10, -5, -3).
		Transform offsetTransform = Autodesk.Revit.DB.Transform.CreateTranslation(-slabPart.Local_pos.ToXYZ() - new XYZ(0, 0, thickness));

		CurveArrArray curveArrArray = [];
		foreach (Contour_type slabContour in slabPart.Contour)
		{
			// This is only a flag, so several contours with physical extents still produce one
			// message.
			if (slabContour.Edge.Any(e => e.Physical_extent != null))
			{
				errorText = $"Physical extent was ignored.";
			}

			CurveLoop curveLoop = slabContour.ToCurveLoop();

			curveLoop.Transform(offsetTransform);
			CurveArray curveArray = curveLoop.ToList().ToCurveArray();

			curveArrArray.Append(curveArray);
		}

		FoundationData foundationData = new()
		{
			Thickness = thickness,
			CurveArrArray = curveArrArray
		};

		// Reusing a matching family avoids building and loading another .rfa file for a repeated
		// slab shape.
		foreach (var item in existingFoundations)
		{
			if (foundationData.EqualsTo(item))
			{
				return (item.Family, errorText);
			}
		}

		string familyTemplate = CreateFoundationRfa(foundationData);
		if (!document.LoadFamily(familyTemplate, out Family family))
		{
			throw new Exception("Could not load foundation template.");
		}

		// Example: the first new family is named StruXML Slab Foundation 0 and the next StruXML
		// Slab Foundation 1.
		family.Name = string.Format(FamilyNameTemplate, familyCnt++);
		FamilySymbol symbol = document.GetElement(family.GetFamilySymbolIds().FirstOrDefault()) as FamilySymbol;
		// Revit cannot place instances of an inactive symbol, so the symbol is activated once
		// here.
		if (!symbol.IsActive)
		{
			symbol.Activate();
		}
		symbol.Name = FamilySymbolName;

		foundationData.Family = family;

		existingFoundations.Add(foundationData);

		return (foundationData.Family, errorText);
	}

	private string CreateFoundationRfa(FoundationData foundationData)
	{
		string familyTemplatePath = GetGenericFamilyTemplateFile();
		Document doc = settings.UIApplication.Application.NewFamilyDocument(familyTemplatePath);

		if (doc is null)
		{
			throw new Exception("Family creation failed.");
		}

		FamilyItemFactory factory = doc.FamilyCreate;

		// GetTempFileName creates an empty temporary file; the family is saved beside it under the
		// same name with an .rfa extension.
		string path = Path.ChangeExtension(Path.GetTempFileName(), "rfa");

		using Transaction transaction = new(doc, "CreateGenericModel");
		try
		{
			transaction.Start();

			SketchPlane sketchPlane = CreateSketchPlane(doc, XYZ.BasisZ, XYZ.Zero);
			factory.NewExtrusion(true, foundationData.CurveArrArray, sketchPlane, foundationData.Thickness);

			doc.OwnerFamily.FamilyCategory = Category.GetCategory(document, BuiltInCategory.OST_StructuralFoundation);
			transaction.Commit();

			// Saving and closing happen after the commit, so the project can load the file by its
			// path.
			doc.SaveAs(path, new SaveAsOptions() { OverwriteExistingFile = true });
			doc.Close(false);
		}
		catch (Exception ex)
		{
			// On failure, the family document is closed without saving, and the error is rethrown
			// with the original message appended.
			transaction.RollBack();
			doc.Close(false);
			throw new Exception($"Family creation failed. {ex.Message}");
		}

		return path;
	}

	private string GetGenericFamilyTemplateFile()
	{
		// A template in the add-in's common app data Families folder takes precedence over the one
		// in Revit's English family template folder.
		string addinFamilyPath = Path.Combine(Application.GetAddinCommonAppDataFolder(settings.App), "Families", "Metric Generic Model.rft");
		if (Path.Exists(addinFamilyPath))
		{
			return addinFamilyPath;
		}

		string lang = "English";
		string familyPath = Path.Combine(settings.App.FamilyTemplatePath, lang, "Metric Generic Model.rft");
		if (Path.Exists(familyPath))
		{
			return familyPath;
		}

		// The exception reports the English template path, which is the last location tried.
		throw new FileNotFoundException("Family family template file not found.", familyPath);
	}

	internal class FoundationData
	{
		public double Thickness { get; set; }
		public CurveArrArray CurveArrArray { get; set; }
		public Family Family { get; set; }

		/// <summary>
		/// The comparison is order sensitive: the same outline with its loops or curves listed in
		/// another order, or starting at a different corner, counts as different and gets its own
		/// family. Thickness is compared within the distance tolerance, and curves are compared
		/// with Curve.IsEqual.
		/// </summary>
		public bool EqualsTo(FoundationData other)
		{
			if (!PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance_Feet(other.Thickness, this.Thickness))
				return false;
			if (other.CurveArrArray.Size != CurveArrArray.Size)
				return false;
			for (int i = 0; i < CurveArrArray.Size; i++)
			{
				CurveArray crv1 = CurveArrArray[i];
				CurveArray crv2 = other.CurveArrArray[i];
				if (crv1.Size != crv2.Size)
					return false;

				for (int j = 0; j < crv1.Size; j++)
				{
					Curve curve1 = crv1[j];
					Curve curve2 = crv2[j];
					if (!curve1.IsEqual(curve2))
						return false;
				}
			}
			return true;
		}
	}
}
