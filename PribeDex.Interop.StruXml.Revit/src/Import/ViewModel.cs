using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;

namespace PribeDex.Interop.StruXml.Revit.Import;

/// <summary>
/// Drives the import wizard: settings (file) -> conversion -> material mapping -> section mapping ->
/// import in one transaction -> report. Without a Dialog the steps run alone, nothing is shown.
/// </summary>
internal class ViewModel
{
    public UIApplication UIApplication { get; }
    public UIDocument UIDocument { get; }
    public Document Document { get; }
    public Autodesk.Revit.ApplicationServices.Application App { get; }
    /// <summary>
    /// Held as object: without a dialog the steps run without loading WPF.
    /// </summary>
    public Dialog Dialog { get => (Dialog)dialog; set => dialog = value; }
    object dialog;

    public string FilePath { get; set; } = "";
    public bool ImportNamesAsParameters { get; set; }
    public bool ImportStruXmlProperties { get; set; }
    public Database ImportedDatabase { get; private set; }

    public List<ConversionSetting> Conversions { get; private set; } = new List<ConversionSetting>();
    public List<MappingElement> MaterialMapping { get; private set; } = new List<MappingElement>();
    public List<MappingElement> SectionMapping { get; private set; } = new List<MappingElement>();
    public List<LogMessage> Report { get; private set; } = new List<LogMessage>();

    /// <summary>
    /// Mapping targets that are no Revit element: the default of the material class, a new element
    /// made from the StruXML one, and (sections only) no section at all.
    /// </summary>
    public RevitElement MappingDefault { get; } = new RevitElement(new Default(), "Default");
    public RevitElement MappingCreate { get; } = new RevitElement(null, "Create new");
    public RevitElement SectionMappingNone { get; } = new RevitElement(null, "None");
    public List<RevitElement> MaterialMappingOptions { get; }

    public RevitElement DefaultConcreteMaterial { get; set; }
    public RevitElement DefaultSteelMaterial { get; set; }
    public RevitElement DefaultTimberMaterial { get; set; }
    public RevitElement DefaultConcreteBeamSection { get; set; }
    public RevitElement DefaultSteelBeamSection { get; set; }
    public RevitElement DefaultTimberBeamSection { get; set; }
    public RevitElement DefaultConcreteColumnSection { get; set; }
    public RevitElement DefaultSteelColumnSection { get; set; }
    public RevitElement DefaultTimberColumnSection { get; set; }
    /// <summary>
    /// Wall corbel family types for SectionService; the wizard's conversions make none, so it stays empty.
    /// </summary>
    internal List<FamilySymbol> wallCorbelSections = new List<FamilySymbol>();

    readonly List<RevitElement> beamSectionOptions, columnSectionOptions;

    /// <summary>
    /// The defaults are the first material (by material class) or family type (by the structural
    /// material of its family) of the document of each class; a class with none maps to Default,
    /// which the importers report as unmapped.
    /// </summary>
    public ViewModel(UIApplication uIApplication)
    {
        UIApplication = uIApplication;
        UIDocument = uIApplication.ActiveUIDocument;
        Document = UIDocument.Document;
        App = uIApplication.Application;

        MaterialMappingOptions = Options(typeof(Material), null, MappingDefault, MappingCreate);
        beamSectionOptions = Options(typeof(FamilySymbol), BuiltInCategory.OST_StructuralFraming, MappingDefault, MappingCreate, SectionMappingNone);
        columnSectionOptions = Options(typeof(FamilySymbol), BuiltInCategory.OST_StructuralColumns, MappingDefault, MappingCreate, SectionMappingNone);

        DefaultConcreteMaterial = First(MaterialMappingOptions, x => (x as Material)?.MaterialClass == "Concrete");
        DefaultSteelMaterial = First(MaterialMappingOptions, x => (x as Material)?.MaterialClass is "Metal" or "Steel");
        DefaultTimberMaterial = First(MaterialMappingOptions, x => (x as Material)?.MaterialClass == "Wood");
        DefaultConcreteBeamSection = First(beamSectionOptions, x => (x as FamilySymbol)?.Family?.StructuralMaterialType == StructuralMaterialType.Concrete);
        DefaultSteelBeamSection = First(beamSectionOptions, x => (x as FamilySymbol)?.Family?.StructuralMaterialType == StructuralMaterialType.Steel);
        DefaultTimberBeamSection = First(beamSectionOptions, x => (x as FamilySymbol)?.Family?.StructuralMaterialType == StructuralMaterialType.Wood);
        DefaultConcreteColumnSection = First(columnSectionOptions, x => (x as FamilySymbol)?.Family?.StructuralMaterialType == StructuralMaterialType.Concrete);
        DefaultSteelColumnSection = First(columnSectionOptions, x => (x as FamilySymbol)?.Family?.StructuralMaterialType == StructuralMaterialType.Steel);
        DefaultTimberColumnSection = First(columnSectionOptions, x => (x as FamilySymbol)?.Family?.StructuralMaterialType == StructuralMaterialType.Wood);
    }

