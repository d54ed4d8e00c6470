/*
 * Decides whether a footing instance is exported as a foundation or as a support, and exactly one
 * of the two is true. It counts as a foundation unless its family name contains "Pile", its
 * element has no solid, or any face edge of that solid is an arc; otherwise it becomes a support.
 * The constructor does all the work, and the two getters only report the results.
 */
namespace PribeDex.Interop.StruXml.Revit.Export
{
	using PribeDex.Interop.StruXml.Data.Geometry;

	using Autodesk.Revit.DB;
	using System;
	using FamilySymbol = Autodesk.Revit.DB.FamilySymbol;

	internal class IsolatedFootingSelector
	{
		private bool foundation;

		private bool support;

		public IsolatedFootingSelector(AnalyticalElement<FamilySymbol> element)
		{
			this.foundation = true;
			this.support = true;

			Element e = element.Host;
			FamilySymbol fs = element.Type;
			Family fam = fs.Family;

			if (((Element)fam).Name.Contains("Pile"))
			{
				this.foundation = false;
			}

			Solid solid = e.GetSolid(false);
			if (solid == null)
			{
				this.foundation = false;
			}

			if (solid != null && this.ContainsCurve(solid))
			{
				this.foundation = false;
			}

			if (this.foundation)
			{
				this.support = false;
			}
		}

		public bool ExportableAsFoundation()
		{
			return this.foundation;
		}

		public bool ExportableAsSupport()
		{
			return this.support;
		}

		private bool ContainsCurve(Solid solid)
		{
			foreach (Face f in solid.Faces)
			{
				EdgeArrayArray loops = f.EdgeLoops;
				foreach (EdgeArray loop in loops)
				{
					foreach (Edge edge in loop)
					{
						Curve curve = edge.AsCurve();
						if (curve is Arc)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
