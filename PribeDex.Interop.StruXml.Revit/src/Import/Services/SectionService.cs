/*
 * Picks the Revit FamilySymbol for an imported bar element, as a beam or column type depending on
 * the beam flag. GetSection looks up the bar's first StruXML section in the section mapping by its
 * text. A direct mapping returns that symbol, and a mapping to the Default placeholder selects a
 * default beam or column symbol by the section's material class. Bars with no section or no
 * matching entry get the default concrete beam or column symbol plus a warning. Wall corbel
 * sections are looked up separately by name.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.Import.Interfaces;

namespace PribeDex.Interop.StruXml.Revit.Import.Services;

internal class SectionService(ViewModel settings) : ISectionService
{
	static readonly string UnmappedSection = "Unmapped section.";

	private readonly ViewModel settings = settings;

	public Result<FamilySymbol> GetSection(ICommonProperties bar, bool beam)
	{
		var struXmlSections = settings.GetSections(bar);

		if (struXmlSections.Count > 0)
		{
			// Only the first section is used, so a bar with several sections is mapped by its
			// first one alone.
			StruXmlSection sourceSection = struXmlSections[0];

			foreach (var match in settings.SectionMapping)
			{
				if (match.StruXmlElement.Text == StruXmlElement.GetText(sourceSection))
				{
					// The mapped StruXML element is read as a StruXmlSection to get the
					// SectionType that the class check needs.
					if (match.RevitElement.Element_ is Default)
					{
						return beam
							? GetDefaultBeamSection((match.StruXmlElement.Element_ as StruXmlSection).SectionType)
							: GetDefaultColumnSection((match.StruXmlElement.Element_ as StruXmlSection).SectionType);
					}

					return match.RevitElement.Element_ as FamilySymbol;
				}
			}
		}


		// Reached when the bar has no sections or when no mapping text matches.
		return (beam ? settings.DefaultConcreteBeamSection.Element_ as FamilySymbol : settings.DefaultConcreteColumnSection.Element_ as FamilySymbol, $"Missing section. Imported with default concrete section.");
	}

	protected Result<FamilySymbol> GetDefaultBeamSection(Section_type section)
	{
		// Concrete, steel and timber are tested in that order. A recognised class with no
		// configured default gives the UnmappedSection text, while an unrecognised class uses the
		// concrete default with a warning.
		if (section.IsConcrete())
		{
			if (settings.DefaultConcreteBeamSection.Element_ is FamilySymbol defBeamFam)
			{
				return defBeamFam;
			}

			return UnmappedSection;
		}

		if (section.IsSteel())
		{
			if (settings.DefaultSteelBeamSection.Element_ is FamilySymbol defSteelBeamFam)
			{
				return defSteelBeamFam;
			}

			return UnmappedSection;
		}

		if (section.IsTimber())
		{
			if (settings.DefaultTimberBeamSection.Element_ is FamilySymbol defTimberBeamFam)
			{
				return defTimberBeamFam;
			}

			return UnmappedSection;
		}

		if (settings.DefaultConcreteBeamSection.Element_ is FamilySymbol defBeamFam2)
		{
			return (defBeamFam2, $"Unhandled section class. Imported with default concrete section.");
		}

		return UnmappedSection;
	}

	protected Result<FamilySymbol> GetDefaultColumnSection(Section_type section)
	{
		if (section.IsConcrete())
		{
			if (settings.DefaultConcreteColumnSection.Element_ is FamilySymbol defColFam)
			{
				return defColFam;
			}

			return UnmappedSection;
		}

		if (section.IsSteel())
		{
			if (settings.DefaultSteelColumnSection.Element_ is FamilySymbol defSteelColFam)
			{
				return defSteelColFam;
			}

			return UnmappedSection;
		}

		if (section.IsTimber())
		{
			if (settings.DefaultTimberColumnSection.Element_ is FamilySymbol defTimberColFam)
			{
				return defTimberColFam;
			}

			return UnmappedSection;
		}

		if (settings.DefaultConcreteColumnSection.Element_ is FamilySymbol defColFam2)
		{
			return (defColFam2, $"Unhandled section class. Imported with default concrete section.");
		}

		return UnmappedSection;
	}

	/// <summary>
	/// Matches the exact Name against the settings' wall corbel sections and takes the first hit.
	/// </summary>
	public FamilySymbol? GetWallCorbelSection(string sectionName)
	{
		return settings.wallCorbelSections.FirstOrNull(wcs => wcs.Name == sectionName);
	}
}
