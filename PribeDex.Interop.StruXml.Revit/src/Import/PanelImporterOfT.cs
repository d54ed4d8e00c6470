/*
 * Turns StruXml shell elements (slabs, panels, covers, virtual shells, diaphragms and wall
 * corbels) into Revit analytical panels. TransformToPanel drives the flow. It checks the element
 * kind and gets curve loops from GetCurveLoops, which builds a quadrilateral for corbels through
 * GetWallCorbelCurves. It then creates the panel from the first loop and openings from the rest,
 * and sets the role and the GetThickness value. For slabs, panels and corbels it also assigns a
 * material and tries to create a matching floor or wall type through
 * CreateMatchingHostTypeForPanel.
 */
using static PribeDex.Interop.Common;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Import.Interfaces;
using PribeDex.Interop.StruXml.Revit.Import.Services;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    abstract class PanelImporter<T> : BaseImporter<T> where T : AnalyticalSurfaceBase
    {
        /// <summary>
        /// Resolves the material for slab, panel and corbel elements; its result carries an
        /// optional Value and an optional warning Message.
        /// </summary>
        private readonly IMaterialService materialService;

        public PanelImporter(ViewModel settings) : base(settings)
        {
            materialService = new MaterialService(settings);
        }

        /// <summary>
        /// Returns name unchanged when no existing type of hostType uses it, otherwise appends the
        /// lowest free numeric suffix; the comparison ignores case, so with "Slab" and "slab_1"
        /// taken the result is "Slab_2".
        /// </summary>
        private string MakeUniqueTypeName(Type hostType, string name)
        {
            var used = new HashSet<string>(new FilteredElementCollector(document)
                    .OfClass(hostType)
                    .Cast<ElementType>()
                    .Select(x => x.Name),
                StringComparer.InvariantCultureIgnoreCase);

            if (!used.Contains(name)) return name;

            var i = 1;

            while (used.Contains($"{name}_{i}")) i++;

            return $"{name}_{i}";
        }

        /// <summary>
        /// Walls map to WallType; floors and every other role fall back to FloorType.
        /// </summary>
        private static Type GetHostTypeClass(AnalyticalStructuralRole role, XYZ normal)
        {
            return role switch
            {
                AnalyticalStructuralRole.StructuralRoleFloor => typeof(FloorType),
                AnalyticalStructuralRole.StructuralRoleWall => typeof(WallType),
                _ => typeof(FloorType)
            };
        }

        /// <summary>
        /// Picks a template type to duplicate: only types whose compound structure has at least one
        /// layer qualify, then the first basic wall or non-foundation floor; returns null when none
        /// matches.
        /// </summary>
        private HostObjAttributes? FindSourceHostType(Type hostTypeClass)
        {
            var candidates = new FilteredElementCollector(document)
                .OfClass(hostTypeClass)
                .Cast<HostObjAttributes>()
                .Where(t => t.GetCompoundStructure() is not null)
                .Where(t => t.GetCompoundStructure()!.LayerCount > 0);

            if (hostTypeClass == typeof(WallType))
                return candidates.Cast<WallType>().FirstOrDefault(wt => wt.Kind == WallKind.Basic);

            if (hostTypeClass == typeof(FloorType))
                return candidates.Cast<FloorType>().FirstOrDefault(ft => !ft.IsFoundationSlab);

            return candidates.FirstOrDefault();
        }

        /// <summary>
        /// Duplicates a template type and gives it a single structural layer of the given material
        /// and thickness in internal feet. Returns null for a thickness within tolerance of zero
        /// and throws for a non-material id, negative thickness, missing template or failed
        /// duplication.
        /// </summary>
        public HostObjAttributes? CreateMatchingHostTypeForPanel(ElementId materialId, double thickness, string requestedTypeName, AnalyticalStructuralRole role, XYZ normal)
        {
            if (document.GetElement(materialId) is not Material material)
                throw new System.ArgumentException("materialId must be an ElementId of a Revit Material.", nameof(materialId));

            // Millimetres serve only the type name; with format 0.# a thickness of 0.65617 ft
            // shows as "200mm" and 12.5 mm as "12.5mm".
            var thicknessMm = UnitUtils.ConvertFromInternalUnits(thickness, UnitTypeId.Millimeters);
            if (StruXml.Data.Geometry.Statics.AlmostZeroByDistance_Feet(thickness)) return null;
            if (thickness <= 0) throw new System.ArgumentException("Thickness must be positive.", nameof(thickness));

            var hostTypeClass = GetHostTypeClass(role, normal);
            var source = FindSourceHostType(hostTypeClass);

            if (source is null)
                throw new InvalidOperationException($"No usable source type found for {hostTypeClass.Name}.");

            // For example "Slab C30 200mm", made unique among existing types of the same class.
            var newTypeName = MakeUniqueTypeName(hostTypeClass, $"{requestedTypeName} {material.Name} {thicknessMm:0.#}mm");

            if (source.Duplicate(newTypeName) is not HostObjAttributes newType)
                throw new InvalidOperationException("Failed to duplicate source host type.");

            // The final name is also written to the type name parameter when it exists and is
            // writable.
            var typeNameParam = newType.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_NAME);
            if (typeNameParam is not null && !typeNameParam.IsReadOnly)
                typeNameParam.Set(newTypeName);

            // A fresh one-layer structure replaces the template's layers, so the new type holds
            // exactly this layer.
            CompoundStructure cs = CompoundStructure.CreateSingleLayerCompoundStructure(MaterialFunctionAssignment.Structure, thickness, materialId);

            // With no shell layers on either face and layer 0 as the structural material, the
            // single layer is the core.
            cs.SetNumberOfShellLayers(ShellLayerType.Exterior, 0);
            cs.SetNumberOfShellLayers(ShellLayerType.Interior, 0);
            cs.ResetLayerPriority(0);

            cs.StructuralMaterialIndex = 0;
            cs.EndCap = EndCapCondition.NoEndCap;

            newType.SetCompoundStructure(cs);

            return newType;
        }

        /// <summary>
        /// Returns TypeError for unsupported kinds and Error when the contour or panel cannot be
        /// made; otherwise a combined result with one entry per opening followed by the panel's own
        /// result.
        /// </summary>
        protected BaseImporter<AnalyticalSurfaceBase>.ImportResult TransformToPanel(ICommonProperties struXmlElement, AnalyticalStructuralRole role, string name)
        {
            if (struXmlElement is not Slab_type
                && struXmlElement is not Cover_type
                && struXmlElement is not Virtual_shell_type
                && struXmlElement is not Diaphragm_type
                && struXmlElement is not Panel_type
                && struXmlElement is not Wall_corbel_type)
            {
                return TypeError();
            }

            // The identity holds the source Guid and last-change stamp and is written to the panel
            // through AnalyticalSchemas after creation.
            var identity = new Identity(new Guid(struXmlElement.Guid), struXmlElement.Last_change, false);

            // Slabs also record their first slab part's Guid; First throws if there are no parts.
            if (struXmlElement is Slab_type slabTypeTemp)
                identity.SetAdditionalData("SlabPartGuid", slabTypeTemp.Slab_part.First().Guid);

            List<CurveLoop> curveLoops;

            // Only Revit's ArgumentException, aliased above, becomes an error result; other
            // exceptions from contour conversion propagate.
            try { curveLoops = GetCurveLoops(struXmlElement); }
            catch (ArgumentException) { return Error(name, identity, "Cannot create element. The contour is not supported."); }

            var results = new List<BaseImporter<AnalyticalSurfaceBase>.ImportResult>();

            AnalyticalPanel createdPanel;
            try
            {
                // The first loop is the outer boundary; an empty loop list makes the indexer
                // throw, which the catch reports as a creation error.
                createdPanel = AnalyticalPanel.Create(document, curveLoops[0]);
            }
            catch (Exception)
            {
                return Error(name, identity, "Cannot create element.");
            }

            // Every further loop becomes an opening in the new panel.
            for (int i = 1; i < curveLoops.Count; i++)
            {
                var opening = AnalyticalOpening.Create(document, curveLoops[i], createdPanel.Id);
                results.Add(new BaseImporter<AnalyticalSurfaceBase>.ImportResult(opening));
            }

            createdPanel.StructuralRole = role;
            // Covers, virtual shells and diaphragms get 0 here.
            createdPanel.Thickness = GetThickness(struXmlElement);

            // Recreate the host type for the panel
            string? warningMessage = null;

            // Only these three kinds get a material; the others are left without one here.
            if (struXmlElement is Slab_type || struXmlElement is Panel_type || struXmlElement is Wall_corbel_type)
            {
                var material = materialService.GetMaterial(struXmlElement);
                // A material message becomes a warning even when a material was found.
                if (material.Message is not null) warningMessage = material.Message;
                if (material.Value is not null)
                {
                    createdPanel.MaterialId = material.Value!.Id;

                    try
                    {
                        // The normal comes from the outer loop's plane; exceptions from type
                        // creation are swallowed so the panel still counts as imported.
                        CreateMatchingHostTypeForPanel(material.Value.Id, createdPanel.Thickness, struXmlElement.GetElementName(), role, curveLoops.First().GetPlane().Normal);
                    }
                    catch (Exception)
                    {
                        // The panel is kept even if no matching host type could be created.
                    }
                }
            }

            AnalyticalSchemas.SetEntity(createdPanel, identity);
            // StruXml properties become parameters only when the import settings ask for it.
            if (settings.ImportStruXmlProperties) AttachParameters(createdPanel, GetStruXmlParameters(struXmlElement));

            results.Add(new BaseImporter<AnalyticalSurfaceBase>.ImportResult(createdPanel, SuccessOrWarning(name, identity, warningMessage)));

            return new BaseImporter<AnalyticalSurfaceBase>.ImportResult(results);
        }

        /// <summary>
        /// Converts each contour to a curve loop in source order; slabs use only their first part,
        /// corbels get one computed loop, other types an empty list.
        /// </summary>
        protected List<CurveLoop> GetCurveLoops(ICommonProperties struXmlElement)
        {
            if (struXmlElement is Slab_type slab)
            {
                return slab.Slab_part[0].Contour.SelectList(x => x.ToCurveLoop());
            }
            else
            if (struXmlElement is Panel_type panel)
            {
                return panel.Region.Contour.SelectList(x => x.ToCurveLoop());
            }
            else
            if (struXmlElement is Cover_type cover)
            {
                return cover.Region.Contour.SelectList(x => x.ToCurveLoop());
            }
            else
            if (struXmlElement is Virtual_shell_type virtualShell)
            {
                return virtualShell.Region.Contour.SelectList(x => x.ToCurveLoop());
            }
            else
            if (struXmlElement is Diaphragm_type diaphragm)
            {
                return diaphragm.Region.Contour.SelectList(x => x.ToCurveLoop());
            }
            else
            if (struXmlElement is Wall_corbel_type wallCorbel)
            {
                var curves = GetWallCorbelCurves(wallCorbel);

                return [CurveLoop.Create(curves)];
            }

            return [];
        }

        /// <summary>
        /// Converts metres to feet: a slab's first thickness value of its first part, a panel's
        /// thickness or a corbel's H1; other types give 0.
        /// </summary>
        private static double GetThickness(ICommonProperties struXmlElement)
        {
            if (struXmlElement is Slab_type slab)
            {
                return slab.Slab_part[0].Thickness[0].Val.MeterToFeet();
            }
            else
            if (struXmlElement is Panel_type panel)
            {
                return panel.Thickness.MeterToFeet();
            }
            else
            if (struXmlElement is Wall_corbel_type wallCorbel)
            {
                return wallCorbel.H1.MeterToFeet();
            }

            return 0;
        }

        /// <summary>
        /// Builds the corbel's supporting rectangle: the start-end edge and a copy offset along the
        /// corbel direction by X plus half the base wall thickness, e.g. X = 0.3 m with a 0.2 m
        /// wall gives 0.4 m, about 1.312 ft.
        /// </summary>
        protected List<Curve> GetWallCorbelCurves(Wall_corbel_type wallCorbel)
        {
            // Start & End points are shifted by Y axis with the base part thickness a to the middle
            var start = wallCorbel.Start_point.ToXYZ(true);
            var end = wallCorbel.End_point.ToXYZ(true);

            // Find base wall and its thickness 
            var baseWall = settings.ImportedDatabase.GetElement(wallCorbel.Base_wall) as Slab_part_type ?? throw new Exception("Base wall not found.");
            var direction = GetWallCorbelDirections(wallCorbel).Item2;

            var baseThickness = baseWall.Thickness[0].Val.MeterToFeet();
            var depth = wallCorbel.X.MeterToFeet();

            // Base outline
            List<XYZ> points = [start, end, end + direction * (depth + baseThickness / 2), start + direction * (depth + baseThickness / 2)];

            // Create a list of 4 lines representing the supporting surface quadrilaral
            var curves = new List<Curve>();
            for (int i = 0; i < points.Count; i++)
            {
                // The modulo joins the last point back to the first, closing the loop
                // CurveLoop.Create needs.
                int iNext = (i + 1) % points.Count;
                curves.Add(Line.CreateBound(points[i], points[iNext]));
            }

            return curves;
        }
    }
}
