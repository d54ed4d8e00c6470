/*
 * Converts StruXml point loads into Revit point loads, one log message per element. The single
 * Load entry supplies both the position, converted to feet, and the scalar value. Direction scaled
 * by that value becomes either the force or the moment vector, chosen by Load_type, while the
 * other stays zero. The created load is tagged with the source identity and comment and linked to
 * the load case with the matching stored Guid.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.RevitVersion;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class PointLoadImporter : BaseImporter
    {
        public PointLoadImporter(ViewModel settings) : base(settings) { }
        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            return struXmlElements.SelectList(x => Transform(x));
        }

        private LogMessage Transform(ICommonProperties struXmlElement)
        {
            Point_load_type pointLoad = struXmlElement.As<Point_load_type>();
            if (pointLoad == null) return new LogMessage(LogType.Error, "Invalid Type!");

            Identity pointLoadIdentity = new Identity(new System.Guid(pointLoad.Guid), pointLoad.Last_change);
            XYZ loadPosition = pointLoad.Load.ToXYZ(convertToFeets: true);

            XYZ forceVector = new XYZ(0, 0, 0);
            XYZ momentVector = new XYZ(0, 0, 0);
            // A Load_type matching neither case leaves both vectors zero.
            switch (pointLoad.Load_type)
            {
                case Force_load_type.Force: // Force
                    {
                        // For example, Direction (0,0,-1) with Val 10 gives (0,0,-10) in SI before
                        // conversion to Revit force units.
                        forceVector = (pointLoad.Direction * pointLoad.Load.Val).ToXYZ().SIToRevitForce1();
                        break;
                    }
                case Force_load_type.Moment: // Moment
                    {
                        momentVector = (pointLoad.Direction * pointLoad.Load.Val).ToXYZ().SIToRevitMoment1();
                        break;
                    }
            }

            // Unlike the area and line importers, creation here is not wrapped in a try block.
            PointLoad load = PointLoad.Create(document, loadPosition, forceVector, momentVector, null, null);
            load.SetEntity(pointLoadIdentity);
            load.SetParameterValue("Comments", pointLoad.Comment);

            // The first load case whose identity Guid string equals Load_case is chosen. With no
            // match the point load is kept and only a warning is returned.
            LoadCase loadCase = document.GetElements<LoadCase>().FirstOrNull(lc => lc.GetIdentityDataSafe().Guid.ToString() == pointLoad.Load_case);
            if (loadCase != null)
            {
                load.LoadCaseId = loadCase.Id;
                return Success("Point Load", pointLoadIdentity);
            }
            return Warning("Point Load", pointLoadIdentity, "Couldn't find load case for load");
        }
    }
}