    List<RevitElement> Options(Type type, BuiltInCategory? category, params RevitElement[] choices)
    {
        var collector = new FilteredElementCollector(Document).OfClass(type);
        return choices.Concat((category == null ? collector : collector.OfCategory(category.Value)).Select(x => new RevitElement(x))).ToList();
    }

    RevitElement First(List<RevitElement> options, Func<object, bool> predicate) => options.FirstOrDefault(x => predicate(x.Element_)) ?? MappingDefault;

    public Material_type GetMaterial(ICommonProperties element) =>
        ImportedDatabase.Materials?.Material?.FirstOrDefault(x => x.Guid == element.GetComplexMaterialGuid());

    public string? GetStruXmlMaterialText(ICommonProperties element) =>
        GetMaterial(element) is Material_type material ? StruXmlElement.GetText(material) : null;

    public StruXmlSection GetSection(Bar_type bar) => GetSections(bar).FirstOrDefault();

    /// <summary>
    /// The sections of the element's complex section; a guid that names no complex section is
    /// taken as the guid of a plain section.
    /// </summary>
    public List<StruXmlSection> GetSections(ICommonProperties element)
    {
        string guid = element is Panel_type panel ? panel.Complex_section : element.GetComplexSectionGuid();
        var sections = ImportedDatabase.Sections;
        if (string.IsNullOrEmpty(guid) || sections == null) return new List<StruXmlSection>();
        var guids = sections.Complex_section?.FirstOrDefault(x => x.Guid == guid)?.Section.Select(x => x.Guid).ToList() ?? new List<string> { guid };
        BarType barType = element is Bar_type bar && bar.Type == Beamtype.Column ? BarType.Column : BarType.Beam;
        return guids.Select(x => sections.Section?.FirstOrDefault(s => s.Guid == x)).Where(x => x != null).Select(x => new StruXmlSection(x, barType)).ToList();
    }

    public List<RevitElement> SectionMappingOptions(StruXmlElement section) =>
        (section.Element_ as StruXmlSection)?.BarType == BarType.Column ? columnSectionOptions : beamSectionOptions;

