/*
 * Implements a Revit dynamic updater that tracks model changes for StruXml exchange.
 * RegisterUpdater must run first: it registers the updater once per session and adds triggers for
 * structural, analytical, boundary-condition and load categories. When a triggering change
 * happens, Revit calls Execute. Execute only acts when the project information carries an Identity
 * entity. In that case it marks the document as changed, passes the deleted ids to the shared
 * DeletedElementsCollection, removes the Identity entity from added elements and flags modified
 * elements. The deletedElements dictionary is separate and is only filled through
 * GetDeletedElements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.Exceptions;
using System.Collections.ObjectModel;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Updaters
{
    /// <summary>
    /// Class to handle Analytical Elements Created
    /// </summary>
    class ElementChanged : IUpdater
    {
        /// <summary>
        /// Pairs the add-in id with a fixed Guid. RegisterUpdater and every AddTrigger call
        /// identify this updater by that id.
        /// </summary>
        private readonly UpdaterId updaterId = new UpdaterId(Application.AddInId,
            new Guid("0e6bede9-7571-4e64-bad2-c16793fd5663"));

        /// <summary>
        /// Holds one deleted-id collection per document, keyed by the project information's
        /// UniqueId.
        /// </summary>
        private readonly Dictionary<string, ObservableCollection<ElementId>> deletedElements;

        public ElementChanged()
        {
            deletedElements = new Dictionary<string, ObservableCollection<ElementId>>();
        }

        public UpdaterId GetUpdaterId()
        {
            return UpdaterId;
        }

        /// <summary>
        /// The four steps run in order. If one throws Revit's InvalidOperationException, the
        /// exception is swallowed and the steps after it are skipped for this change.
        /// </summary>
        public void Execute(UpdaterData data)
        {
            Document doc = data.GetDocument();
            // Documents whose project information has no Identity entity are left untouched.
            if (AnalyticalSchemas.GetEntity<Identity>(doc.ProjectInformation) != null)
            {
                try
                {
                    UpdateDocument(data);
                    UpdateDeletedCollection(data);
                    UpdateAdded(data);
                    FlagModifiedElements(data);
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Repeated calls for the same project return the same collection instance, so callers can
        /// keep observing it. The first call for a project creates and stores an empty collection.
        /// </summary>
        public ObservableCollection<ElementId> GetDeletedElements(Document document)
        {
            ObservableCollection<ElementId> delElements;

            if (!deletedElements.TryGetValue(document.ProjectInformation.UniqueId, out delElements))
            {
                delElements = new ObservableCollection<ElementId>();
                deletedElements[document.ProjectInformation.UniqueId] = delElements;
            }
            return delElements;
        }

        public string GetAdditionalInformation()
        {
            return String.Empty;
        }

        /// <summary>
        /// Revit uses this priority to order updaters that respond to the same change.
        /// </summary>
        public ChangePriority GetChangePriority()
        {
            return ChangePriority.Structure;
        }

        public UpdaterId UpdaterId
        {
            get { return updaterId; }
        }

        public string GetUpdaterName()
        {
            return "StruXml Updater";
        }

        /// <summary>
        /// The registration and the triggers are added only while the id is unregistered. Later
        /// calls only set the optional flag again.
        /// </summary>
        internal void RegisterUpdater()
        {
            UpdaterId updatId = UpdaterId;
            bool isRegistered = UpdaterRegistry.IsUpdaterRegistered(updatId);

            if (!isRegistered)
            {
                //register
                UpdaterRegistry.RegisterUpdater(this);

                // These model categories get only the generic addition, geometry and any-change
                // triggers.
                AddTriggers(BuiltInCategory.OST_Walls);
                AddTriggers(BuiltInCategory.OST_Floors);
                AddTriggers(BuiltInCategory.OST_StructuralFraming);
                AddTriggers(BuiltInCategory.OST_StructuralColumns);
                AddTriggers(BuiltInCategory.OST_StructuralFoundation);

                // These analytical categories also get a trigger for each parameter in the
                // matching list.
                AddTriggers(BuiltInCategory.OST_FloorAnalytical, GetAnalyticalSlabParameters());
                AddTriggers(BuiltInCategory.OST_WallAnalytical, GetAnalyticalWallParameters());
                AddTriggers(BuiltInCategory.OST_ColumnAnalytical, GetAnalyticalColumnParameters());
                AddTriggers(BuiltInCategory.OST_BeamAnalytical, GetAnalyticalBeamParameters());
                AddTriggers(BuiltInCategory.OST_BoundaryConditions, GetBoundaryConditionParameters());

                // These analytical foundation categories and the load categories below get only
                // the generic triggers.
                AddTriggers(BuiltInCategory.OST_FoundationSlabAnalytical);
                AddTriggers(BuiltInCategory.OST_IsolatedFoundationAnalytical);
                AddTriggers(BuiltInCategory.OST_WallFoundationAnalytical);

                // Load updaters
                AddTriggers(BuiltInCategory.OST_PointLoads);
                AddTriggers(BuiltInCategory.OST_LineLoads);
                AddTriggers(BuiltInCategory.OST_AreaLoads);
                AddTriggers(BuiltInCategory.OST_LoadCases);
            }

            // An optional updater lets Revit open documents changed under it without warning when
            // the add-in is absent.
            UpdaterRegistry.SetIsUpdaterOptional(updatId, true);
        }

        /// <summary>
        /// Lists the moment and force releases at both beam ends on three axes, plus rigid links:
        /// 13 parameters in all.
        /// </summary>
        private static BuiltInParameter[] GetAnalyticalBeamParameters()
        {
            BuiltInParameter[] aParameters = {
                                                 BuiltInParameter.STRUCTURAL_START_RELEASE_MX,
                                                 BuiltInParameter.STRUCTURAL_START_RELEASE_MY,
                                                 BuiltInParameter.STRUCTURAL_START_RELEASE_MZ,
                                                 BuiltInParameter.STRUCTURAL_END_RELEASE_MX,
                                                 BuiltInParameter.STRUCTURAL_END_RELEASE_MY,
                                                 BuiltInParameter.STRUCTURAL_END_RELEASE_MZ,
                                                 BuiltInParameter.STRUCTURAL_START_RELEASE_FX,
                                                 BuiltInParameter.STRUCTURAL_START_RELEASE_FY,
                                                 BuiltInParameter.STRUCTURAL_START_RELEASE_FZ,
                                                 BuiltInParameter.STRUCTURAL_END_RELEASE_FX,
                                                 BuiltInParameter.STRUCTURAL_END_RELEASE_FY,
                                                 BuiltInParameter.STRUCTURAL_END_RELEASE_FZ,
                                                 BuiltInParameter.STRUCTURAL_ANALYTICAL_RIGID_LINKS
                                             };
            return aParameters;
        }

        /// <summary>
        /// This list mirrors the beam list, but for the column's top and bottom ends.
        /// </summary>
        private static BuiltInParameter[] GetAnalyticalColumnParameters()
        {
            BuiltInParameter[] aParameters = {
                                                 BuiltInParameter.STRUCTURAL_TOP_RELEASE_MX,
                                                 BuiltInParameter.STRUCTURAL_TOP_RELEASE_MY,
                                                 BuiltInParameter.STRUCTURAL_TOP_RELEASE_MZ,
                                                 BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_MX,
                                                 BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_MY,
                                                 BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_MZ,
                                                 BuiltInParameter.STRUCTURAL_TOP_RELEASE_FX,
                                                 BuiltInParameter.STRUCTURAL_TOP_RELEASE_FY,
                                                 BuiltInParameter.STRUCTURAL_TOP_RELEASE_FZ,
                                                 BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_FX,
                                                 BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_FY,
                                                 BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_FZ,
                                                 BuiltInParameter.STRUCTURAL_ANALYTICAL_RIGID_LINKS
                                             };
            return aParameters;
        }

        /// <summary>
        /// Lists the slab's analytical projection, its offset, and the analytical model switch.
        /// </summary>
        private static BuiltInParameter[] GetAnalyticalSlabParameters()
        {
            BuiltInParameter[] aParameters = {
                                                 BuiltInParameter.STRUCTURAL_FLOOR_ANALYTICAL_PROJECT,
                                                 BuiltInParameter.STRUCTURAL_FLOOR_ANALYTICAL_PROJECT_OFFSET,
                                                 BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL
                                             };
            return aParameters;
        }

        /// <summary>
        /// Lists the wall's bottom and top analytical projection, plus the analytical model switch.
        /// </summary>
        private static BuiltInParameter[] GetAnalyticalWallParameters()
        {
            BuiltInParameter[] aParameters = {
                                                 BuiltInParameter.STRUCTURAL_WALL_BOTTOM_PROJECTION,
                                                 BuiltInParameter.STRUCTURAL_WALL_TOP_PROJECTION,
                                                 BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL
                                             };
            return aParameters;
        }

        /// <summary>
        /// Lists the direction and restraint settings for translation and rotation on X, Y and Z:
        /// 12 parameters.
        /// </summary>
        private static BuiltInParameter[] GetBoundaryConditionParameters()
        {
            BuiltInParameter[] aParameters = {
                                                 BuiltInParameter.BOUNDARY_DIRECTION_X,
                                                 BuiltInParameter.BOUNDARY_DIRECTION_Y,
                                                 BuiltInParameter.BOUNDARY_DIRECTION_Z,
                                                 BuiltInParameter.BOUNDARY_RESTRAINT_X,
                                                 BuiltInParameter.BOUNDARY_RESTRAINT_Y,
                                                 BuiltInParameter.BOUNDARY_RESTRAINT_Z,
                                                 BuiltInParameter.BOUNDARY_DIRECTION_ROT_X,
                                                 BuiltInParameter.BOUNDARY_DIRECTION_ROT_Y,
                                                 BuiltInParameter.BOUNDARY_DIRECTION_ROT_Z,
                                                 BuiltInParameter.BOUNDARY_RESTRAINT_ROT_X,
                                                 BuiltInParameter.BOUNDARY_RESTRAINT_ROT_Y,
                                                 BuiltInParameter.BOUNDARY_RESTRAINT_ROT_Z
                                             };
            return aParameters;
        }

        /// <summary>
        /// Every category receives three triggers (addition, geometry, any change) on one shared
        /// category filter. Then one parameter trigger is added per listed parameter, so a null
        /// list stops after the three triggers.
        /// </summary>
        private void AddTriggers(BuiltInCategory category,
           IEnumerable<BuiltInParameter> parameters = null)
        {

            ElementCategoryFilter filter = new ElementCategoryFilter(category);
            UpdaterRegistry.AddTrigger(UpdaterId, filter, Element.GetChangeTypeElementAddition());
            UpdaterRegistry.AddTrigger(UpdaterId, filter, Element.GetChangeTypeGeometry());
            UpdaterRegistry.AddTrigger(UpdaterId, filter, Element.GetChangeTypeAny());

            if (parameters == null)
            {
                return;
            }

            foreach (BuiltInParameter parameter in parameters)
            {
                // The ElementId is built directly from the BuiltInParameter value.
                UpdaterRegistry.AddTrigger(UpdaterId, filter, Element.GetChangeTypeParameter(new ElementId(parameter)));
            }
        }

        /// <summary>
        /// Sets the change flag through AnalyticalSchemas.UpdateChangeFlag, passing true twice, for
        /// each element Revit reports as modified.
        /// </summary>
        private void FlagModifiedElements(UpdaterData data)
        {
            List<ElementId> ids = data.GetModifiedElementIds().ToList();
            // Returns at once when nothing was modified.
            if (ids.Count < 1) return;

            Document doc = data.GetDocument();

            foreach (ElementId id in ids)
            {
                AnalyticalSchemas.UpdateChangeFlag(doc.GetElement(id), true, true);
            }
        }

        /// <summary>
        /// Removes the Identity entity from each added element that the document can resolve, so no
        /// added element keeps an identity from an earlier state.
        /// </summary>
        private void UpdateAdded(UpdaterData data)
        {
            List<ElementId> ids = data.GetAddedElementIds().ToList();

            if (ids.Count < 1) return;

            Document doc = data.GetDocument();

            foreach (ElementId id in ids)
            {
                Element el = doc.GetElement(id);
                // Ids that no longer resolve to an element are skipped.
                if (el == null) continue;

                // it is marked deleted but added, this handles undo delete 
                el.DeleteEntity(AnalyticalSchemas.IdentitySchema);
            }
        }

        /// <summary>
        /// Passes the deleted ids, with their document, to the shared DeletedElementsCollection
        /// instance.
        /// </summary>
        private void UpdateDeletedCollection(UpdaterData data)
        {
            Document doc = data.GetDocument();
            DeletedElementsCollection.Instance.Add(doc, data.GetDeletedElementIds());
        }



        /// <summary>
        /// Marks the whole project as changed by writing a changed Identity, dated now, onto the
        /// project information.
        /// </summary>
        private void UpdateDocument(UpdaterData data)
        {
            Document doc = data.GetDocument();

            // When no entity exists, a new Identity with a fresh Guid is created instead.
            Identity id = AnalyticalSchemas.GetEntity<Identity>(doc.ProjectInformation) ??
                          new Identity(Guid.NewGuid(), StruXmlTime.Now, true);

            id.HasChanged = true;
            id.LastChangedDate = StruXmlTime.Now;

            // The sub-transaction nests inside the transaction that triggered the updater, and the
            // entity write happens inside it.
            SubTransaction tranny = new SubTransaction(doc);
            tranny.Start();
            AnalyticalSchemas.SetEntity(doc.ProjectInformation, id);
            tranny.Commit();
        }


    }
}
