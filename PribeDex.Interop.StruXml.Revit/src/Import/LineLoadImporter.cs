/*
 * Converts StruXml line loads into Revit line loads, one log message per element. The first two
 * Load entries give the end positions and values; a single entry is used for both ends. Depending
 * on Load_type, the scaled values fill either the force pair or the moment pair, and the other
 * pair stays zero. Only straight edges produce a load, which is then tagged with its source
 * identity and comment and linked to a matching load case.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.RevitVersion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class LineLoadImporter : BaseImporter
    {
        public LineLoadImporter(ViewModel settings) : base(settings) { }
        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            return struXmlElements.SelectList(x => Transform(x));
        }

        private LogMessage Transform(ICommonProperties struXmlElement)
        {
            Line_load_type lineLoad = struXmlElement.As<Line_load_type>();
            if (lineLoad == null) return new LogMessage(LogType.Error, "Invalid Type!");
            Edge_type edge = lineLoad.Edge;
            List<Location_value> location = new List<Location_value>() { lineLoad.Load[0] };
            // Entries after the second are ignored.
            location.Add(lineLoad.Load.Count == 1 ? lineLoad.Load[0] : lineLoad.Load[1]);
            List<XYZ> loadPosition = location.Select(l => l.ToXYZ(convertToFeets: true)).ToList();

            // Load values
            List<XYZ> force = new List<XYZ> { new XYZ(0, 0, 0), new XYZ(0, 0, 0) };
            List<XYZ> moment = new List<XYZ> { new XYZ(0, 0, 0), new XYZ(0, 0, 0) };
            // These vectors are kept in SI units so the uniformity test below compares the raw
            // input values.
            List<XYZ> loadValues = location.Select(l => (lineLoad.Direction * l.Val).ToXYZ()).ToList();
            if (lineLoad.Load_type == Force_load_type.Force)
            {
                force = loadValues.Select(s => s.SIToRevitForce2()).ToList();
            }
            else // Moment
            {
                moment = loadValues.Select(s => s.SIToRevitMoment2()).ToList();
            }

            // The end values are compared within the distance tolerance. For example, Val 5 at
            // both ends with the same Direction counts as uniform, so the end vectors are left as
            // set at creation.
            bool uniformLineLoad = RevitExtensions.InDistanceAccuracy_F(loadValues[0], loadValues[1]);

            // LineLoad work
            Identity lineLoadIdentity = new Identity(new Guid(lineLoad.Guid), lineLoad.Last_change);
            LineLoad load;
            if (edge.Type == Edgetype.Line)
            {
                // The load is created with start vectors only; the end vectors are assigned
                // afterwards when the load varies along its length.
                load = LineLoad.Create(document,
                   loadPosition[0], loadPosition[1],
                   force[0], moment[0],
                   null, null);
                    
                load.IsProjected = lineLoad.Load_projection;

                // A uniform load skips this step, and Revit keeps the start vectors along the
                // whole line.
                if (!uniformLineLoad)
                {
                    load.ForceVector2 = force[1];
                    load.MomentVector2 = moment[1];
                }
                    
                load.SetEntity(lineLoadIdentity);
            }
            else
            {
                // All positions and vectors were computed before this check, but for arcs nothing
                // is created.
                return Error("Line Load", lineLoadIdentity, "Arcs are not supported yet.");
            }
            load.SetParameterValue("Comments", lineLoad.Comment);

            // Lookup compares each load case's stored identity Guid string with Load_case; with no
            // match the load remains, with a warning.
            LoadCase loadCase = document.GetElements<LoadCase>().FirstOrNull(lc => lc.GetIdentityDataSafe().Guid.ToString() == lineLoad.Load_case);
            if (loadCase != null)
            {
                load.LoadCaseId = loadCase.Id;
                return Success("Line Load", lineLoadIdentity);
            }
            return Warning("Line Load", lineLoadIdentity, "Couldn't find load case for load");


        }
    }
}
