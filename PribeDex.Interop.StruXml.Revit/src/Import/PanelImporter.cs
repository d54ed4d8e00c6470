/*
 * Converts StruXml slabs, covers, virtual shells and diaphragms into Revit analytical panels, with
 * one importer subclass per structural role. Each subclass's Execute maps its input list to
 * LogMessage results through the shared TransformToPanel. TransformToPanel checks the type, builds
 * curve loops from the contour, and creates the panel from the first loop and openings from the
 * rest. It then sets the name, material, role, thickness and identity. Failures come back as error
 * messages rather than exceptions, so one bad element does not stop the others.
 */
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    #region PanelNoneImporter

    /// <summary>
    /// Imports with an unset structural role, and unlike the wall and floor importers also expands
    /// building covers into their individual covers.
    /// </summary>
    internal class PanelNoneImporter : PanelImporter
    {
        public PanelNoneImporter(ViewModel settings) : base(settings) { }

        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            List<LogMessage> results = new List<LogMessage>();
            struXmlElements.ForEach(struXmlElement => { results.AddRange(Transform(struXmlElement)); });

            return results;
        }

        private List<LogMessage> Transform(ICommonProperties struXmlElement)
        {
            // A Building_cover_type yields one panel and one log message per cover it contains, so
            // the result list can be longer than the input list.
            if (struXmlElement is Building_cover_type covers)
            {
                return covers.ToCovers().SelectList(cover => TransformToPanel(cover, AnalyticalStructuralRole.StructuralRoleUnset, "Analytical Panel - None"));
            }

            return new List<LogMessage> { TransformToPanel(struXmlElement, AnalyticalStructuralRole.StructuralRoleUnset, "Analytical Panel - None") };
        }
    }

    #endregion PanelNoneImporter

    #region PanelWallImporter

    internal class PanelWallImporter : PanelImporter
    {
        public PanelWallImporter(ViewModel settings) : base(settings) { }

        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            return struXmlElements.SelectList(x => Transform(x));
        }

        private LogMessage Transform(ICommonProperties struXmlElement)
        {
            return TransformToPanel(struXmlElement, AnalyticalStructuralRole.StructuralRoleWall, "Analytical Panel - Wall");
        }
    }

    #endregion PanelWallImporter

    #region PanelFloorImporter

    internal class PanelFloorImporter : PanelImporter
    {
        public PanelFloorImporter(ViewModel settings) : base(settings) { }

        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            return struXmlElements.SelectList(x => Transform(x));
        }

        private LogMessage Transform(ICommonProperties struXmlElement)
        {
            return TransformToPanel(struXmlElement, AnalyticalStructuralRole.StructuralRoleFloor, "Analytical Panel - Floor");
        }
    }

    #endregion PanelFloorImporter

    #region PanelImporter

    internal abstract class PanelImporter : BaseImporter
    {
        public PanelImporter(ViewModel settings) : base(settings) { }

        /// <summary>
        /// Creates one panel in the base importer's document and reports success, a warning when a
        /// message was collected, or an error; only Slab_type, Cover_type, Virtual_shell_type and
        /// Diaphragm_type are accepted.
        /// </summary>
        protected LogMessage TransformToPanel(ICommonProperties struXmlElement, AnalyticalStructuralRole role, string name)
        {
            if (!(struXmlElement is Slab_type) && !(struXmlElement is Cover_type) && !(struXmlElement is Virtual_shell_type) && !(struXmlElement is Diaphragm_type))
            {
                return new LogMessage(LogType.Error, "Invalid Type!");
            }

            Identity identity = new Identity(new Guid(struXmlElement.Guid), struXmlElement.Last_change, false);

            List<Autodesk.Revit.DB.CurveLoop> curveLoops;
            // A Revit ArgumentException while converting contours means Revit cannot represent the
            // contour shape; it becomes an error result instead of aborting the import.
            try
            {
                curveLoops = GetCurveLoops(struXmlElement);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                return Error(name, identity, "Cannot create element. The contour is not supported.");
            }


            AnalyticalPanel analyticalPanel;
            try
            {
                // The first contour is the outer boundary; an empty contour list makes this index
                // fail, which the catch below reports.
                analyticalPanel = AnalyticalPanel.Create(document, curveLoops[0]);
            }
            catch (Exception)
            {
                return Error(name, identity, "Cannot create element.");
            }

            // Every further contour becomes an opening in the new panel, e.g. three contours give
            // one panel with two openings.
            for (int i = 1; i < curveLoops.Count; i++)
            {
                AnalyticalOpening.Create(document, curveLoops[i], analyticalPanel.Id);
            }

            string message = null;

            // Messages are not combined: a material message found later overwrites this one, so
            // only the last non-null message reaches the result.
            string setStruXmlNameParameterMessage = SetStruXmlNameParameter(analyticalPanel, GetName(struXmlElement));

            if (setStruXmlNameParameterMessage != null)
            {
                message = setStruXmlNameParameterMessage;
            }

            // Of the accepted types only slabs reach the material lookup; the other panels keep
            // their default material.
            if (!(struXmlElement is Cover_type || struXmlElement is Virtual_shell_type || struXmlElement is Diaphragm_type))
            {
                Result<Autodesk.Revit.DB.Material> materialResult = GetMaterial(struXmlElement);

                if (materialResult.Message != null)
                {
                    message = materialResult.Message;
                }

                if (materialResult.Value != null)
                {
                    analyticalPanel.MaterialId = materialResult.Value.Id;
                }
            }

            analyticalPanel.StructuralRole = role;
            // Thickness is converted from meters to feet, Revit's internal length unit; non-slab
            // panels get zero.
            analyticalPanel.Thickness = GetThickness(struXmlElement);

            AnalyticalSchemas.SetEntity(analyticalPanel, identity);

            return SuccessOrWarning(name, identity, message);
        }

        /// <summary>
        /// Uses only the first slab part of a slab, and the region contours of the other types,
        /// turning each contour into one CurveLoop in the same order.
        /// </summary>
        private List<Autodesk.Revit.DB.CurveLoop> GetCurveLoops(ICommonProperties struXmlElement)
        {
            if (struXmlElement is Slab_type slab)
            {
                return slab.Slab_part[0].Contour.SelectList(x => x.ToCurveLoop());
            }
            else if (struXmlElement is Cover_type cover)
            {
                return cover.Region.Contour.SelectList(x => x.ToCurveLoop());
            }
            else if (struXmlElement is Virtual_shell_type virtualShell)
            {
                return virtualShell.Region.Contour.SelectList(x => x.ToCurveLoop());
            }
            else if (struXmlElement is Diaphragm_type diaphragm)
            {
                return diaphragm.Region.Contour.SelectList(x => x.ToCurveLoop());
            }

            return new List<Autodesk.Revit.DB.CurveLoop>();
        }

        /// <summary>
        /// Takes the first thickness value of the first slab part, e.g. 0.2 m becomes about 0.656
        /// ft.
        /// </summary>
        private double GetThickness(ICommonProperties struXmlElement)
        {
            if (struXmlElement is Slab_type slab)
            {
                return slab.Slab_part[0].Thickness[0].Val.MeterToFeet();
            }

            return 0;
        }

        /// <summary>
        /// Returns null for other types, which TransformToPanel never passes in after its type
        /// check.
        /// </summary>
        private string GetName(ICommonProperties struXmlElement)
        {
            if (struXmlElement is Slab_type slab)
            {
                return slab.Name;
            }

            if (struXmlElement is Cover_type covers)
            {
                return covers.Name;
            }

            if (struXmlElement is Virtual_shell_type virtualShells)
            {
                return virtualShells.Name;
            }

            if (struXmlElement is Diaphragm_type diaphragms)
            {
                return diaphragms.Name;
            }

            return null;
        }
    }

    #endregion PanelImporter
}
