/*
 * Resolves which Revit Material an imported StruXML element should get. GetMaterial looks up the
 * element's material text in the material mapping held by the settings. A mapped Revit material is
 * returned directly, while a mapping to the Default placeholder falls back to a default material
 * chosen by material class. If the element has no material text or no mapping entry matches, the
 * default concrete material is returned along with a warning message.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.Import.Interfaces;

namespace PribeDex.Interop.StruXml.Revit.Import.Services;

internal class MaterialService(ViewModel settings) : IMaterialService
{
	private static string UnmappedMaterial = "Unmapped material.";

	private readonly ViewModel settings = settings;

	public Result<Material> GetMaterial(ICommonProperties structuralElement)
	{
		string? sourceMaterialText = settings.GetStruXmlMaterialText(structuralElement);
		if (sourceMaterialText is not null)
		{
			// The first mapping entry whose text equals the source text exactly wins, so later
			// entries with the same text are never reached.
			foreach (var match in settings.MaterialMapping)
			{
				if (match.StruXmlElement.Text == sourceMaterialText)
				{
					if (match.RevitElement.Element_ is Default)
					{
						// Only Material_type entries are sorted by class; any other mapped element
						// is handled as a panel and gets the timber default.
						if (match.StruXmlElement.Element_ is Material_type )
						{
							return GetDefaultMaterial((match.StruXmlElement.Element_ as Material_type)!);
						}
						else
						{
							// Panel
							return GetDefaultTimberPanelMaterial();
						}
					}

					return match.RevitElement.Element_ as Material;
				}
			}
		}

		return (settings.DefaultConcreteMaterial.Element_ as Material, $"Missing material. Imported with default concrete material.");
	}

	public Result<Material> GetDefaultMaterial(Material_type struXmlMaterial)
	{
		// Classes are tested in the order concrete, steel, timber. A recognised class with no
		// configured default returns the UnmappedMaterial text instead of falling back, while an
		// unrecognised class gets the concrete default plus a warning.
		if (struXmlMaterial.IsConcrete())
		{
			if (settings.DefaultConcreteMaterial.Element_ is Material defConcMat)
			{
				return defConcMat;
			}

			return UnmappedMaterial;
		}

		if (struXmlMaterial.IsSteel())
		{
			if (settings.DefaultSteelMaterial.Element_ is Material defSteelMat)
			{
				return defSteelMat;
			}

			return UnmappedMaterial;
		}

		if (struXmlMaterial.IsTimber())
		{
			if (settings.DefaultTimberMaterial.Element_ is Material defTimberMat)
			{
				return defTimberMat;
			}

			return UnmappedMaterial;
		}

		if (settings.DefaultConcreteMaterial.Element_ is Material defMat)
		{
			return (defMat, $"Unhandled material class. Imported with default concrete material.");
		}

		return UnmappedMaterial;
	}

	public Result<Material> GetDefaultTimberPanelMaterial()
	{
		if (settings.DefaultTimberMaterial.Element_ is Material defTimberMat)
		{
			return defTimberMat;
		}

		return UnmappedMaterial;
	}
}
