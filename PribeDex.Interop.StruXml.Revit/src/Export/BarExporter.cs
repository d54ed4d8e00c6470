using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// This class extends the base class and implements the functionalities necessary to convert bars in Revit.
    /// </summary>
    class BarExporter : BaseExporter
    {
        /// <summary>
        /// Protected, so only derived exporters can create it; the settings passed to the base are
        /// read later as `settings` for the document, the section mapping and the default sections.
        /// </summary>
        protected BarExporter(ViewModel settings) : base(settings) { }

        /// <summary>
        /// Create a bar part.
        /// </summary>
        /// <param name="edge">Edge that will be used to create the bar.</param>
        /// <param name="section">Section that will be used to create the bar.</param>
        /// <param name="material">Material that will be used to create the bar.</param>
        /// <param name="rotation">Rotation in radians, as the analytical member's CrossSectionRotation gives it.</param>
        /// <param name="name">Name of the bar part.</param>
        /// <returns></returns>
        protected Bar_part_type GetBarPart(Edge_type edge, Section_type section, Material_type material, double rotation, string name)
        {
            // Each call creates a new Guid and a UtcNow timestamp, so two calls with the same
            // inputs still give two separate parts. Material and section are linked only through
            // their Guid strings, and Localy can be null when the edge type is not handled by
            // LocalY.
            return new Bar_part_type()
            {
                Name = name,
                Last_change = DateTime.UtcNow,
                Guid = Guid.NewGuid().ToString(),
                Action = Modification_type.Added,
                Complex_material = material.Guid,
                Complex_section = section.Guid,
                Ecc_calc = true,
                Eccentricity = new Eccentricity_type(true),
                Made = CheckFDMat(section),
                Curve = edge,
                Localy = LocalY(edge, rotation),
                End = Empty_type.Empty
            };
        }

        /// <summary>
        /// If the section is a steel section we can check the preferences in the Finite Element Dimensioning program.
        /// If those preferences are not filled we write the default value.
        /// </summary>
        /// <param name="section">The checked section.</param>
        private Steelmadetype CheckFDMat(Section_type section)
        {
            // Only these two Fdmat values pick an explicit kind: Item0 gives Rolled and Item1
            // gives Cold_worked.
            if (section.Fdmat == Fd_mat_type.Item0)
            {
                return Steelmadetype.Rolled;
            }
            else if (section.Fdmat == Fd_mat_type.Item1)
            {
                return Steelmadetype.Cold_worked;
            }
            // Any other Fdmat value, including one from a section that is not steel, gets the
            // enum's zero value. Which member that is depends on how Steelmadetype is declared.
            return default(Steelmadetype);
        }

        /// <summary>
        /// Calculates the rotated LocalY vector for an edge.
        /// </summary>
        /// <param name="edge"></param>
        /// <param name="rotation"></param>
        /// <returns></returns>
        private Point_type_3d LocalY(Edge_type edge, double rotation)
        {
            // The local Y vector is built differently for straight and curved edges, and the
            // cross-section rotation is always applied with its sign negated.
            if (edge.Type == Edgetype.Line)
            {
                // For a line, the heading is the axis the perpendicular vector is turned about.
                var heading = edge.Heading();
                var localY = heading.GetSimpleNormalVector();
                // The angle is negated before rotating. Changing the sign would turn every section
                // the other way.
                return localY.Rotated(heading, -rotation);
            }
            else if (edge.Type == Edgetype.Arc || edge.Type == Edgetype.Spline)
            {
                var xAxis = edge.X_axis.Rotated(edge.Normal, edge.Type == Edgetype.Arc ? Convert.ToDouble(edge.End_angle.Value) / 2 : Math.PI);
                // The % operator of the point type combines Normal and xAxis into the axis that
                // xAxis is then rotated about.
                var yAxis = edge.Normal % xAxis;
                return xAxis.Rotated(yAxis, -rotation);
            }

            // Any other edge type yields null, and GetBarPart stores that null as Localy.
            return null;
        }

        /// <summary>
        /// Tries to get the material and section for the analytical member.
        /// If it can't, Revit will likely give none to us.
        /// At that point we will do the best effort to provide data that still allows the export.
        /// Unfortunately it can lead to the use of default materials and sections.
        /// </summary>
        /// <param name="analyticalMember"></param>
        /// <returns></returns>
        protected (Result<Material_type>, Result<Section_type>) GetMaterialAndSection(Autodesk.Revit.DB.Structure.AnalyticalMember analyticalMember)
        {
            // Each lookup returns the Revit element, which may be null, and the mapped StruXml
            // element, which is null when no mapping matched. Keeping the Revit element lets the
            // defaults fall back on its category.
            var (revitMaterial, mappedMaterial) = GetMappedMaterialElement(analyticalMember, false);
            var (revitSection, mappedSection) = GetMappedSectionElement(analyticalMember);
            // The four branches cover every combination of found and missing mappings, and each
            // one goes to a private overload that fits it.
            if (mappedMaterial != null && mappedSection != null)
            {
                return GetMaterialAndSection(mappedMaterial, revitMaterial, mappedSection, revitSection);
            }
            else if (mappedMaterial != null)
            {
                var (material, section) = GetMaterialAndSection(mappedMaterial, revitMaterial, revitSection);
                // The section value is kept, but its message is replaced by a warning, because no
                // section was mapped and any section here came from the defaults.
                return (material, (section.Value, $"Missing section. Exported with default section."));
            }
            else if (mappedSection != null)
            {
                var (material, section) = GetMaterialAndSection(mappedSection, revitSection, revitMaterial);
                // This mirrors the branch above: the material value is kept with a warning, and
                // the mapped section result passes through unchanged.
                return ((material.Value, $"Missing material. Exported with default material."), section);
            }
            else
            {
                // The strings turn into failing Result values through Result's conversion from
                // string.
                return ("Missing material.", "Missing section.");
            }
        }

        /// <summary>
        /// This method is used when both the material and the section are mapped.
        /// </summary>
        /// <param name="mappedMaterial"></param>
        /// <param name="revitMaterial"></param>
        /// <param name="mappedSection"></param>
        /// <param name="revitSection"></param>
        /// <returns></returns>
        private (Result<Material_type>, Result<Section_type>) GetMaterialAndSection(StruXmlElement mappedMaterial, Autodesk.Revit.DB.Material revitMaterial, StruXmlElement mappedSection, Autodesk.Revit.DB.FamilySymbol revitSection)
        {
            // Both mappings point to real StruXml objects, so they are used as they are, but only
            // if their categories agree.
            if (mappedMaterial.Element_ is Material_type && mappedSection.Element_ is Section_type)
            {
                var struXmlMaterial = mappedMaterial.Element_ as Material_type;
                var struXmlSection = mappedSection.Element_ as Section_type;
                if (MaterialMatchWithSection(struXmlMaterial, struXmlSection))
                {
                    return (struXmlMaterial, struXmlSection);
                }
                else
                {
                    // On a mismatch, the material wins and a default section is chosen by the
                    // material's category.
                    var defaultSection = GetDefaultSection(struXmlMaterial, revitMaterial, revitSection);
                    // This relies on Result's conversion to bool. If no default section exists,
                    // control falls through to the final return, so the mapped material is
                    // reported missing as well.
                    if (defaultSection)
                    {
                        return (struXmlMaterial, (defaultSection.Value, $"Mismatch between mapped material and mapped section categories. Exported with default section."));
                    }
                }
            }
            //Material is default, we both need the type and the section
            else if (mappedMaterial.Element_ is Material_type && mappedSection.Element_ is Default)
            {
                var struXmlMaterial = mappedMaterial.Element_ as Material_type;
                var section = GetDefaultSection(struXmlMaterial, revitMaterial, revitSection);
                return (struXmlMaterial, section);
            }
            //Section is default, we both need the type and the section
            else if (mappedMaterial.Element_ is Default && mappedSection.Element_ is Section_type)
            {
                var struXmlSection = mappedSection.Element_ as Section_type;
                return (GetDefaultMaterial(struXmlSection, revitMaterial, revitSection), struXmlSection);
            }
            else if (mappedMaterial.Element_ is Default && mappedSection.Element_ is Default)
            {
                // Order matters. The material is resolved first from Revit data, and its value,
                // which is null on failure, then drives the section choice. A null lets
                // GetDefaultSection fall back to the Revit material and family.
                var material = GetDefaultMaterial(null, revitMaterial, revitSection);
                var section = GetDefaultSection(material.Value, revitMaterial, revitSection);
                return (material, section);
            }
            // This is reached when either Element_ is neither a real StruXml object nor Default,
            // or when the default section for a mismatch could not be found.
            return ("Missing material.", "Missing section.");
        }

        /// <summary>
        /// This method is used when the material is mapped, but not the section.
        /// </summary>
        /// <param name="mappedMaterial"></param>
        /// <param name="revitMaterial"></param>
        /// <param name="revitSection"></param>
        /// <returns></returns>
        private (Result<Material_type>, Result<Section_type>) GetMaterialAndSection(StruXmlElement mappedMaterial, Autodesk.Revit.DB.Material revitMaterial, Autodesk.Revit.DB.FamilySymbol revitSection)
        {
            // With no section mapping, the section always comes from the defaults and follows the
            // mapped material's category.
            if (mappedMaterial.Element_ is Material_type)
            {
                var struXmlMaterial = mappedMaterial.Element_ as Material_type;
                var section = GetDefaultSection(struXmlMaterial, revitMaterial, revitSection);
                return (struXmlMaterial, section);
            }
            else if (mappedMaterial.Element_ is Default)
            {
                // When the material maps to Default, the material is chosen from Revit data first,
                // and the section then follows it.
                var material = GetDefaultMaterial(null, revitMaterial, revitSection);
                var section = GetDefaultSection(material.Value, revitMaterial, revitSection);
                return (material, section);
            }
            return ("Missing material.", "Missing section.");
        }

        /// <summary>
        /// This method is used when the section is mapped, but not the material.
        /// </summary>
        /// <param name="mappedSection"></param>
        /// <param name="revitSection"></param>
        /// <param name="revitMaterial"></param>
        /// <returns></returns>
        private (Result<Material_type>, Result<Section_type>) GetMaterialAndSection(StruXmlElement mappedSection, Autodesk.Revit.DB.FamilySymbol revitSection, Autodesk.Revit.DB.Material revitMaterial)
        {
            if (mappedSection.Element_ is Section_type)
            {
                var struXmlSection = mappedSection.Element_ as Section_type;
                return (GetDefaultMaterial(struXmlSection, revitMaterial, revitSection), struXmlSection);
            }
            else if (mappedSection.Element_ is Default)
            {
                // In this overload the order is reversed: the section is resolved first from Revit
                // data, and the material follows the section's category.
                var section = GetDefaultSection(null, revitMaterial, revitSection);
                var material = GetDefaultMaterial(section.Value, revitMaterial, revitSection);
                return (material, section);
            }
            return ("Missing material.", "Missing section.");
        }

        /// <summary>
        /// The material category is decided by priority: first the StruXml section, then the Revit
        /// material, then the structural material type of the Revit section's family. For example,
        /// a steel StruXml section gives the default steel material without looking at the Revit
        /// data.
        /// </summary>
        private Result<Material_type> GetDefaultMaterial(Section_type struXmlSection, Autodesk.Revit.DB.Material revitMaterial, Autodesk.Revit.DB.FamilySymbol revitSection)
        {
            if (struXmlSection != null)
            {
                if (struXmlSection.IsConcrete())
                {
                    return GetDefaultConcreteMaterial();
                }
                else if (struXmlSection.IsSteel())
                {
                    return GetDefaultSteelMaterial();
                }
                else if (struXmlSection.IsTimber())
                {
                    return GetDefaultTimberMaterial();
                }
                // Once a StruXml section is given, an unknown category ends the search here and
                // does not fall back to the Revit material or family.
                return "Unhandled section category!";
            }
            // A Revit material that matches no category falls through to the family check below
            // instead of failing.
            if (revitMaterial != null)
            {
                {
                    if (IsConcrete(revitMaterial))
                    {
                        return GetDefaultConcreteMaterial();
                    }
                    else if (IsSteel(revitMaterial))
                    {
                        return GetDefaultSteelMaterial();
                    }
                    else if (IsTimber(revitMaterial))
                    {
                        return GetDefaultTimberMaterial();
                    }
                }
            }
            if (revitSection != null)
            {
                {
                    if (IsConcrete(revitSection))
                    {
                        return GetDefaultConcreteMaterial();
                    }
                    else if (IsSteel(revitSection))
                    {
                        return GetDefaultSteelMaterial();
                    }
                    else if (IsTimber(revitSection))
                    {
                        return GetDefaultTimberMaterial();
                    }
                }
            }
            // This is reached only when no StruXml section was given and neither Revit source
            // could be classified.
            return "Not enough material information.";
        }

        /// <summary>
        /// This mirrors GetDefaultMaterial: the StruXml material's category comes first, then the
        /// Revit material, then the structural material type of the Revit section's family.
        /// </summary>
        private Result<Section_type> GetDefaultSection(Material_type struXmlMaterial, Autodesk.Revit.DB.Material revitMaterial, Autodesk.Revit.DB.FamilySymbol revitSection)
        {
            if (struXmlMaterial != null)
            {
                if (struXmlMaterial.IsConcrete())
                {
                    return GetDefaultConcreteSection();
                }
                else if (struXmlMaterial.IsSteel())
                {
                    return GetDefaultSteelSection();
                }
                else if (struXmlMaterial.IsTimber())
                {
                    return GetDefaultTimberSection();
                }
                // An unclassified StruXml material stops the search here, even when the Revit data
                // could still identify a category.
                return "Unhandled material category!";
            }
            if (revitMaterial != null)
            {
                {
                    if (IsConcrete(revitMaterial))
                    {
                        return GetDefaultConcreteSection();
                    }
                    else if (IsSteel(revitMaterial))
                    {
                        return GetDefaultSteelSection();
                    }
                    else if (IsTimber(revitMaterial))
                    {
                        return GetDefaultTimberSection();
                    }
                }
            }
            if (revitSection != null)
            {
                {
                    if (IsConcrete(revitSection))
                    {
                        return GetDefaultConcreteSection();
                    }
                    else if (IsSteel(revitSection))
                    {
                        return GetDefaultSteelSection();
                    }
                    else if (IsTimber(revitSection))
                    {
                        return GetDefaultTimberSection();
                    }
                }
            }
            // This is reached only when all three sources were null or could not be classified.
            return "Not enough section information.";
        }

        /// <summary>
        /// Does StruXml library considers the given material to be matchable with the given section.
        /// </summary>
        /// <param name="material"></param>
        /// <param name="section"></param>
        /// <returns></returns>
        private bool MaterialMatchWithSection(Material_type material, Section_type section)
        {
            // Because && binds tighter than ||, this is true when the material and the section
            // share at least one of the three categories.
            return material.IsConcrete() && section.IsConcrete() || material.IsSteel() && section.IsSteel() || material.IsTimber() && section.IsTimber();
        }

        /// <summary>
        /// A null Family makes the compared value null, which equals no enum member, so the result
        /// is false. Precast concrete counts as concrete here.
        /// </summary>
        private bool IsConcrete(Autodesk.Revit.DB.FamilySymbol revitSection)
        {
            var revitMaterial = revitSection.Family?.StructuralMaterialType;
            return revitMaterial == StructuralMaterialType.Concrete || revitMaterial == StructuralMaterialType.PrecastConcrete;
        }

        private bool IsSteel(Autodesk.Revit.DB.FamilySymbol revitSection)
        {
            var revitMaterial = revitSection.Family?.StructuralMaterialType;
            // Aluminum families are grouped with steel, so they get the steel defaults.
            return revitMaterial == StructuralMaterialType.Steel || revitMaterial == StructuralMaterialType.Aluminum;
        }

        private bool IsTimber(Autodesk.Revit.DB.FamilySymbol revitSection)
        {
            // Only wood counts as timber. Any other structural material type fails all three
            // checks.
            return revitSection.Family?.StructuralMaterialType == StructuralMaterialType.Wood;
        }

        /// <summary>
        /// The section comes from the user's settings. Any Element_ that is not a Section_type,
        /// such as the Default placeholder, is reported as 'None'.
        /// </summary>
        private Result<Section_type> GetDefaultConcreteSection()
        {
            if (settings.DefaultConcreteSection.Element_ is Section_type)
            {
                return settings.DefaultConcreteSection.Element_ as Section_type;
            }
            return "Default concrete section is 'None'!";
        }

        private Result<Section_type> GetDefaultSteelSection()
        {
            if (settings.DefaultSteelSection.Element_ is Section_type)
            {
                return settings.DefaultSteelSection.Element_ as Section_type;
            }
            return "Default steel section is 'None'!";
        }

        private Result<Section_type> GetDefaultTimberSection()
        {
            if (settings.DefaultTimberSection.Element_ is Section_type)
            {
                return settings.DefaultTimberSection.Element_ as Section_type;
            }
            return "Default timber section is 'None'!";
        }

        private (FamilySymbol, StruXmlElement) GetMappedSectionElement(AnalyticalMember analyticalMember)
        {
            // ElementId -1 is Revit's invalid id, which means the member has no section type
            // assigned.
            if (analyticalMember.SectionTypeId != null && analyticalMember.SectionTypeId != new ElementId(-1L))
            {
                // GetElement returns null when the id is not found in the document. An element of
                // another class would throw here, because this is a direct cast.
                var sectionType = (FamilySymbol)settings.Document.GetElement(analyticalMember.SectionTypeId);
                if (sectionType != null)
                {
                    // Entries are compared by their RevitElement text, and the first match wins,
                    // so the order of SectionMapping decides between duplicate entries.
                    foreach (var item in settings.SectionMapping)
                    {
                        if (item.RevitElement.Text == RevitElement.GetText(sectionType))
                        {
                            return (sectionType, item.StruXmlElement);
                        }
                    }
                }
                // A section type that exists but has no mapping is still returned, so that the
                // default logic can classify it by its family.
                return (sectionType, null);
            }
            return (null, null);
        }

        /// <summary>
        /// Gets connectivity for analytical member.
        /// </summary>
        /// <param name="analyticalMember"></param>
        /// <returns></returns>
        protected List<Connectivity_type> GetConnectivity(AnalyticalMember analyticalMember)
        {
            // The list always gets exactly two entries, first the start and then the end, whether
            // or not release conditions exist.
            var connectivity = new List<Connectivity_type>();

            // The first release condition flagged as Start describes the start of the member. If
            // there is none, a basic connectivity is used in its place.
            var releaseConditions = analyticalMember.GetReleaseConditions().FirstOrNull(rc => rc.Start);
            if (releaseConditions == null)
            {
                connectivity.Add(Connectivity_type.Basic());
            }
            else
            {
                // Every Revit flag is negated, so a true value in Revit becomes false in StruXml.
                // The pairing of Revit flags to StruXml fields is the one given in the note.
                var extended_releases = new Connectivity_type()
                {
                    M_x = !releaseConditions.Fx, //Note that: M_x, M_y, M_z, R_x, R_y, R_z = Fx, Fy, Fz, Mx, My, Mz
                    M_y = !releaseConditions.Fy,
                    M_z = !releaseConditions.Fz,
                    R_x = !releaseConditions.Mx,
                    R_y = !releaseConditions.My,
                    R_z = !releaseConditions.Mz
                };
                connectivity.Add(extended_releases);
            }

            // The end uses the first release condition that is not flagged as Start, with the same
            // fallback and the same negation as the start.
            var releaseConditions2 = analyticalMember.GetReleaseConditions().FirstOrNull(rc => !rc.Start);
            if (releaseConditions2 == null)
            {
                connectivity.Add(Connectivity_type.Basic());
            }
            else
            {
                var extended_releases = new Connectivity_type()
                {
                    M_x = !releaseConditions2.Fx, //Note that: M_x, M_y, M_z, R_x, R_y, R_z = Fx, Fy, Fz, Mx, My, Mz
                    M_y = !releaseConditions2.Fy,
                    M_z = !releaseConditions2.Fz,
                    R_x = !releaseConditions2.Mx,
                    R_y = !releaseConditions2.My,
                    R_z = !releaseConditions2.Mz
                };
                connectivity.Add(extended_releases);
            }

            // Callers can rely on index 0 being the start and index 1 being the end.
            return connectivity;
        }
    }
}
