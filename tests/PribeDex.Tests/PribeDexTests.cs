/*
 * Checks PribeDex.RevitVersion's extension helpers on plain values and in-memory elements: unit
 * conversion round trips, telling a built-in category from a user one, and reading a double
 * parameter that holds no value.
 */
using Autodesk.Revit.DB;
using PribeDex.RevitVersion;
using Xunit;

namespace PribeDex.Tests
{
	public class PribeDexTests
	{
		[Fact]
		public void UnitConverterRoundTripsLengthsAnglesAndForces()
		{
			Assert.Equal(0.3048, 1.0.FeetToMeter(), 12);
			// 1000 mm is 1 m, that is 1000 / 304.8 ≈ 3.2808 ft.
			Assert.Equal(1000 / 304.8, 1000.0.MillimeterToFeet(), 12);
			Assert.Equal(2.5, 2.5.MeterToFeet().FeetToMeter(), 12);
			Assert.Equal(180, System.Math.PI.RadianToDegree(), 9);

			// Revit's internal force (kg·ft/s²) to kN and back.
			var si = new XYZ(3280.84, 0, -3280.84).RevitForceToSI1();
			Assert.Equal(1, si.X, 4);
			Assert.Equal(-1, si.Z, 4);
			Assert.Equal(3280.84, si.SIToRevitForce1().X, 6);
		}

		[Fact]
		public void GetBuiltInCategoryTellsBuiltInFromUserCategories()
		{
			var document = new Document();
			var beam = new FamilyInstance(document) { Category = Category.GetCategory(document, BuiltInCategory.OST_StructuralFraming) };
			// The user category carries an id cast into BuiltInCategory, for which the helper is
			// expected to give INVALID.
			var custom = new FamilyInstance(document) { Category = new Category((BuiltInCategory)123456, "Custom") };

			Assert.Equal(BuiltInCategory.OST_StructuralFraming, beam.GetBuiltInCategory());
			Assert.Equal(BuiltInCategory.INVALID, custom.GetBuiltInCategory());
		}

		[Fact]
		public void GetParameterDoubleValueGivesNoValueForADoubleParameterWithoutOne()
		{
			var support = new FamilyInstance(new Document());
			// The parameter is added as Double but never given a value; the helper must give null
			// for it, not 0.
			support.Parameters.Insert(new Parameter("Spring", StorageType.Double, BuiltInParameter.BOUNDARY_RESTRAINT_ROT_X));

			Assert.Null(support.GetParameterDoubleValue(BuiltInParameter.BOUNDARY_RESTRAINT_ROT_X));
		}
	}
}
