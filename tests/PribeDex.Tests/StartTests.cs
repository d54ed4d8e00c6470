/*
 * Checks the add-in's start-up wiring without running OnStartup. The first test hooks the private
 * OnDocumentOpened handler by reflection and raises the document-opened event. It then checks that
 * the opened document is kept and that GetGuidCollection turns element ids into Identity guids.
 * The second test checks that each ribbon button's class is a command of the add-in with a manual
 * transaction, and that all four buttons fit on one panel.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Revit.Command;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Xunit;
using AddinApplication = PribeDex.Interop.StruXml.Revit.Application;

namespace PribeDex.Tests
{
    // OnStartup cannot run here: its ribbon images need WPF (PresentationCore), which this machine lacks.
    public class StartTests
    {
        /// <summary>
        /// Reaches non-public static and instance members: the private handler and the event
        /// raiser.
        /// </summary>
        const BindingFlags Hidden = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic;

        [Fact]
        public void DocumentOpenedMapsIdsToGuidsThatDeletedIdsGiveBack()
        {
            var controlled = new ControlledApplication();
            // What OnStartup hooks; Revit raises the event when it opens a document.
            controlled.DocumentOpened += (EventHandler<DocumentOpenedEventArgs>)typeof(AddinApplication).GetMethod("OnDocumentOpened", Hidden)
                .CreateDelegate(typeof(EventHandler<DocumentOpenedEventArgs>));

            var document = new Document();
            var floor = new Floor(document) { Category = Category.GetCategory(document, BuiltInCategory.OST_Floors) };
            var guid = Guid.NewGuid();
            floor.SetEntity(new Identity(guid, DateTime.Now, false));
            var untracked = new Floor(document) { Category = Category.GetCategory(document, BuiltInCategory.OST_Floors) };
            // Raising the event through reflection runs the handler hooked above.
            typeof(ControlledApplication).GetMethod("RaiseDocumentOpened", Hidden).Invoke(controlled, new object[] { document });

            Assert.Same(document, AddinApplication.OpenedDocument);
            // Only the floor with an Identity gives a guid; the untracked floor is skipped.
            Assert.Equal(new List<Guid> { guid }, AddinApplication.GetGuidCollection(document, new List<ElementId> { floor.Id, untracked.Id }));
            // A different, empty document gives no guid for the same id.
            Assert.Empty(AddinApplication.GetGuidCollection(new Document(), new List<ElementId> { floor.Id }));
        }

        [Fact]
        public void EachRibbonButtonNamesAManualCommandOfTheAddin()
        {
            var buttons = new[] { (StruXmlExport.Name, StruXmlExport.ClassName), (StruXmlImport.Name, StruXmlImport.ClassName), (StruXmlUpdate.Name, StruXmlUpdate.ClassName), (SearchByGuid.Name, SearchByGuid.ClassName) };
            var panel = new UIControlledApplication(new ControlledApplication()).CreateRibbonPanel(Tab.Analyze, "PribeDex");
            foreach (var (name, className) in buttons)
            {
                // GetType gives null for an unknown class name, and the next assertion then fails.
                var type = typeof(AddinApplication).Assembly.GetType(className);
                Assert.True(typeof(IExternalCommand).IsAssignableFrom(type));
                Assert.Equal(TransactionMode.Manual, type.GetCustomAttribute<TransactionAttribute>().Mode);
                // AddItem throws on a repeated name, so this also checks that the four names
                // differ.
                panel.AddItem(new PushButtonData(name, "", "", className));
            }
            Assert.Equal(4, panel.GetItems().Count);
        }
    }
}
