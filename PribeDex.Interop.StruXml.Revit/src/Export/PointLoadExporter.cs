/*
 * Turns Revit point loads into StruXml point load records, with one record for each nonzero force
 * or moment component. Execute passes each element through Transform and gathers the per-element
 * results into one ExportResult. Transform loads or creates the element's stored Identity and
 * finds its load case by name in the list given to the constructor. It then converts the location,
 * force and moment and builds the records, each taking the next value of the shared hashOrderId
 * counter. Finally it writes the Identity back to the element.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;
using static PribeDex.Interop.StruXml.Revit.Export.BaseExporter;
using static PribeDex.Interop.StruXml.Revit.Export.LoadExporter;
using UnitConverter = PribeDex.RevitVersion.UnitConverter;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class PointLoadExporter : LoadExporter
    {
        /// <summary>
        /// Load cases are looked up by exact name match, so any point load whose case name is not
        /// in this list is skipped with a warning.
        /// </summary>
        private List<Load_case_type> loadCases;

        public PointLoadExporter(ViewModel settings,
                            List<Load_case_type> loadCases)
             : base(settings)
        {
            this.loadCases = loadCases;
        }

        /// <summary>
        /// Results keep the input order, and each element adds a nested result holding zero or more
        /// records or a log message.
        /// </summary>
        public ExportResult<Point_load_type> Execute(List<Element> revitElements)
        {
            return new ExportResult<Point_load_type>(
                revitElements.Select(x => Transform(x)).ToList());
        }

        private ExportResult<Point_load_type> Transform(Element revitElement)
        {
            var pointLoadRevit = revitElement.As<PointLoad>();
            // Elements that are not PointLoad give an error message instead of throwing, so one
            // wrong element does not stop the export.
            if (pointLoadRevit == null)
            {
                return new LogMessage(LogType.Error, "Invalid Type!");
            }

            var entity = AnalyticalSchemas.GetEntity<Identity>(pointLoadRevit);
            var action = Modification_type.Modified;
            // With no stored Identity, the load gets a fresh Guid and is marked Added. Otherwise
            // it is marked Modified and HasChanged is cleared.
            if (entity == null)
            {
                entity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                action = Modification_type.Added;
            }
            else
            {
                entity.HasChanged = false;
            }

            // If several load cases share a name, the first one in the list is used.
            var selectedLoadCase = loadCases.FirstOrNull(lc => lc.Name == pointLoadRevit.LoadCaseName);

            if (selectedLoadCase == null)
            {
                // This return comes before SetUpdatedIdentityData, so a freshly created Identity
                // is not stored on the element, and the next export makes a new Guid.
                return new LogMessage(LogType.Warning, "No load case found for point load", entity.Guid.ToString());
            }

            var loc = pointLoadRevit.Point.ToPoint3D(true);

            var force = UnitConverter.RevitForceToSI1(pointLoadRevit.ForceVector).ToPoint3D(false).GildByEpsilon();
            var moment = UnitConverter.RevitMomentToSI1(pointLoadRevit.MomentVector).ToPoint3D(false).GildByEpsilon();
            var comment = Autodesk.Revit.DB.Extensions.GetParameterValue<string>(pointLoadRevit, "Comments");

            // This must run before the GetAdditionalData calls below, which read the per-component
            // Guids from the entity.
            SetLoadComponentGuids(entity);

            List<ExportResult<Point_load_type>> validityResult = new List<ExportResult<Point_load_type>>();

            // The zero tests are exact comparisons on the values after GildByEpsilon.
            bool fx = force.X != 0;
            bool fy = force.Y != 0;
            bool fz = force.Z != 0;
            bool mx = moment.X != 0;
            bool my = moment.Y != 0;
            bool mz = moment.Z != 0;

            // For example, force (0, 0, -5) with zero moment gives count 1, so the single Z record
            // uses the Identity's own Guid. Force (3, 0, -5) gives count 2, so each record uses
            // its component Guid instead.
            int count = fx.ToInt() + fy.ToInt() + fz.ToInt()
                      + mx.ToInt() + my.ToInt() + mz.ToInt();

            // Records are built in the order force X, Y, Z, then moment X, Y, Z, and this fixes
            // the order of the hashOrderId values they take.
            if (fx)
            {
                var pointLoad = new Point_load_type()
                {
                    Direction = Statics.DirectionX,
                    Load = new Location_value(loc, force.X),
                    Load_type = Force_load_type.Force,
                    Load_case = selectedLoadCase.Guid,
                    Last_change = entity.LastChangedDate,
                    Hash_order_id = (hashOrderId++).ToString(),
                    Action = action,
                    Guid = count == 1 ? entity.Guid.ToString() : entity.GetAdditionalData(forceXGuid),
                    Comment = comment
                };
                // Every record from this element shares the same Success result, built from the
                // element and its Identity.
                validityResult.Add(new ExportResult<Point_load_type>(pointLoad, Success(revitElement, entity)));
            }

            if (fy)
            {
                var pointLoad = new Point_load_type()
                {
                    Direction = Statics.DirectionY,
                    Load = new Location_value(loc, force.Y),
                    Load_type = Force_load_type.Force,
                    Load_case = selectedLoadCase.Guid,
                    Last_change = entity.LastChangedDate,
                    Hash_order_id = (hashOrderId++).ToString(),
                    Action = action,
                    Guid = count == 1 ? entity.Guid.ToString() : entity.GetAdditionalData(forceYGuid),
                    Comment = comment
                };
                validityResult.Add(new ExportResult<Point_load_type>(pointLoad, Success(revitElement, entity)));
            }

            if (fz)
            {
                var pointLoad = new Point_load_type()
                {
                    Direction = Statics.DirectionZ,
                    Load = new Location_value(loc, force.Z),
                    Load_type = Force_load_type.Force,
                    Load_case = selectedLoadCase.Guid,
                    Last_change = entity.LastChangedDate,
                    Hash_order_id = (hashOrderId++).ToString(),
                    Action = action,
                    Guid = count == 1 ? entity.Guid.ToString() : entity.GetAdditionalData(forceZGuid),
                    Comment = comment
                };
                validityResult.Add(new ExportResult<Point_load_type>(pointLoad, Success(revitElement, entity)));
            }

            // Moment records reuse the X, Y and Z direction values and differ from force records
            // only by Load_type Moment.
            if (mx)
            {
                var pointLoad = new Point_load_type()
                {
                    Direction = Statics.DirectionX,
                    Load = new Location_value(loc, moment.X),
                    Load_type = Force_load_type.Moment,
                    Load_case = selectedLoadCase.Guid,
                    Last_change = entity.LastChangedDate,
                    Hash_order_id = (hashOrderId++).ToString(),
                    Action = action,
                    Guid = count == 1 ? entity.Guid.ToString() : entity.GetAdditionalData(momentXGuid),
                    Comment = comment
                };
                validityResult.Add(new ExportResult<Point_load_type>(pointLoad, Success(revitElement, entity)));
            }

            if (my)
            {
                var pointLoad = new Point_load_type()
                {
                    Direction = Statics.DirectionY,
                    Load = new Location_value(loc, moment.Y),
                    Load_type = Force_load_type.Moment,
                    Load_case = selectedLoadCase.Guid,
                    Last_change = entity.LastChangedDate,
                    Hash_order_id = (hashOrderId++).ToString(),
                    Action = action,
                    Guid = count == 1 ? entity.Guid.ToString() : entity.GetAdditionalData(momentYGuid),
                    Comment = comment
                };
                validityResult.Add(new ExportResult<Point_load_type>(pointLoad, Success(revitElement, entity)));
            }

            if (mz)
            {
                var pointLoad = new Point_load_type()
                {
                    Direction = Statics.DirectionZ,
                    Load = new Location_value(loc, moment.Z),
                    Load_type = Force_load_type.Moment,
                    Load_case = selectedLoadCase.Guid,
                    Last_change = entity.LastChangedDate,
                    Hash_order_id = (hashOrderId++).ToString(),
                    Action = action,
                    Guid = count == 1 ? entity.Guid.ToString() : entity.GetAdditionalData(momentZGuid),
                    Comment = comment
                };
                validityResult.Add(new ExportResult<Point_load_type>(pointLoad, Success(revitElement, entity)));
            }

            // The Identity is saved even when every component is zero and no record was produced.
            AnalyticalSchemas.SetUpdatedIdentityData(pointLoadRevit, entity);

            // If all six components are zero, the result wraps an empty list, with no warning.
            return new ExportResult<Point_load_type>(validityResult);
        }
    }
}
