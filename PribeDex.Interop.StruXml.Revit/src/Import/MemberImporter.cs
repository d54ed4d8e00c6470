/*
 * Turns StruXML bars into Revit analytical members for the role-specific importers, which differ
 * only in role, log label and class. TransformToMember builds the member from the first bar part's
 * first curve, then sets the name parameter, material, section, end releases, cross-section
 * rotation and identity, in that order. Section lookup mirrors material lookup: mapping table
 * first, then a per-class default, with beam or column defaults chosen by whether the importer is
 * the column importer. Problems along the way do not stop the import; they turn the result into a
 * warning.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Object = System.Object;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal abstract class MemberImporter : BaseImporter
{
    /// <summary>
    /// Message-only section result, used when the default slot for a section class holds no
    /// FamilySymbol.
    /// </summary>
    private static string UnmappedSection = "Unmapped section.";

    public MemberImporter(ViewModel settings) : base(settings)
    {
    }

    protected LogMessage TransformToMember(Object struXmlElement, AnalyticalStructuralRole role, string name)
    {
        Bar_type bar_type = struXmlElement.As<Bar_type>();
        if (bar_type == null)
        {
            return new LogMessage(LogType.Error, "Invalid Type!");
        }

        Identity identity = new Identity(new Guid(bar_type.Guid), bar_type.Last_change);

        List<Curve> curves = (bar_type.FirstBarPart().Curve).ToCurve();

        // Only the first curve of the first bar part defines the geometry. The member is created
        // before material and section are resolved, so it exists even when those steps produce
        // warnings.
        AnalyticalMember member = AnalyticalMember.Create(document, curves[0]);
        member.StructuralRole = role;

        // Holds a single warning text, and each later problem overwrites the earlier one. With
        // both a missing name parameter and a missing material, only the material message is
        // reported.
        string message = null;

        string NameMessage = SetStruXmlNameParameter(member, bar_type.Name);

        if (NameMessage != null) message = NameMessage;

        Result<Material> materialResult = GetMaterial(bar_type);
        if (materialResult.Message != null)
            message = materialResult.Message;
        if (materialResult.Value != null)
            member.MaterialId = materialResult.Value.Id;

        // Every importer except the column importer asks for beam defaults.
        Result<FamilySymbol> sectionResult = GetSection(bar_type, !(this is MemberColumnImporter));
        if (sectionResult.Message != null)
            message = sectionResult.Message;
        if (sectionResult.Value != null)
        {
            // An incompatible section is dropped, and its message replaces any earlier one,
            // including a default-section message from GetSection.
            if (SectionIsCompatibleWithMemberRole(sectionResult.Value))
            {
                member.SectionTypeId = sectionResult.Value.Id;
            }
            else
            {
                message = "The selected section is incompatible with the member role. The member was imported without section.";
            }
        }

        // End releases are written only for Beam and Truss bar types; other types get no release
        // settings here.
        if (bar_type.Type == Beamtype.Beam || bar_type.Type == Beamtype.Truss)
            SetBeamReleases(member, bar_type.FirstBarPart().Connectivity);

        // The StruXML rotation is applied with its sign inverted.
        member.CrossSectionRotation = -bar_type.FirstBarPart().GetRotation();

        AnalyticalSchemas.SetEntity(member, identity);

        return SuccessOrWarning(name, identity, message);
    }

    /// <summary>
    /// Returns false for elements that are not a FamilySymbol. A structural column section is
    /// refused by the beam and primary importers, and a structural framing section by the column
    /// importer; every other combination passes, including all sections for the member and none
    /// importers.
    /// </summary>
    private bool SectionIsCompatibleWithMemberRole(Element element)
    {
        if (!(element is FamilySymbol symbol))
        {
            return false;
        }

        BuiltInCategory builtInCategory = symbol.GetBuiltInCategory();

        if (builtInCategory == BuiltInCategory.OST_StructuralColumns && this is MemberBeamImporter)
        {
            return false;
        }
        if (builtInCategory == BuiltInCategory.OST_StructuralColumns && this is MemberPrimaryImporter)
        {
            return false;
        }
        if (builtInCategory == BuiltInCategory.OST_StructuralFraming && this is MemberColumnImporter)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Matches the bar's section text against the section mapping rows. A Default marker selects
    /// the class default through the beam or column variant; otherwise the mapped element is
    /// returned as a FamilySymbol, or null. If there is no section or no row matches, the concrete
    /// beam or column default is used with a warning.
    /// </summary>
    protected Result<FamilySymbol> GetSection(Bar_type bar, bool beam)
    {
        StruXmlSection section = settings.GetSection(bar);

        if (section != null)
        {
            foreach (MappingElement map in settings.SectionMapping)
            {
                if (map.StruXmlElement.Text == Common.StruXmlElement.GetText(section))
                {
                    if (map.RevitElement.Element_ is Common.Default)
                    {
                        return beam ? GetDefaultBeamSection((map.StruXmlElement.Element_ as Common.StruXmlSection).SectionType) : GetDefaultColumnSection((map.StruXmlElement.Element_ as Common.StruXmlSection).SectionType);
                    }

                    return map.RevitElement.Element_ as FamilySymbol;
                }
            }
        }

        return (
            (
                beam ?
                    settings.DefaultConcreteBeamSection.Element_ as FamilySymbol :
                    settings.DefaultConcreteColumnSection.Element_ as FamilySymbol
            ),
            "Missing section. Imported with default concrete section."
        );
    }

    /// <summary>
    /// Concrete, steel and timber each use their own beam default slot, returning the "Unmapped
    /// section." message when that slot holds no FamilySymbol. Any other class falls back to the
    /// concrete beam default with a warning.
    /// </summary>
    protected Result<FamilySymbol> GetDefaultBeamSection(Section_type section)
    {
        if (section.IsConcrete())
        {
            if (settings.DefaultConcreteBeamSection.Element_ is FamilySymbol)
                return (FamilySymbol)settings.DefaultConcreteBeamSection.Element_;

            return UnmappedSection;
        }
        else if (section.IsSteel())
        {
            if (settings.DefaultSteelBeamSection.Element_ is FamilySymbol)
                return (FamilySymbol)settings.DefaultSteelBeamSection.Element_;

            return UnmappedSection;
        }
        else if (section.IsTimber())
        {
            if (settings.DefaultTimberBeamSection.Element_ is FamilySymbol)
                return (FamilySymbol)settings.DefaultTimberBeamSection.Element_;

            return UnmappedSection;
        }

        if (settings.DefaultConcreteBeamSection.Element_ is FamilySymbol)
            return (settings.DefaultConcreteBeamSection.Element_ as FamilySymbol, "Unhandled section class. Imported with default concrete section.");

        return UnmappedSection;
    }

    /// <summary>
    /// Applies the same class rules as the beam variant, reading the column default slots instead.
    /// </summary>
    protected Result<FamilySymbol> GetDefaultColumnSection(Section_type section)
    {
        if (section.IsConcrete())
        {
            if (settings.DefaultConcreteColumnSection.Element_ is FamilySymbol)
                return (FamilySymbol)settings.DefaultConcreteColumnSection.Element_;

            return UnmappedSection;
        }
        else if (section.IsSteel())
        {
            if (settings.DefaultSteelColumnSection.Element_ is FamilySymbol)
                return (FamilySymbol)settings.DefaultSteelColumnSection.Element_;

            return UnmappedSection;
        }
        else if (section.IsTimber())
        {
            if (settings.DefaultTimberColumnSection.Element_ is FamilySymbol)
                return (FamilySymbol)settings.DefaultTimberColumnSection.Element_;

            return UnmappedSection;
        }

        if (settings.DefaultConcreteColumnSection.Element_ is FamilySymbol)
            return (settings.DefaultConcreteColumnSection.Element_ as FamilySymbol, "Unhandled section class. Imported with default concrete section.");

        return UnmappedSection;
    }

    /// <summary>
    /// A null or empty list uses Connectivity_type.Basic() at both ends, and a single entry is
    /// reused for end J, so one connectivity gives identical releases at start and end. Each end is
    /// set to UserDefined before its conditions are written. Every flag is inverted, so a true M_x
    /// leaves that component unreleased; M_x, M_y and M_z fill the three slots after the end flag,
    /// and R_x, R_y and R_z fill the last three.
    /// </summary>
    private void SetBeamReleases(AnalyticalMember analyticalMember, List<Connectivity_type> connectivities)
    {
        Connectivity_type ConnI = (connectivities == null || connectivities.Count == 0) ? Connectivity_type.Basic() : connectivities[0];
        Connectivity_type ConnJ = (connectivities == null || connectivities.Count < 2) ? ConnI : connectivities[1];

        analyticalMember.SetReleaseType(true, ReleaseType.UserDefined);
        ReleaseConditions releaseConditionsI = new ReleaseConditions(true, !ConnI.M_x, !ConnI.M_y, !ConnI.M_z, !ConnI.R_x, !ConnI.R_y, !ConnI.R_z);
        analyticalMember.SetReleaseConditions(releaseConditionsI);

        analyticalMember.SetReleaseType(false, ReleaseType.UserDefined);
        ReleaseConditions releaseConditionsJ = new ReleaseConditions(false, !ConnJ.M_x, !ConnJ.M_y, !ConnJ.M_z, !ConnJ.R_x, !ConnJ.R_y, !ConnJ.R_z);
        analyticalMember.SetReleaseConditions(releaseConditionsJ);
    }
}
