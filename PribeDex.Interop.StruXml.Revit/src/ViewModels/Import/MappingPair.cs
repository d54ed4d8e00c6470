/*
 * Plain data holders for the import dialog: one MappingVM per mappable type category, and public
 * boolean flags that record checkbox and button states.
 */
namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public class MappingViewModels
    {
        /// <summary>
        /// None of these fields is initialized here, so each is null until assigned.
        /// </summary>
        public MappingVM Materials;
        public MappingVM BeamSections;
        public MappingVM ColumnSections;
        public MappingVM FloorTypes;
        public MappingVM WallTypes;
        public MappingVM IsolatedFoundationTypes;
        public MappingVM WallFoundationTypes;
        public MappingVM SlabFoundationTypes;
        public MappingVM PanelTypes;
    }

    /// <summary>
    /// UnmappedTypeCreator reads some of these flags to choose which categories get new types; a
    /// fresh instance has every flag false, so it creates no types.
    /// </summary>
    public class IsEnabledFlags
    {
        public bool cBColumnsIsChecked;
        public bool cBBeamsIsChecked;
        public bool cBBracesIsChecked;
        public bool cBWallsIsChecked;
        public bool cBFloorsIsChecked;
        public bool cBProfiledPanelsIsChecked;
        public bool cBIsolatedFoundationsIsChecked;
        public bool cBWallFoundationsIsChecked;
        public bool cBSlabFoundationsIsChecked;
        public bool cBSupportsIsChecked;
        public bool cBGridsIsChecked;
        public bool cBLevelsIsChecked;
        public bool cBReferencePlanesIsChecked;
        public bool cBLoadsIsChecked;
        public bool cBReinforcementsIsChecked;

        public bool BtnMaterialsIsEnabled;
        public bool BtnSectionsIsEnabled;
        public bool BtnWallTypesIsEnabled;
        public bool BtnFloorTypesIsEnabled;
        public bool BtnFoundationsIsEnabled;
    }
}
