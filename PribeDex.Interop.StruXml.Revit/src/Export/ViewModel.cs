/*
 * Drives the export wizard as a WPF view model. Button methods move through the Settings,
 * Conversion, MaterialMapping, SectionMapping and Report tabs. Each Next stores the current
 * choices and rebuilds the data of the following tab. All choices live in one SavedData object:
 * Store copies the visible state into a new one and makes it current, while Load and UpdateOptions
 * apply it back to the screen. The JSON file is written only by Export and CloseButton. The export
 * runs the exporters inside a Revit transaction that is committed only when the file has been
 * saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// State and buttons of the export wizard: settings, conversions, material and section mapping, report.
    /// Kept between runs through SavedData; the file dialogs are only opened by the button methods.
    /// </summary>
    internal class ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The constructor reads this file, and Export and CloseButton write it.
        /// </summary>
        const string SavedDataFile = "ExportSavedData.json";
        /// <summary>
        /// SelectedTabIndex exposes these values as the ints 0 to 4, so reordering the members
        /// changes which index each tab has.
        /// </summary>
        public enum Tab { Settings, Conversion, MaterialMapping, SectionMapping, Report }
        public enum PositionBases { InternalOrigin, ProjectBasePoint, SurveyPoint }

        /// <summary>
        /// The last stored or loaded choices. Store replaces it; UpdateOptions, the mapping updates
        /// and UpdateConversions read names from it.
        /// </summary>
        SavedData savedData;
        Tab selectedTab;
        string filePath;
        Eurocodetype eurocode;
        bool onlySelected, parameterAsFemId;
        string parameterAsFemIdName;

        public event PropertyChangedEventHandler PropertyChanged;
        void Changed(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public ViewModel(ExternalCommandData commandData) : this(commandData.Application, SavedDataFile.FromJson<SavedData>()) { }

        /// <summary>
        /// A null savedData falls back to empty defaults. ActiveUIDocument is dereferenced at once,
        /// so a document must be open.
        /// </summary>
        public ViewModel(UIApplication uIApplication, SavedData savedData)
        {
            UIApplication = uIApplication;
            UIDocument = uIApplication.ActiveUIDocument;
            Document = UIDocument.Document;
            Load(savedData ?? new SavedData());
        }

        public Document Document { get; }
        public UIApplication UIApplication { get; }
        public UIDocument UIDocument { get; }

        /// <summary>Closes the window that shows this view model; set by the window.</summary>
        public Action Close { get; set; }

        /// <summary>
        /// Both names are raised, so bindings to either the enum or the index refresh.
        /// </summary>
        public Tab SelectedTab { get => selectedTab; set { selectedTab = value; Changed(nameof(SelectedTab)); Changed(nameof(SelectedTabIndex)); } }
        public int SelectedTabIndex { get => (int)selectedTab; set => SelectedTab = (Tab)value; }

        public string FilePath { get => filePath; set { filePath = value; Changed(nameof(FilePath)); } }
        public Eurocodetype Eurocode { get => eurocode; set { eurocode = value; Changed(nameof(Eurocode)); } }
        public IEnumerable<Eurocodetype> Eurocodes => Enum.GetValues(typeof(Eurocodetype)).Cast<Eurocodetype>();
        public bool OnlySelected { get => onlySelected; set { onlySelected = value; Changed(nameof(OnlySelected)); } }
        public bool ParameterAsFemId { get => parameterAsFemId; set { parameterAsFemId = value; Changed(nameof(ParameterAsFemId)); } }
        public string ParameterAsFemIdName { get => parameterAsFemIdName; set { parameterAsFemIdName = value; Changed(nameof(ParameterAsFemIdName)); } }

        /// <summary>
        /// Replaced as a whole by Load and UpdateConversions, but only UpdateConversions raises a
        /// change for it.
        /// </summary>
        public List<ConversionSetting> Conversions { get; private set; } = new List<ConversionSetting>();

        /// <summary>The StruXML materials and sections of the loaded libraries.</summary>
        public List<Material_type> MaterialLibrary { get; } = new List<Material_type>();
        /// <summary>
        /// Like MaterialLibrary, this list only grows: loading appends items whose Guid is not yet
        /// present, and nothing here clears it, not even a reset.
        /// </summary>
        public List<Section_type> SectionLibrary { get; } = new List<Section_type>();

        /// <summary>Mapping targets: Default and the library items; default targets: None and the library items.</summary>
        public List<StruXmlElement> MaterialOptions { get; private set; } = new List<StruXmlElement>();
        public List<StruXmlElement> SectionOptions { get; private set; } = new List<StruXmlElement>();
        /// <summary>
        /// Index 0 of each default list is the shared None element, and Store's Kept depends on
        /// that position.
        /// </summary>
        public List<StruXmlElement> DefaultMaterialOptions { get; private set; } = new List<StruXmlElement>();
        public List<StruXmlElement> DefaultSectionOptions { get; private set; } = new List<StruXmlElement>();

        /// <summary>
        /// Rows are keyed by RevitElement.Text, both here (one row per text) and in the saved
        /// dictionary.
        /// </summary>
        public List<MappingElement> MaterialMapping { get; private set; } = new List<MappingElement>();
        public List<SectionMappingElement> SectionMapping { get; private set; } = new List<SectionMappingElement>();
        public GuidDeduplicator GuidDeduplicator { get; } = new GuidDeduplicator();

        public StruXmlElement DefaultConcreteMaterial { get; set; }
        public StruXmlElement DefaultSteelMaterial { get; set; }
        public StruXmlElement DefaultTimberMaterial { get; set; }
        public StruXmlElement DefaultConcreteSection { get; set; }
        public StruXmlElement DefaultSteelSection { get; set; }
        public StruXmlElement DefaultTimberSection { get; set; }

        public List<LogMessage> Log { get; private set; } = new List<LogMessage>();
        /// <summary>
        /// Null until the first Export; after that it holds the exported database, whether or not
        /// the save succeeded.
        /// </summary>
        public Database Database { get; private set; }

        #region Settings kept between runs

        /// <summary>
        /// Values are assigned through the properties, so each one raises its change event. The
        /// libraries and the current mapping rows are left unchanged.
        /// </summary>
        void Load(SavedData data)
        {
            savedData = data;
            FilePath = data.FilePath;
            Eurocode = data.Eurocode;
            OnlySelected = data.OnlySelected;
            ParameterAsFemId = data.parameterAsFemId;
            ParameterAsFemIdName = data.parameterAsFemIdName;
            Conversions = new List<ConversionSetting>(); // the rows shown before a reset are not stored over it
            // Must run after savedData is set, because the defaults are picked by their saved
            // names.
            UpdateOptions();
        }

        /// <summary>
        /// Builds on copies of the old dictionaries, so saved conversions and mappings for items
        /// not shown now survive.
        /// </summary>
        SavedData Store()
        {
            // A saved default that no loaded library offers shows as None (the first option); its name is kept for the library that offers it.
            string Kept(StruXmlElement pick, List<StruXmlElement> options, string saved) => pick == options[0] && options.All(o => o.Text != saved) ? saved : pick?.Text ?? "";
            // How Kept works, for a saved steel default S355 with no library offering it: the pick
            // is None, no option is named S355, so S355 is written instead of None. If S355 is
            // offered and the user picks None, None is written.
            var data = new SavedData
            {
                FilePath = FilePath ?? "", Eurocode = Eurocode, OnlySelected = OnlySelected,
                parameterAsFemId = ParameterAsFemId, parameterAsFemIdName = ParameterAsFemIdName ?? "",
                Conversion = new Dictionary<string, (bool, string)>(savedData.Conversion),
                MaterialMapping = new Dictionary<string, string>(savedData.MaterialMapping),
                SectionMapping = new Dictionary<string, string>(savedData.SectionMapping),
                DefaultConcreteMaterial = Kept(DefaultConcreteMaterial, DefaultMaterialOptions, savedData.DefaultConcreteMaterial),
                DefaultSteelMaterial = Kept(DefaultSteelMaterial, DefaultMaterialOptions, savedData.DefaultSteelMaterial),
                DefaultTimberMaterial = Kept(DefaultTimberMaterial, DefaultMaterialOptions, savedData.DefaultTimberMaterial),
                DefaultConcreteSection = Kept(DefaultConcreteSection, DefaultSectionOptions, savedData.DefaultConcreteSection),
                DefaultSteelSection = Kept(DefaultSteelSection, DefaultSectionOptions, savedData.DefaultSteelSection),
                DefaultTimberSection = Kept(DefaultTimberSection, DefaultSectionOptions, savedData.DefaultTimberSection),
            };
            // Overwrites the copied entries only for the rows shown now, keyed by the name of the
            // item converted from.
            foreach (var c in Conversions) data.Conversion[c.ConvertFrom.Name] = (c.Selected, c.ConvertTo.Name);
            // Rows without a choice are skipped, so any earlier saved choice for that material is
            // kept.
            foreach (var m in MaterialMapping.Where(m => m.StruXmlElement != null)) data.MaterialMapping[m.RevitElement.Text] = m.StruXmlElement.Text;
            foreach (var m in SectionMapping.Where(m => m.StruXmlElement != null)) data.SectionMapping[m.RevitElement.Text] = m.StruXmlElement.Text;
            return savedData = data;
        }

        /// <summary>Rebuilds the mapping targets from the libraries and picks the saved defaults among them.</summary>
        void UpdateOptions()
        {
            // Each library item is wrapped once, and the same instances back both the mapping
            // targets and the default lists.
            var items = MaterialLibrary.Select(m => new StruXmlElement(m)).Concat(SectionLibrary.Select(s => new StruXmlElement(s))).ToList();
            // A new None instance is created on each call. Pick falls back to it, and Kept
            // compares against it by reference, so it must be the one placed first in both default
            // lists.
            var none = new StruXmlElement("None");
            // Default sits at index 0 of the mapping targets; Skip(1) below drops it so that the
            // default lists start with None instead.
            MaterialOptions = items.Where(x => x.Element_ is Material_type).Prepend(new StruXmlElement(new Default())).ToList();
            SectionOptions = items.Where(x => x.Element_ is Section_type).Prepend(new StruXmlElement(new Default())).ToList();
            DefaultMaterialOptions = MaterialOptions.Skip(1).Prepend(none).ToList();
            DefaultSectionOptions = SectionOptions.Skip(1).Prepend(none).ToList();
            // Matching is by Text only, so of two library items with the same name, the first one
            // loaded wins.
            StruXmlElement Pick(List<StruXmlElement> options, string text) => options.FirstOrDefault(x => x.Text == text) ?? none;
            DefaultConcreteMaterial = Pick(DefaultMaterialOptions, savedData.DefaultConcreteMaterial);
            DefaultSteelMaterial = Pick(DefaultMaterialOptions, savedData.DefaultSteelMaterial);
            DefaultTimberMaterial = Pick(DefaultMaterialOptions, savedData.DefaultTimberMaterial);
            DefaultConcreteSection = Pick(DefaultSectionOptions, savedData.DefaultConcreteSection);
            DefaultSteelSection = Pick(DefaultSectionOptions, savedData.DefaultSteelSection);
            DefaultTimberSection = Pick(DefaultSectionOptions, savedData.DefaultTimberSection);
            // All ten names are raised because every list and default now refers to new instances.
            foreach (var name in new[] { nameof(MaterialOptions), nameof(SectionOptions), nameof(DefaultMaterialOptions), nameof(DefaultSectionOptions),
                nameof(DefaultConcreteMaterial), nameof(DefaultSteelMaterial), nameof(DefaultTimberMaterial),
                nameof(DefaultConcreteSection), nameof(DefaultSteelSection), nameof(DefaultTimberSection) })
                Changed(name);
        }

        #endregion

        #region Libraries and mappings

        /// <summary>Adds the materials of a StruXML library file to the mapping targets.</summary>
        public void LoadMaterialLibrary(string path)
        {
            // Stores first because the rebuilds below read savedData, so choices made on screen
            // would otherwise be lost.
            Store();
            // Items whose Guid is already loaded are skipped, so loading the same file twice adds
            // nothing.
            MaterialLibrary.AddRange(Database.Load(path).Materials.Material.Where(m => MaterialLibrary.All(x => x.Guid != m.Guid)));
            UpdateOptions();
            UpdateMaterialMapping();
        }

        /// <summary>Adds the sections of a StruXML library file to the mapping targets.</summary>
        public void LoadSectionLibrary(string path)
        {
            Store();
            SectionLibrary.AddRange(Database.Load(path).Sections.Section.Where(s => SectionLibrary.All(x => x.Guid != s.Guid)));
            UpdateOptions();
            UpdateSectionMapping();
        }

        IEnumerable<Element> RelatedTo(Func<ConversionSetting.ConvertTo_, bool> has) =>
            Conversions.Where(c => c.Selected && has(c.ConvertTo)).SelectMany(c => c.Related);

        /// <summary>
        /// Rows group by the text of the Revit type, so elements that share a material or section
        /// type share one row and its ElementIds. Elements without a type are dropped. A saved
        /// choice that no option offers gives a null target. Example: two beams of HEA: HEA200 and
        /// one of IPE: IPE300 give two rows, with two ids and one id.
        /// </summary>
        List<SectionMappingElement> Mapping(IEnumerable<(Element user, Element type)> revitElements, List<StruXmlElement> options, Dictionary<string, string> saved) =>
            revitElements.Where(e => e.type != null).GroupBy(e => RevitElement.GetText(e.type)).Select(g => new SectionMappingElement(new RevitElement(g.First().type),
                saved.TryGetValue(g.Key, out var text) ? options.FirstOrDefault(o => o.Text == text) : null) { ElementIds = g.Select(e => e.user.Id).ToList() }).ToList();

        /// <summary>One row per Revit material of the selected elements that carry a material; the saved choice is kept.</summary>
        public void UpdateMaterialMapping()
        {
            // ToList<MappingElement> compiles because SectionMappingElement derives from
            // MappingElement; the rows remain SectionMappingElement objects.
            MaterialMapping = Mapping(RelatedTo(c => c.HasMaterial).OfType<AnalyticalElement>().Select(e => ((Element)e, Document.GetElement(e.MaterialId))),
                MaterialOptions, savedData.MaterialMapping).ToList<MappingElement>();
            Changed(nameof(MaterialMapping));
        }

        /// <summary>One row per section type of the selected members; the saved choice is kept.</summary>
        public void UpdateSectionMapping()
        {
            SectionMapping = Mapping(RelatedTo(c => c.HasSection).OfType<AnalyticalMember>().Select(e => ((Element)e, Document.GetElement(e.SectionTypeId))),
                SectionOptions, savedData.SectionMapping);
            Changed(nameof(SectionMapping));
        }

        /// <summary>Gathers the elements to export and groups them by conversion, with the saved choices.</summary>
        public void UpdateConversions()
        {
            // Rows come from a new collection of elements. Each row then takes its saved tick and
            // target by ConvertFrom name; a saved target that is not among its options leaves the
            // proposed target in place.
            Conversions = ConversionSetting.GetConversionSettings(new DataCollector(this).GetElements());
            foreach (var c in Conversions)
                if (savedData.Conversion.TryGetValue(c.ConvertFrom.Name, out var saved))
                {
                    c.Selected = saved.Item1;
                    c.ConvertTo = c.ConversionOptions.FirstOrDefault(o => o.Name == saved.Item2) ?? c.ConvertTo;
                }
            Changed(nameof(Conversions));
        }

        #endregion

        #region Export

        /// <summary>
        /// Runs the exporters in a transaction (they write identity data on the elements), adds the
        /// materials and sections the elements refer to and saves the database to FilePath.
        /// </summary>
        public void Export()
        {
            // The settings are written before exporting, so they survive even if an exporter
            // throws.
            Store().ToJson(SavedDataFile);
            using (var transaction = new Transaction(Document, "Export to StruXml"))
            {
                transaction.Start();
                var result = new Exporter(this).Execute();
                // Only library items whose Guid is referenced by a bar or slab part are added to
                // the file. Sections are read from bars only.
                var materials = result.Database.Entities.Bar.SelectMany(b => b.Bar_part).Select(p => p.Complex_material)
                    .Concat(result.Database.Entities.Slab.SelectMany(s => s.Slab_part).Select(p => p.Complex_material)).ToHashSet();
                var sections = result.Database.Entities.Bar.SelectMany(b => b.Bar_part).Select(p => p.Complex_section).ToHashSet();
                result.Database.AddElements(MaterialLibrary.Where(m => materials.Contains(m.Guid)).ToList());
                result.Database.AddElements(SectionLibrary.Where(s => sections.Contains(s.Guid)).ToList());
                try
                {
                    result.Database.Save(FilePath);
                    result.Log.Add(LogType.Success, "Model exported to " + FilePath);
                    // Committed only after a successful save. On a failed save, RollBack undoes
                    // the identity data the exporters wrote.
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    result.Log.Add(LogType.Error, "Couldn't save the file: " + e.Message);
                    transaction.RollBack();
                }
                // Database and Log are taken whether or not the save worked, so the report tab
                // always has content.
                Database = result.Database;
                Log = result.Log;
            }
            Changed(nameof(Log));
            SelectedTab = Tab.Report;
        }

        /// <summary>The report as text, one message a line.</summary>
        public string Report() => string.Join(Environment.NewLine, Log.Select(l => l.Success + "\t" + l.Message));

        #endregion

        #region Buttons

        /// <summary>
        /// Conversions are gathered only here, when leaving Settings, so a change to OnlySelected
        /// takes effect on this click.
        /// </summary>
        public void SettingsNextButton()
        {
            Store();
            UpdateConversions();
            SelectedTab = Tab.Conversion;
        }

        public void SettingsPathButton()
        {
            // Only the file name of the current path is proposed, not its folder.
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = "StruXML files (*.struxml)|*.struxml", FileName = Path.GetFileName(FilePath ?? "") };
            // ShowDialog returns a nullable bool; cancelling leaves FilePath unchanged.
            if (dialog.ShowDialog() == true) FilePath = dialog.FileName;
        }

        /// <summary>
        /// Empties the saved choices in memory only. Loaded libraries stay, and the file changes
        /// only on the next Export or close.
        /// </summary>
        public void SettingsResetButton() => Load(new SavedData());

        /// <summary>
        /// Close stays null until the window sets it; until then this click does nothing.
        /// </summary>
        public void SettingsCancelButton() => Close?.Invoke();

        public void ConversionNextButton()
        {
            // Stores the conversion ticks and targets; the material rows are then built from the
            // elements of the ticked conversions.
            Store();
            UpdateMaterialMapping();
            SelectedTab = Tab.MaterialMapping;
        }

        public void ConversionBackButton() => SelectedTab = Tab.Settings;

        public void ImportMaterialLibrary()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "StruXML libraries (*.struxml)|*.struxml" };
            if (dialog.ShowDialog() == true) LoadMaterialLibrary(dialog.FileName);
        }

        public void MaterialMappingNextButton()
        {
            // Stores the material choices so that going back to that tab restores them from
            // savedData.
            Store();
            UpdateSectionMapping();
            SelectedTab = Tab.SectionMapping;
        }

        public void MaterialMappingBackButton() => SelectedTab = Tab.Conversion;

        public void ImportSectionLibrary()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "StruXML libraries (*.struxml)|*.struxml" };
            if (dialog.ShowDialog() == true) LoadSectionLibrary(dialog.FileName);
        }

        /// <summary>Exports to FilePath, asking for it first when none is set.</summary>
        public void SectionMappingExportButton()
        {
            // Asks for a path once; if the dialog is cancelled, the second check stops the export.
            if (string.IsNullOrEmpty(FilePath)) SettingsPathButton();
            if (string.IsNullOrEmpty(FilePath)) return;
            Export();
        }

        public void SectionMappingBackButton() => SelectedTab = Tab.MaterialMapping;

        public void ReportFinishButton() => Close?.Invoke();

        public void SaveReportButton()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = "Text files (*.txt)|*.txt", FileName = "ExportReport.txt" };
            // File.WriteAllText replaces any existing file with the report text.
            if (dialog.ShowDialog() == true) File.WriteAllText(dialog.FileName, Report());
        }

        /// <summary>The window was closed: the settings are kept for the next run.</summary>
        public void CloseButton() => Store().ToJson(SavedDataFile);

        #endregion
    }
}
