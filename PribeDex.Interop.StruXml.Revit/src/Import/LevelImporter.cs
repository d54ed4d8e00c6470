using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    class LevelImporter : BaseImporter
    {
        public LevelImporter(ViewModel settings)
            : base(settings)
        {
        }

        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            return struXmlElements.SelectList(x => Transform(x));
        }

        private LogMessage Transform(ICommonProperties struXmlElement)
        {
            Storey_type storeyData = struXmlElement.As<Storey_type>();

            // A wrong element type is reported as an error entry instead of stopping the import.
            if (storeyData == null)
                return new LogMessage(LogType.Error, "Invalid Type!", null);

            // Keeps the imported guid and last-change date with the change flag cleared. A
            // malformed guid string throws here and is not logged.
            Identity id = new Identity(new Guid(storeyData.Guid), storeyData.Last_change, false);
            //Level objects in Revit
            // Revit units for elevation is imperial (i.e. feet!)
            double elevation = storeyData.Origo.Z / Statics.Feet;
            // Only the Z of the storey origin is used. It is divided by Statics.Feet to give the
            // feet Revit expects for elevation.
            Level rvtLevel = Level.Create(document, elevation);
            // Try to set StruXmlName, a warning message is returned if it fails
            string warning = null;
            // Only this step can produce a warning. A failed rename below stays silent.
            var setNameParameterWarning = this.SetStruXmlNameParameter(rvtLevel, storeyData.Name);
            if (setNameParameterWarning != null)
                warning = setNameParameterWarning;

            // Try to set name as well
            if (storeyData.Name != "")
            {
                // An empty name skips the rename altogether. A name already used by another level,
                // or otherwise rejected, throws, and the level keeps the name Revit gave it.
                try
                {
                    rvtLevel.Name = storeyData.Name;
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    // Not a valid name... ignore it
                }
            }
            //Set attribute
            rvtLevel.SetEntity(id);

            // With no warning this reports plain success.
            return SuccessOrWarning("Level", id, warning);
        }
    }
}
