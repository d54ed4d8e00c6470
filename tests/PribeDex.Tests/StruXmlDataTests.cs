/*
 * Checks the StruXml data layer without Revit: saving and loading a file, refusing a wrong root,
 * string round trips, element lookup, the rigidity proxy of a directed support, deep copies and
 * bar comparison. Model builds a small database of one bar and one slab under a fixed model Guid,
 * with the bar part's complex section set by the caller. TempFile gives a fresh path and writes
 * content to it when some is given.
 */
using System;
using System.IO;
using System.Xml.Schema;
using PribeDex.Interop.StruXml.Comparison;
using PribeDex.Interop.StruXml.Data;
using Xunit;

namespace PribeDex.Tests
{
    public class StruXmlDataTests
    {
        /// <summary>
        /// Shared by every Model call, so two models built in one test differ only in the bar's
        /// section.
        /// </summary>
        private static readonly Guid ModelGuid = Guid.NewGuid();

        private static Database Model(string section)
        {
            var database = new Database("test", ModelGuid, Database.AncientTime());
            var bar = new Bar_type { Guid = "bar" };
            bar.Bar_part.Add(new Bar_part_type { Guid = "bar-part", Complex_section = section });
            database.AddElement(bar);
            var slabPart = new Slab_part_type { Guid = "slab-part" };
            slabPart.Thickness.Add(new Location_value(0, 0, 0, 0.25));
            var slab = new Slab_type(true) { Guid = "slab" };
            slab.Slab_part.Add(slabPart);
            database.AddElement(slab);
            return database;
        }

        private static string TempFile(string content = null)
        {
            string path = Path.Combine(Path.GetTempPath(), "pribedex-tests", Guid.NewGuid() + ".struxml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (content != null) { File.WriteAllText(path, content); }
            return path;
        }

        [Fact]
        public void SaveThenLoadKeepsBarSectionAndSlabThickness()
        {
            string path = TempFile();
            Model("section-1").Save(path);

            Database loaded = Database.Load(path);

            Assert.Equal("section-1", loaded.Entities.Bar[0].Bar_part[0].Complex_section);
            Assert.Equal(0.25, loaded.Entities.Slab[0].Slab_part[0].Thickness[0].Val);
        }

        [Fact]
        public void LoadRefusesAnotherRootElement()
        {
            // ThrowsAny also accepts exceptions derived from XmlSchemaException.
            Assert.ThrowsAny<XmlSchemaException>(() => Database.Load(TempFile("<foo xmlns=\"urn:pribedex\"/>")));
            // Outside the schema's namespace the reader only warns; the serializer refuses it.
            Assert.Throws<InvalidOperationException>(() => Database.Load(TempFile("<database/>")));
        }

        [Fact]
        public void SerializedStringReadsBack()
        {
            Database read = Database.ConvertStringToDatabase(Model("section-1").SerializeToString());

            // The database's Guid comes back as ModelGuid's string form.
            Assert.Equal(ModelGuid.ToString(), read.Guid);
            Assert.Equal("section-1", read.Entities.Bar[0].Bar_part[0].Complex_section);
        }

        [Fact]
        public void GetElementFindsTheAxisThatGetAllElementsLists()
        {
            Database database = Model("section-1");
            database.AddElement(new Axis_type { Guid = "axis" });

            Assert.Contains(database.GetAllElements(), e => e.Guid == "axis");
            Assert.Equal("axis", database.GetElement("axis")?.Guid);
        }

        [Fact]
        public void DirectedSupportTakesMotionAndRotationFromItsSpringsAlongItsDirection()
        {
            // Direction (0, 0, 1) is the Z axis. The first spring, 5, is for motion and the
            // second, 7, is for rotation, as the asserted values show.
            var support = new Support_rigidity_data_type { Directed = new Support_rigidity_data_typeDirected { Direction = new Point_type_3d(0, 0, 1),
                Rigidity_group = new Simple_rigidity_group { Springs = new() { new Stiff_base_type(5), new Stiff_base_type(7) } } } };

            var proxy = support.GetRigidityDataProxy(null);

            // Both springs land on Z, and the X parts stay 0.
            Assert.Equal((0.0, 5.0, 0.0, 7.0), (proxy.Mov_x, proxy.Mov_z, proxy.Rot_x, proxy.Rot_z));
        }

        [Fact]
        public void DeepCopyOfABrickMaterialLeavesTheOriginalAsItWas()
        {
            var brick = new Material_type { Guid = "brick", Brick = new Material_typeBrick { Fb = 10 } };

            // Only the copy's Fb is changed, to 20.
            brick.DeepCopy().Brick.Fb = 20;

            Assert.Equal(10, brick.Brick.Fb);
        }

        [Fact]
        public void ComparisonReportsTheBarPartWhoseSectionChanged()
        {
            // The two models differ only in the bar part's section.
            var changes = Model("section-1").GetModifiedBars(Model("section-2"));

            var change = Assert.Single(changes);
            Assert.Equal("bar-part", change.Guid);
            Assert.Equal("section-2", change.ComplexSection);
            // ComplexMaterial stays null, as the material is set in neither model.
            Assert.Null(change.ComplexMaterial);
        }
    }
}
