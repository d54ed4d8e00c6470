/*
 * Checks how the add-in stores its own data on Revit elements, its resource texts and its
 * shared-parameter handling. Identity and ActiveCode values are written with SetEntity and read
 * back with GetEntity, and each field read must match what was written; a document with no entity
 * gives null. The last test runs ParamHandler through create, bind and fill, then reads the value
 * off a wall.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Xunit;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace PribeDex.Tests
{
    public class AddinSharedTests
    {
        [Fact]
        public void IdentityWithAdditionalDataIsReadBackEqual()
        {
            var wall = new Wall(new Document());
            // The third argument is the changed flag, read back below as HasChanged.
            var identity = new Identity(Guid.NewGuid(), new DateTime(2024, 5, 6, 7, 8, 9), true);
            identity.SetAdditionalData(AdditionalDataKeys.Guids, "a;b");
            wall.SetEntity(identity);

            var read = wall.GetEntity<Identity>();
            Assert.Equal(identity.Guid, read.Guid);
            Assert.Equal(identity.LastChangedDate, read.LastChangedDate);
            Assert.True(read.HasChanged);
            Assert.Equal("a;b", read.GetAdditionalData(AdditionalDataKeys.Guids));
            // The same value can also be read from the element itself through AnalyticalSchemas,
            // without fetching the Identity first.
            Assert.Equal("a;b", AnalyticalSchemas.GetAdditionalData(wall, AdditionalDataKeys.Guids));
        }

        [Fact]
        public void ActiveCodeIsStoredOnTheProjectInformation()
        {
            var document = new Document();
            document.ProjectInformation.SetEntity(new ActiveCode(Eurocodetype.S, true));

            var read = document.ProjectInformation.GetEntity<ActiveCode>();
            Assert.Equal(Eurocodetype.S, read.Code);
            Assert.True(read.IsDefaultCode);
            // A fresh document carries no ActiveCode, so the read gives null rather than a
            // default.
            Assert.Null(new Document().ProjectInformation.GetEntity<ActiveCode>());
        }

        [Fact]
        public void ResourceTextsFormatWithTheElementTokens()
        {
            // Each text is formatted with four arguments, so a text using a placeholder above {3}
            // throws FormatException and fails the test; count is both the fourth argument and the
            // tally that must reach 35.
            var texts = PribeDex.Interop.StruXml.Revit.Properties.Resources.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, true);
            var count = 0;
            foreach (System.Collections.DictionaryEntry text in texts)
                Assert.NotEmpty(string.Format((string)text.Value, "Beam", "B1", "7", ++count));
            Assert.Equal(35, count);
        }

        [Fact]
        public void SharedParameterIsCarriedByAnElementOfItsCategory()
        {
            var app = new RevitApplication { SharedParametersFilename = "PribeDex.txt" };
            var document = new Document(app);
            // The wall gets the Walls category, since the binding below targets only OST_Walls.
            var wall = new Wall(document) { Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Walls) };
            var handler = new ParamHandler(new UIApplication(app) { ActiveUIDocument = new UIDocument(document) });
            var categories = new List<BuiltInCategory> { BuiltInCategory.OST_Walls };

            var definition = handler.RawCreateSharedParameter("Export as", "How the wall is exported", "PribeDex", SpecTypeId.String.Text);
            handler.BindParameter(definition, categories, GroupTypeId.IdentityData);
            handler.SetParameterIfEmpty("Export as", categories, "Wall");

            // Creating the same name again returns the existing definition, even with a different
            // description.
            Assert.Same(definition, handler.RawCreateSharedParameter("Export as", "", "PribeDex", SpecTypeId.String.Text));
            // SetParameterIfEmpty filled the wall because its new parameter held no value yet.
            Assert.Equal("Wall", wall.LookupParameter("Export as").AsString());
        }
    }
}
