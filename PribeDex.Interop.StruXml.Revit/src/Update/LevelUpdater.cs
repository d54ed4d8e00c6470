/*
 * Writes imported storey data onto existing Revit levels. UpdateLevels collects every Level in the
 * document, reads each one's Identity entity, and pairs each storey with the level whose identity
 * Guid string equals the storey's Guid. It then hands each pair to UpdateLevel. UpdateLevel sets
 * elevation, name and last-change date, and reports the outcome through the base reader's report
 * methods.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Import;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using Autodesk.Revit.UI;
using System;

namespace PribeDex.Interop.StruXml.Revit.Update
{
    public class LevelUpdater : BaseReader
    {
        public LevelUpdater(ExternalCommandData commandData, Action<double?, LogEntry> log, SettingsVM importSettings)
            : base(commandData, log, importSettings)
        {

        }

        public void UpdateLevels(List<Storey_type> storeys)
        {
            FilteredElementCollector collector = new FilteredElementCollector(document);
            collector = collector.OfClass(typeof(Level));
            var revitLevelsList = (from m in collector.ToElements()
                                   let level = m as Level
                                   select level).ToList();

            // This query is deferred, so the Identity lookups run again for every storey matched
            // below.
            var levelsWithIdentities =
                revitLevelsList.Select(x => new Pair<Level, Identity>(x, AnalyticalSchemas.GetEntity<Identity>(x)));

            // First throws InvalidOperationException when no level carries the storey's Guid.
            // Because pairs is lazy, that happens inside the foreach, after earlier storeys were
            // already updated.
            var pairs =
                storeys.Select(
                    x => new Pair<Storey_type, Level>(x, levelsWithIdentities.First(y => y.Second.Guid.ToString() == x.Guid).First));


            foreach (var storeyPair in pairs)
            {

                UpdateLevel(storeyPair);
            }
        }

        public void UpdateLevel(Pair<Storey_type, Level> storeyPair)
        {
            Storey_type story = storeyPair.First;
            Level level = storeyPair.Second;
            ExtendedReportItemData reportItem1 = new ExtendedReportItemData()
            {
                AttributeOperation = ExtendedReportItemData.NotUpdated,
                AttributeName = "Level",
                AttributeType = "Level",
                AttributeID = story.Name + " (" + story.Guid + ")",
                GUID = story.Guid
            };
            Identity identity = AnalyticalSchemas.GetEntity<Identity>(level);

            // Divides the storey origin's Z by Statics.Feet to get the value assigned to the
            // level's elevation.
            double elevation = story.Origo.Z / Statics.Feet;
            level.Elevation = elevation;

            // Reads the elevation back; if Revit kept a different value, an error is reported, but
            // the name and date are still updated afterwards.
            if (level.Elevation != elevation)
                ErrorReport("Storey", reportItem1.AttributeID, "Elevation value changing is not allowed.", reportItem1);

            // Renaming is only attempted when the level already has a non-empty name. Any
            // exception from the setter is swallowed, leaving the old name.
            if (level.Name != "")
            {
                try
                {
                    level.Name = story.Name;
                }
                catch (Exception)
                {

                }
            }

            // The new date reaches the level only through the SetEntity call that follows.
            identity.LastChangedDate = story.Last_change;

            AnalyticalSchemas.SetEntity(level, identity);

            // This runs even after an elevation error, so such a storey gets both an error and a
            // success report.
            reportItem1.AttributeOperation = ExtendedReportItemData.Updated;
            SuccessReport("Storey", reportItem1.AttributeID, reportItem1);
        }
    }
}
