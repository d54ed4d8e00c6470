/*
 * Builds the bar-part pieces shared by bar exporters: a Revit analytical member's curve, local y
 * direction, mapped material and section become a Bar_part_type, and its end releases become two
 * Connectivity_type entries. Subclasses resolve material and section through
 * GetMaterialAndSection, where the section comes from the section mapping in the settings or from
 * the per-material default sections, with a message returned in place of a value when resolution
 * fails. GetBarPart then uses the resolved guids and moves geometry into the export frame through
 * the shared transformation service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Export.Mapping.Mat;
using PribeDex.Interop.StruXml.Revit.Export.Mapping.Sec;
using Autodesk.Revit.DB.Structure;

using PribeDex.Interop.StruXml.Revit.SchemaData;
using Edge = PribeDex.Interop.StruXml.Data.Edge_type;
using PribeDex.Interop.StruXml.Revit.Export.Interfaces;


namespace PribeDex.Interop.StruXml.Revit.Export;

abstract class BarExporter<T> : BaseExporter<T> 
    where T : ICommonProperties
{
    /// <summary>
    /// Supplies the transform applied to the exported curve and the orientation vector, so bar
    /// geometry and local y axis end up in the same frame.
    /// </summary>
    protected readonly ITransformationService transformationService;

    protected BarExporter(ViewModel settings, ITransformationService transformationService) : base(settings)
    {
        this.transformationService = transformationService;
    }

    protected Bar_part_type GetBarPart(Identity identity, Curve curve, Section_type section, Material_type material, XYZ yDir, string name)
    {
        // Deduplication of the additional "BarPartGuid" entry has to run before it is read on the
        // next line, so the part gets the guid as the deduplicator leaves it.
        settings.GuidDeduplicator.Deduplicate(identity, "BarPartGuid");
        string barPartGuid = identity.GetAdditionalGuid("BarPartGuid");

        Edge edge = curve.ToEdge().First();
        // The curve is transformed before conversion so the edge is already in the export frame;
        // only the first produced edge is kept.
        Edge globalEdge = curve.CreateTransformed(transformationService.Transform).ToEdge().First();

        var locallyOrientationVector = transformationService.Transform.OfVector(yDir).ToPoint3D();
        return new Bar_part_type
        {
            Name = name,
            Last_change = identity.LastChangedDate,
            Guid = barPartGuid,
            Action = Modification_type.Added,
            Complex_material = material.Guid,
            Complex_section = section.Guid,
            Ecc_calc = true,
            Eccentricity = new Eccentricity_type(true),
            Made = CheckFDMat(section),
            Curve = globalEdge,
            Localy = locallyOrientationVector,
            End = Empty_type.Empty
        };
    }

    /// <summary>
    /// Item0 gives Rolled, Item1 gives Cold_worked, and any other Fdmat code also falls back to
    /// Rolled.
    /// </summary>
    private static Steelmadetype CheckFDMat(Section_type section)
    {
        if (section.Fdmat == Fd_mat_type.Item0) return Steelmadetype.Rolled;
        if (section.Fdmat == Fd_mat_type.Item1) return Steelmadetype.Cold_worked;
        return Steelmadetype.Rolled;
    }

    protected (Result<Material_type> material, Result<Section_type> section) GetMaterialAndSection(AnalyticalMember analyticalMember)
    {
        Result<Material_type> material = settings.MaterialMapping.GetMappedMaterial(analyticalMember);
        Result<Section_type> section = GetMappedSection(analyticalMember);
        return (material, section);
    }

    /// <summary>
    /// A null material type and any name other than Concrete, Steel or Timber return a message
    /// instead of a section; for example "Steel" returns settings.DefaultSteelSection.Section, or
    /// the 'None' message when that is null.
    /// </summary>
    private Result<Section_type> GetDefaultSection(string materialType)
    {
        return materialType switch
        {
            "Concrete" => GetDefaultConcreteSection(),
            "Steel" => GetDefaultSteelSection(),
            "Timber" => GetDefaultTimberSection(),
            null => "Not enough section information.",
            _ => "Unknown material."
        };
    }

    private Result<Section_type> GetDefaultConcreteSection() => settings.DefaultConcreteSection.Section is null
        ? "Default concrete section is 'None'!"
        : settings.DefaultConcreteSection.Section;

    private Result<Section_type> GetDefaultSteelSection() => settings.DefaultSteelSection.Section is null
        ? "Default steel section is 'None'!"
        : settings.DefaultSteelSection.Section;

    private Result<Section_type> GetDefaultTimberSection() => settings.DefaultTimberSection.Section is null
        ? "Default timber section is 'None'!"
        : settings.DefaultTimberSection.Section;

    protected SectionMappingElement? GetSectionMappingElement(ElementId elementId)
    {
        return settings.SectionMapping.FirstOrNull(sm => sm.ElementIds.Contains(elementId));
    }

    /// <summary>
    /// The None and Default singletons are compared by reference before any Section null test,
    /// because a null Section leads to the default-section fallback only for a SecMapDstNew
    /// destination and to "No section mapping found." otherwise.
    /// </summary>
    private Result<Section_type> GetMappedSection(AnalyticalMember analyticalMember)
    {
        var sectionMapping = GetSectionMappingElement(analyticalMember.Id);
        if (sectionMapping is null) return "No section mapping found.";

        // No export or explicitly chosen non existing section
        if (ReferenceEquals(sectionMapping.SecMapDst, SecMapDstNone.Instance)) return "No section mapping found.";

        // Default section
        if (ReferenceEquals(sectionMapping.SecMapDst, SecMapDstDefault.Instance)) return GetDefaultSection(sectionMapping.SecMapSrc.MaterialType);

        // Export with default section in case of not supported section
        if (sectionMapping.SecMapDst is SecMapDstNew && sectionMapping.SecMapDst.Section is null)
        {
            var defaultSection = GetDefaultSection(sectionMapping.SecMapSrc.MaterialType);
            var msg = defaultSection.Message is null
                ? "Invalid section geometry. The member was exported with a default section."
                : $"Invalid section geometry. Could not export with default section: {defaultSection.Message}";
            // Both the default's value and a message are returned, so even a successful fallback
            // is reported as a warning rather than a plain success.
            return (defaultSection.Value, msg);
        }

        // Mapped section
        if (sectionMapping.SecMapDst.Section is not null) return sectionMapping.SecMapDst.Section;

        // If nothing
        return "No section mapping found.";
    }

    /// <summary>
    /// Always returns two entries, start first and end second; a node without a release condition
    /// gets Connectivity_type.Basic().
    /// </summary>
    protected static List<Connectivity_type> GetConnectivity(AnalyticalMember analyticalMember)
    {
        var connectivityList = new List<Connectivity_type>();

        // Start node releases or basic if not
        var startNodeRelease = analyticalMember.GetReleaseConditions().FirstOrNull(rc => rc.Start == true);
        if (startNodeRelease is null) connectivityList.Add(Connectivity_type.Basic());
        else
        {
            // Each flag is the negation of the release: Fx, Fy, Fz drive M_x, M_y, M_z and Mx, My,
            // Mz drive R_x, R_y, R_z. For example a start with only Mx, My, Mz released gives all
            // M_ flags true and all R_ flags false.
            var startNodeReleaseStru = new Connectivity_type
            {
                M_x = !startNodeRelease.Fx,
                M_y = !startNodeRelease.Fy,
                M_z = !startNodeRelease.Fz,
                R_x = !startNodeRelease.Mx,
                R_y = !startNodeRelease.My,
                R_z = !startNodeRelease.Mz,
            };
            connectivityList.Add(startNodeReleaseStru);
        }

        // End node releases or basic if not
        var endNodeRelease = analyticalMember.GetReleaseConditions().FirstOrNull(rc => rc.Start == false);
        if (endNodeRelease is null) connectivityList.Add(Connectivity_type.Basic());
        else
        {
            var endNodeReleaseStru = new Connectivity_type
            {
                M_x = !endNodeRelease.Fx,
                M_y = !endNodeRelease.Fy,
                M_z = !endNodeRelease.Fz,
                R_x = !endNodeRelease.Mx,
                R_y = !endNodeRelease.My,
                R_z = !endNodeRelease.Mz
            };
            connectivityList.Add(endNodeReleaseStru);
        }

        return connectivityList;
    }
}