    public void SettingsPathButton()
    {
        var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "StruXML (*.struxml)|*.struxml", FileName = FilePath };
        if (dialog.ShowDialog() == true) FilePath = dialog.FileName;
    }

    /// <summary>
    /// Reads the file and sorts its elements into the conversion rows. Without a dialog a file that
    /// cannot be read throws.
    /// </summary>
    public void SettingsNextButton()
    {
        try
        {
            ImportedDatabase = Database.LoadTry(FilePath);
        }
        catch (Exception exception) when (dialog != null)
        {
            ShowMessage("Could not read the StruXML file: " + exception.Message);
            return;
        }
        Conversions = ConversionSetting.GetConversionSettings(ImportedDatabase.GetAllElements());
        ShowTab(1);
    }

    public void SettingsResetButton()
    {
        FilePath = "";
        ImportNamesAsParameters = false;
        ImportStruXmlProperties = false;
        if (dialog != null) ResetSettingsTab();
    }

    public void SettingsCancelButton() => Close();

    /// <summary>
    /// One row per StruXML material of the selected rows that take a material: mapped to the Revit
    /// material of the same name, else to Default.
    /// </summary>
    public void ConversionNextButton()
    {
        MaterialMapping = Selected(x => x.HasMaterial).Select(GetMaterial).Where(x => x != null).DistinctBy(x => x.Name)
            .Select(x => new MappingElement(new StruXmlElement(x), MaterialMappingOptions.FirstOrDefault(o => o.Element_ is Material m && m.Name == x.Name) ?? MappingDefault, this)).ToList();
        ShowTab(2);
    }

    public void ConversionBackButton() => ShowTab(0);

    /// <summary>
    /// One row per StruXML section and bar kind of the selected rows that take a section: mapped to
    /// the family type of the same name, else to Default.
    /// </summary>
    public void MaterialMappingNextButton()
    {
        SectionMapping = Selected(x => x.HasSection).SelectMany(GetSections).DistinctBy(x => (x.Name, x.BarType)).Select(x => new StruXmlElement(x))
            .Select(x => new MappingElement(x, null, this)).ToList();
        foreach (var mapping in SectionMapping)
            mapping.RevitElement = mapping.SectionMappingOptions.FirstOrDefault(o => o.Element_ is FamilySymbol s && s.Name == mapping.StruXmlElement.Text) ?? MappingDefault;
        ShowTab(3);
    }

    public void MaterialMappingBackButton() => ShowTab(1);

    /// <summary>
    /// Creates the materials and sections mapped to "Create new", then runs the importers, all in
    /// one transaction that is rolled back on an exception.
    /// </summary>
    public void SectionMappingImportButton()
    {
        Report = new List<LogMessage>();
        using (var transaction = new Transaction(Document, "Import StruXML"))
        {
            transaction.Start();
            try
            {
                Report.AddRange(new MaterialImporter(this).Execute(MaterialMapping.Where(x => x.RevitElement == MappingCreate).ToList()).Log);
                var sections = SectionMapping.Where(x => x.RevitElement == MappingCreate).ToList();
                if (sections.Count > 0) Report.AddRange(CreateSections(sections));
                Report.AddRange(new Importer(this).Execute());
                transaction.Commit();
            }
            catch (Exception exception)
            {
                transaction.RollBack();
                Report.Add(LogType.Error, "Import cancelled: " + exception.Message);
            }
        }
        ShowTab(4);
    }

    /// <summary>
    /// SectionImporter asks through a WPF dialog when a family exists: it is loaded only to make sections.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    List<LogMessage> CreateSections(List<MappingElement> sections) => new SectionImporter(this).Execute(sections).Log;

    public void SectionMappingBackButton() => ShowTab(2);

    public void ReportFinishButton() => Close();

    public void SaveReportButton()
    {
        var dialog = new Microsoft.Win32.SaveFileDialog { Filter = "Text (*.txt)|*.txt", FileName = "Import report.txt" };
        if (dialog.ShowDialog() == true)
            File.WriteAllLines(dialog.FileName, Report.Select(x => x.Success + "\t" + x.Message));
    }

    /// <summary>
    /// The window is gone: the steps no longer show anything.
    /// </summary>
    public void CloseButton() => dialog = null;

    IEnumerable<ICommonProperties> Selected(Func<ConversionSetting.ConvertTo_, bool> predicate) =>
        Conversions.Where(x => x.Selected && predicate(x.ConvertTo)).SelectMany(x => x.Related);

    void ShowTab(int index)
    {
        if (dialog != null) SelectTab(index);
    }

    /// <summary>
    /// The step's control is made anew, so it binds the data of this step; only its tab is enabled.
    /// WPF is touched only here and below, with a dialog.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void SelectTab(int index)
    {
        var tab = (TabItem)Dialog.TabControl.Items[index];
        tab.Content = index switch
        {
            0 => tab.Content,
            1 => new ConversionControl(),
            2 => new MaterialMappingControl(),
            3 => new SectionMappingControl(),
            _ => new ReportControl()
        };
        foreach (TabItem item in Dialog.TabControl.Items) item.IsEnabled = item == tab;
        tab.IsSelected = true;
    }

    void Close()
    {
        if (dialog != null) CloseDialog();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void CloseDialog() => Dialog.Close();

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ResetSettingsTab() => Dialog.SettingsTab.Content = new SettingsControl();

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ShowMessage(string message) => System.Windows.MessageBox.Show(Dialog, message, "StruXML import");
}
