// Stand-in for the Revit API: the built-in parameters Revit gives the elements that the import creates, stored values only.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
	/// <summary>
	/// Give adds, for each table row whose type the element is, one parameter per listed name with
	/// that storage, plus two unnamed ones for analytical models; Revit's own elements carry many
	/// more built-in parameters than these.
	/// </summary>
	internal static class CreatedParameters
	{
		static readonly (Type type, StorageType storage, string[] names)[] table =
		{
			(typeof(FamilyInstance), StorageType.ElementId, new[] { "STRUCTURAL_MATERIAL_PARAM", "FAMILY_TOP_LEVEL_PARAM" }),
			(typeof(FamilyInstance), StorageType.Integer, new[] { "STRUCTURAL_ANALYTICAL_MODEL" }),
			(typeof(FamilyInstance), StorageType.Double, new[] { "STRUCTURAL_BEAM_END0_Y_OFFSET_PARAM", "STRUCTURAL_BEAM_END0_Z_OFFSET_PARAM",
				"STRUCTURAL_BEND_DIR_ANGLE", "FAMILY_BASE_LEVEL_OFFSET_PARAM", "FAMILY_TOP_LEVEL_OFFSET_PARAM" }),
			(typeof(AnalyticalModel), StorageType.Integer, Names(n => n.StartsWith("RELEASE_") || n.StartsWith("STRUCTURAL_COLUMN_END_RELEASE_") || n == "ANALYTICAL_PANEL_PLACEMENT_ISCUSTOM")),
			(typeof(AnalyticalModel), StorageType.ElementId, new[] { "ANALYTICAL_PANEL_PLACEMENT_CUSTOM" }),
			(typeof(Floor), StorageType.Double, new[] { "FLOOR_HEIGHTABOVELEVEL_PARAM" }),
			(typeof(Wall), StorageType.ElementId, new[] { "WALL_HEIGHT_TYPE" }),
			(typeof(Wall), StorageType.Double, new[] { "WALL_BASE_OFFSET", "WALL_TOP_OFFSET" }),
			(typeof(LoadBase), StorageType.ElementId, new[] { "LOAD_CASE_ID" }),
			(typeof(LoadBase), StorageType.Integer, new[] { "LOAD_IS_UNIFORM", "LOAD_IS_PROJECTED", "LOAD_USE_LOCAL_COORDINATE_SYSTEM" }),
			(typeof(LoadBase), StorageType.Double, Names(n => n.StartsWith("LOAD_") && (n.Contains("_FORCE_") || n.Contains("_MOMENT_")))),
		};

		static string[] Names(Func<string, bool> where) => Enum.GetNames(typeof(BuiltInParameter)).Where(where).ToArray();

		// The analytical surface of a wall or floor runs along its profile.
		internal static List<Curve> Outline(HostObject host) =>
			(host as Wall)?.Profile?.ToList() ?? (host as Floor)?.Profile?.SelectMany(loop => loop).ToList() ?? new List<Curve>();

		internal static T Give<T>(T element) where T : Element
		{
			foreach (var (type, storage, names) in table.Where(t => t.type.IsInstanceOfType(element)))
				foreach (var name in names)
					element.Parameters.Insert(new Parameter(name, storage, Enum.Parse<BuiltInParameter>(name)));
			// The wall's analytical placement, which the enumeration does not name.
			if (element is AnalyticalModel)
			{
				element.Parameters.Insert(new Parameter("Wall placement is custom", StorageType.Integer, (BuiltInParameter)(-1009518)));
				element.Parameters.Insert(new Parameter("Wall placement", StorageType.ElementId, (BuiltInParameter)(-1009519)));
			}
			return element;
		}
	}
}
