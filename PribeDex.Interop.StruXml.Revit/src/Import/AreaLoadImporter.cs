/*
 * Converts StruXml surface loads into Revit area loads and returns one log message per input
 * element, in input order. Transform checks the element type and rejects regions that contain arcs
 * or carry more than one load value. For accepted elements it turns each contour into a curve loop
 * and creates the load. It then stores the source Guid and change time on the load and links it to
 * the load case whose stored Guid matches. That load case must already exist in the document, or
 * the load is kept with only a warning.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.RevitVersion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class AreaLoadImporter : BaseImporter
    {
        public AreaLoadImporter(ViewModel settings) : base(settings) { }
        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            return struXmlElements.SelectList(x => Transform(x));
        }

        private LogMessage Transform(ICommonProperties struXmlElement)
        {
            Surface_load_type surfaceLoad = struXmlElement.As<Surface_load_type>();
            if (surfaceLoad == null) return new LogMessage(LogType.Error, "Invalid Type!");

            List<XYZ> direction = surfaceLoad.Load.Select(l => l.ToXYZ(convertToFeets: true)).ToList();
            // Each Load entry's scalar Val scales the shared Direction vector before SI-to-Revit
            // force conversion, so there is one vector per load entry.
            List<XYZ> loadValues = surfaceLoad.Load.Select(l => (surfaceLoad.Direction * l.Val).ToXYZ().SIToRevitForce3()).ToList();
            // Exactly one entry counts as uniform; two or more entries end at the non-uniform
            // error below.
            bool uniformAreaLoad = loadValues.Count == 1;

            bool closedCurves = !surfaceLoad.Region.ContainsArc();

            // AreaLoad work
            Identity areaLoadIdentity = new Identity(new Guid(surfaceLoad.Guid), surfaceLoad.Last_change);
            // The identity is built first so that every error message, including this one, names
            // the source element.
            if (!closedCurves) return Error("Area Load", areaLoadIdentity, "Area loads with curved contours are not supported yet.");

            AreaLoad areaLoad;
            LoadCase loadCase;
            if (uniformAreaLoad)
            {
                // Contour - Create group of curves
                List<CurveArray> contourElement;
                try
                {
                    // Conversion can throw ArgumentsInconsistentException, which is reported as a
                    // too-short curve instead of aborting the whole import.
                    contourElement = surfaceLoad.Region.Contour.Select(x => x.ToCurveArray()).ToList();
                }
                catch (ArgumentsInconsistentException)
                {
                    return Error("Area Load", areaLoadIdentity, "Curve length is too small.");
                }
                List<CurveLoop> curveLoop;
                try
                {
                    // Building a CurveLoop throws ArgumentException when the curves do not join
                    // end to end; this is reported as a non-contiguous contour.
                    curveLoop = contourElement.Select(x => x.ToCurveLoop()).ToList();
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    return Error("Area Load", areaLoadIdentity, "One curve make the contour not contiguous.");
                }

                // The single force vector is tied to reference curve index 0, end 0. Any exception
                // from Revit becomes an error log, and no load is created.
                try { areaLoad = AreaLoad.Create(document, curveLoop, loadValues, new List<int> { 0 }, new List<int> { 0 }, null); }
                catch (Exception) { return Error("Area Load", areaLoadIdentity, "Revit cannot create this load."); }
            }
            else
            {
                return Error("Area Load", areaLoadIdentity, "Non-uniform area loads are not supported yet.");
            }
            areaLoad.SetParameterValue("Comments", surfaceLoad.Comment);
            areaLoad.SetEntity(areaLoadIdentity);

            // The first load case whose stored identity Guid, as a string, equals Load_case is
            // chosen. With no match the area load stays in the document but has no load case.
            loadCase = document.GetElements<LoadCase>().FirstOrNull(lc => lc.GetIdentityDataSafe().Guid.ToString() == surfaceLoad.Load_case);
            if (loadCase != null)
            {
                areaLoad.LoadCaseId = loadCase.Id;
                return Success("Area Load", areaLoadIdentity);
            }
            return Warning("Area Load", areaLoadIdentity, "Couldn't find load case for load");
        }
    }
}
