/*
 * Imports StruXML section definitions and wall corbel types into the open Revit project as loaded
 * family types. For each input it builds a family name and looks up a family with that name. On a
 * match it asks the user through SectionExistsDialog to overwrite, reuse or skip, and remembers
 * the answer for later conflicts when the dialog's ForAll flag is set. Otherwise it creates a
 * family document from a column or beam template, extrudes the section profile inside a
 * transaction, aligns extrusion faces to template references, saves a temporary .rfa, loads it and
 * renames and activates its first type. Section mappings also get their RevitElement set and an
 * analytical identity entity; wall corbels only return the type.
 */
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace PribeDex.Interop.StruXml.Revit.Import
{
	/// <summary>
	/// Importer that produces FamilySymbol results. Callers must use the MappingElement or
	/// Wall_corbel_type overloads of Execute, because the base overload is rejected.
	/// </summary>
	internal class SectionImporter : BaseImporter<FamilySymbol>
	{
		public SectionImporter(ViewModel settings) : base(settings) { }

		public override BaseImporter<FamilySymbol>.ImportResult Execute(List<ICommonProperties> struXmlElements)
		{
			// The generic element-list entry point always throws here.
			throw new NotSupportedException("Unused method");
		}

		/// <summary>
		/// Select is deferred, so Transform, and any dialog it opens, runs when the sequence is
		/// enumerated rather than at this line.
		/// </summary>
		public BaseImporter<FamilySymbol>.ImportResult Execute(List<MappingElement> sectionMappings)
		{
			return new BaseImporter<FamilySymbol>.ImportResult(sectionMappings
				.Select(x => Transform(x)));
		}

		public BaseImporter<FamilySymbol>.ImportResult Execute(List<Wall_corbel_type> wallCorbels)
		{
			return new BaseImporter<FamilySymbol>.ImportResult(wallCorbels
				.Select(x => TransformWallCorbel(x)));
		}

		/// <summary>
		/// Null means the user is asked at every name conflict. Once set through ForAll, the answer
		/// is reused for every later conflict in this importer instance, for both sections and wall
		/// corbels.
		/// </summary>
		private SectionExistsDialog.SectionExistsResult? SectionExistsAction { get; set; }

		/// <summary>
		/// For example, a beam whose section type is named IPE200 becomes "StruXML Beam - IPE200".
		/// Any bar type other than Beam uses the column name.
		/// </summary>
		private static readonly string ColumnFamilyNameTemplate = "StruXML Column - {0}";
		private static readonly string BeamFamilyNameTemplate = "StruXML Beam - {0}";

		private BaseImporter<FamilySymbol>.ImportResult Transform(MappingElement sectionMapping)
		{
			// Elements that are not StruXmlSection go to the TypeError result instead of the try
			// block.
			var section = sectionMapping.StruXmlElement.Element_ as StruXmlSection;
			if (section is not null)
			{
				try
				{

					// The identity is built before anything is created, so a malformed GUID string
					// throws here and is logged as an error without touching the project.
					var validTypeIdentifier = new Identity(new Guid(section.SectionType.Guid), section.SectionType.Last_change, false);


					string familyName = section.BarType == BarType.Beam ?
						string.Format(BeamFamilyNameTemplate, section.SectionType.Name) :
						string.Format(ColumnFamilyNameTemplate, section.SectionType.Name);


					// The check below treats a null result as no existing family of that name.
					var existingFamilySymbols = document.GetElement<Family>(f => f.Name == familyName);
					if (Equals(existingFamilySymbols, null) is false)
					{
						var action = SectionExistsAction;
						// The dialog is only shown while no remembered answer exists.
						if (action is null)
						{
							var dialog = new SectionExistsDialog(familyName)
							{
								Owner = (Window)settings.Dialog
							};
							dialog.ShowDialog();
							action = dialog.Result;
							// A ForAll answer is stored, so later conflicts skip the dialog.
							if (dialog.ForAll)
							{
								// The rest will have the same value
								SectionExistsAction = action;
							}
						}

						// When the dialog gives no result, no case runs and import goes on to
						// create a new family under the same name.
						if (action is not null)
						{
							switch (action.Value)
							{
								case SectionExistsDialog.SectionExistsResult.Overwrite:
									// Overwrite removes the old family, then breaks out to build
									// and load a fresh one under the same name.
									document.Delete(existingFamilySymbols.Id);
									break;
								case SectionExistsDialog.SectionExistsResult.UseExisting:
									// UseExisting takes the family's first type. First throws when
									// the family has none, which ends in the error log below. No
									// identity entity is written in this case, and the result
									// carries only a message.
									var existingFamilySymbolId = existingFamilySymbols.GetFamilySymbolIds().First();
									var existingFamilySymbol = document.GetElement<FamilySymbol>(existingFamilySymbolId);
									sectionMapping.RevitElement = new RevitElement(existingFamilySymbol);
									return new BaseImporter<FamilySymbol>.ImportResult(new LogMessage(LogType.Success, "Section '" + familyName + "' already exists. Using existing section."));
								case SectionExistsDialog.SectionExistsResult.Skip:
									// Skip points the mapping at the shared "no section" mapping
									// so that elements using this section type are left out.
									sectionMapping.RevitElement = settings.SectionMappingNone;
									return new BaseImporter<FamilySymbol>.ImportResult(new LogMessage(LogType.Success, "Section '" + familyName + "' already exists. Skipping elements with this section type."));
							}
						}
					}

					// Builds, loads and names the type. The identity entity is attached to it
					// before the mapping is updated, so export can recover the StruXML section
					// type.
					var familySymbol = GetLoadedFamilySymbol(section, familyName);
					/* NOTE: We don't export data to this element (no parameters) */

					AnalyticalSchemas.SetEntity(familySymbol, validTypeIdentifier);
					sectionMapping.RevitElement = new RevitElement(familySymbol);

					return new BaseImporter<FamilySymbol>.ImportResult(familySymbol, new LogMessage(LogType.Success, "Section imported."));
				}
				catch (Exception)
				{
					// Every failure in the block above ends here, including dialog, deletion,
					// template and geometry errors. The exception text is dropped and the
					// LogMessage converts into an ImportResult.
					return new LogMessage(LogType.Error, "Could not import section: " + sectionMapping.StruXmlElement.Text + ".");
				}
			}
			else
			{
				return TypeError();
			}
		}

		/// <summary>
		/// Same conflict handling as Transform, but the family is named "Wall Corbel - " plus the
		/// type name, no mapping or schema entity is written, and UseExisting returns the existing
		/// type in the result.
		/// </summary>
		private BaseImporter<FamilySymbol>.ImportResult TransformWallCorbel(Wall_corbel_type wallCorbel)
		{
			try
			{
				string familyName = "Wall Corbel - " + wallCorbel.Name;

				var existingFamilySymbols = document.GetElement<Family>(f => f.Name == familyName);
				if (Equals(existingFamilySymbols, null) is false)
				{
					var action = SectionExistsAction;
					if (action is null)
					{
						var dialog = new SectionExistsDialog(familyName)
						{
							Owner = (Window)settings.Dialog
						};
						dialog.ShowDialog();
						action = dialog.Result;
						if (dialog.ForAll)
						{
							// The rest will have the same value
							SectionExistsAction = action;
						}
					}

					if (action is not null)
					{
						switch (action.Value)
						{
							case SectionExistsDialog.SectionExistsResult.Overwrite:
								document.Delete(existingFamilySymbols.Id);
								break;
							case SectionExistsDialog.SectionExistsResult.UseExisting:
								var existingFamilySymbolId = existingFamilySymbols.GetFamilySymbolIds().First();
								var existingFamilySymbol = document.GetElement<FamilySymbol>(existingFamilySymbolId);
								return new BaseImporter<FamilySymbol>.ImportResult(existingFamilySymbol, new LogMessage(LogType.Success, "Section '" + familyName + "' already exists. Using existing section."));
							case SectionExistsDialog.SectionExistsResult.Skip:
								return new BaseImporter<FamilySymbol>.ImportResult(new LogMessage(LogType.Success, "Section '" + familyName + "' already exists. Skipping elements with this section type."));
						}
					}
				}

				// The corbel overload converts the meter dimensions before building the
				// beam-category family.
				var familySymbol = GetLoadedFamilySymbol(wallCorbel, familyName);
				/* NOTE: We don't export data to this element (no parameters) */

				return new BaseImporter<FamilySymbol>.ImportResult(familySymbol, new LogMessage(LogType.Success, "Section imported."));
			}
			catch (Exception)
			{
				return new LogMessage(LogType.Error, "Could not import wall corbel section.");
			}
		}

		/// <summary>
		/// Picks the beam or column builder by BarType, loads the saved .rfa, and gives both the
		/// family and its first type the requested name.
		/// </summary>
		private FamilySymbol GetLoadedFamilySymbol(StruXmlSection section, string revitName)
		{
			var path = section.BarType == BarType.Beam ?
				CreateBeamSectionRfa(section, revitName) :
				CreateColumnSectionRfa(section, revitName);

			// A false return from LoadFamily becomes an exception, so callers log an error instead
			// of using a missing family.
			if (document.LoadFamily(path, out var family) is false)
				throw new Exception("Could not load section family.");
			family.Name = revitName;
			// If the family had no types, type would be null and the IsActive access below throws,
			// which the callers report as an import error.
			var type = document.GetElement(family.GetFamilySymbolIds().FirstOrDefault()) as FamilySymbol;
			if (type.IsActive is false)
			{
				// Revit requires a type to be active before instances of it can be placed.
				type.Activate();
			}
			type.Name = revitName;
			return type;
		}

		private FamilySymbol GetLoadedFamilySymbol(Wall_corbel_type wallCorbel, string revitName)
		{
			// H1, H2 and L are stored in meters and converted to feet, Revit's internal length
			// unit, before building the profile.
			var path = CreateBeamSectionRfa(wallCorbel.H1.MeterToFeet(), wallCorbel.H2.MeterToFeet(), wallCorbel.L.MeterToFeet(), revitName);


			if (document.LoadFamily(path, out var family) is false)
				throw new Exception("Could not load section family.");
			family.Name = revitName;
			var type = document.GetElement(family.GetFamilySymbolIds().FirstOrDefault()) as FamilySymbol;
			if (type.IsActive is false)
			{
				type.Activate();
			}
			type.Name = revitName;
			return type;
		}

		/// <summary>
		/// Builds a column family from the column template. Each region group becomes one solid
		/// extrusion in the XY plane at the origin, rising to the Upper Ref Level elevation, and
		/// one face of each is locked to that level. Several extrusions are combined, the category
		/// is set to Structural Columns, the type is renamed, and the file is saved as a temporary
		/// .rfa whose path is returned.
		/// </summary>
		private string CreateColumnSectionRfa(StruXmlSection section, string typeName)
		{
			string path = GetColumnFamilyTemplateFile();

			var familyDocument = settings.UIApplication.Application.NewFamilyDocument(path);
			if (familyDocument is null)
				throw new Exception("Family creation failed for column section.");

			var familyMaker = familyDocument.FamilyCreate;
			using (var t = new Transaction(familyDocument, "CreateGenericModel"))
			{
				try
				{
					t.Start();

					// The template must contain a level with exactly this name, or the family is
					// rejected as coming from a corrupted template.
					var upperLevel = familyDocument.GetElements<Level>()
						.Find(l => l.Name == "Upper Ref Level");

					if (upperLevel is null)
					{
						throw new Exception(
							"Missing Upper Ref Level. Family template file is corrupted: " + path + ".");
					}

					// The elevation is read in internal feet and used as the extrusion end, so the
					// column height starts equal to the upper level.
					double upperLevelElevation = upperLevel.ParametersMap["Elevation"].AsDouble();

					var sketchPlane = CreateSketchPlane(familyDocument, XYZ.BasisZ, XYZ.Zero);
					var result = new CombinableElementArray();
					foreach (var region in section.SectionType.Region_group)
					{
						var curveArrays = new CurveArrArray();

						foreach (var contour in region.Contour)
						{
							// Each contour becomes its own loop, so a region with several contours
							// gives an outer boundary plus inner openings in one extrusion.
							var curveArray = contour.ToCurveArray();
							curveArrays.Append(curveArray);
						}

						var extrusion = familyMaker.NewExtrusion(true, curveArrays, sketchPlane, upperLevelElevation);
						result.Append(extrusion);

						// The Back elevation view is needed both for the geometry options and as
						// the view in which the alignment is created.
						var view = familyDocument.GetView("Back", ViewType.Elevation);

						if (view is null)
							throw new Exception(
								"Missing Back view. Family template file is corrupted: " + path + ".");

						// ComputeReferences is required so the extracted faces carry references
						// that NewAlignment can lock.
						var opt = new Options()
						{
							ComputeReferences = true,
							IncludeNonVisibleObjects = true,
							View = view
						};
						var geoElement = extrusion.get_Geometry(opt);

						// Face 0 of the first solid is the face that gets locked to the upper
						// level's plane.
						var solid = geoElement.First() as Solid;
						var reference = solid.Faces[0].Reference;
						familyMaker.NewAlignment(view, reference, upperLevel.GetPlaneReference());
					}
					// Combining is only attempted for two or more extrusions; a single one is left
					// as is.
					if (result.Size > 1)
						familyDocument.CombineElements(result);
					// NOTE: StructuralSectionShape cannot be set here (read-only). However the Mapping.Analytical.Identity.Guid is stored and will be used when exporting.

					familyDocument.OwnerFamily.FamilyCategory = Category.GetCategory(document, BuiltInCategory.OST_StructuralColumns);
					familyDocument.FamilyManager.RenameCurrentType(typeName);
					t.Commit();

				}
				catch (Exception ex)
				{
					// On any failure the transaction is rolled back and the family document closed
					// unsaved. The error is rethrown with only the inner message kept.
					t.RollBack();
					familyDocument.Close(false);
					throw new Exception("Could not create section (Structural Column). " + ex.Message);
				}

				// GetTempFileName yields a unique name; the extension is swapped to .rfa, and
				// overwrite is allowed in case that path already exists.
				string tempRfaPath = Path.ChangeExtension(Path.GetTempFileName(), "rfa");
				try
				{
					familyDocument.SaveAs(tempRfaPath, new SaveAsOptions() { OverwriteExistingFile = true });
				}
				finally
				{
					// The family document is closed even when SaveAs throws, so no open family
					// document is left behind.
					familyDocument.Close(false);
				}
				return tempRfaPath;
			}
		}

		/// <summary>
		/// Builds a beam family whose extrusion runs from the Member Left to the Member Right
		/// reference plane. Each section contour is turned into the plane of Member Left before
		/// extruding, and the two end faces are locked to the two planes so the length follows
		/// them.
		/// </summary>
		private string CreateBeamSectionRfa(StruXmlSection section, string typeName)
		{
			string path = GetBeamFamilyTemplateFile();

			var familyDocument = settings.UIApplication.Application.NewFamilyDocument(path);
			if (familyDocument is null)
				throw new Exception("Family creation failed for beam section.");

			var familyMaker = familyDocument.FamilyCreate;
			var t = new Transaction(familyDocument, "CreateGenericModel");

			{
				try
				{
					t.Start();

					var referencePlanes = familyDocument.GetElements<ReferencePlane>();

					var referencePlaneLeft = referencePlanes.Find(l => l.Name == "Member Left");
					if (referencePlaneLeft is null)
					{
						throw new Exception(
							"Missing Member Left Reference Plane. Family template file is corrupted: " + path + ".");
					}

					var referencePlaneRight = referencePlanes.Find(l => l.Name == "Member Right");
					if (referencePlaneRight is null)
					{
						throw new Exception(
							"Missing Member Right Reference Plane. Family template file is corrupted: " + path + ".");
					}

					// The gap between the two member planes is used as the extrusion depth. For
					// example, planes 10 ft apart give a 10 ft long extrusion.
					double upperLevelElevation = referencePlaneLeft.GetPlane().Distance(referencePlaneRight.GetPlane());

					// The sketch plane takes the left plane's normal and the right plane's origin,
					// so the profile is drawn on a plane across the member.
					var sketchPlane = CreateSketchPlane(familyDocument, referencePlaneLeft.GetPlane().Normal, referencePlaneRight.GetPlane().Origin);
					var result = new CombinableElementArray();

					// Maps section coordinates into that plane: local X goes along the horizontal
					// direction normal × Z, local Y goes to global up, and local Z goes along the
					// member. A contour point (x, y) therefore lands x across the member and y up.
					var transform = new Autodesk.Revit.DB.Transform(Autodesk.Revit.DB.Transform.Identity)
					{
						BasisX = referencePlaneLeft.GetPlane().Normal.CrossProduct(XYZ.BasisZ),
						BasisY = XYZ.BasisZ,
						BasisZ = referencePlaneLeft.GetPlane().Normal,
						Origin = XYZ.Zero
					};

					foreach (var region in section.SectionType.Region_group)
					{
						var curveArrays = new CurveArrArray();

						foreach (var contour in region.Contour)
						{
							// The contour is turned into a loop so the whole loop can be
							// transformed, then turned back into the CurveArray form that
							// NewExtrusion takes.
							var curveLoop = contour.ToCurveLoop();
							curveLoop.Transform(transform);
							var curveArray = curveLoop.ToList().ToCurveArray();
							curveArrays.Append(curveArray);
						}

						var extrusion = familyMaker.NewExtrusion(true, curveArrays, sketchPlane, upperLevelElevation);
						result.Append(extrusion);

						var view = familyDocument.GetView("Back", ViewType.Elevation);

						if (view is null)
							throw new Exception(
								"Missing Back view. Family template file is corrupted: " + path + ".");

						var opt = new Options()
						{
							ComputeReferences = true,
							IncludeNonVisibleObjects = true,
							View = view
						};
						var geoElement = extrusion.get_Geometry(opt);

						// Faces 0 and 1 of the first solid are locked to the left and right planes
						// respectively.
						var referenceLeft = (geoElement.First() as Solid).Faces[0].Reference;
						var referenceRight = (geoElement.First() as Solid).Faces[1].Reference;
						familyMaker.NewAlignment(view, referenceLeft, referencePlaneLeft.GetReference());
						familyMaker.NewAlignment(view, referenceRight, referencePlaneRight.GetReference());
					}
					if (result.Size > 1)
						familyDocument.CombineElements(result);
					// NOTE: StructuralSectionShape cannot be set here (read-only). However the Mapping.Analytical.Identity.Guid is stored and will be used when exporting.

					familyDocument.OwnerFamily.FamilyCategory = Category.GetCategory(document, BuiltInCategory.OST_StructuralFraming);
					familyDocument.FamilyManager.RenameCurrentType(typeName);
					t.Commit();

				}
				catch (Exception ex)
				{
					t.RollBack();
					familyDocument.Close(false);
					throw new Exception("Could not create section (Structural Framing). " + ex.Message);
				}

				string tempRfaPath = Path.ChangeExtension(Path.GetTempFileName(), "rfa");
				try
				{
					familyDocument.SaveAs(tempRfaPath, new SaveAsOptions() { OverwriteExistingFile = true });
				}
				finally
				{
					familyDocument.Close(false);
				}
				return tempRfaPath;
			}
		}

		/// <summary>
		/// Builds a beam family for a wall corbel with a fixed four-point profile. The profile is
		/// offset by the sketch plane origin, extruded between the member planes and aligned like
		/// the section beam, with no combining because there is only one extrusion.
		/// </summary>
		private string CreateBeamSectionRfa(double h1, double h2, double l, string typeName)
		{
			string path = GetBeamFamilyTemplateFile();

			var familyDocument = settings.UIApplication.Application.NewFamilyDocument(path);
			if (familyDocument is null)
				throw new Exception("Family creation failed for beam section.");

			var familyMaker = familyDocument.FamilyCreate;
			using (var t = new Transaction(familyDocument, "CreateGenericModel"))
			{
				try
				{
					t.Start();

					var referencePlanes = familyDocument.GetElements<ReferencePlane>();

					var referencePlaneLeft = referencePlanes.Find(plane => plane.Name == "Member Left");
					if (referencePlaneLeft is null)
					{
						throw new Exception(
							"Missing Member Left Reference Plane. Family template file is corrupted: " + path + ".");
					}

					var referencePlaneRight = referencePlanes.Find(plane => plane.Name == "Member Right");
					if (referencePlaneRight is null)
					{
						throw new Exception(
							"Missing Member Right Reference Plane. Family template file is corrupted: " + path + ".");
					}

					double upperLevelElevation = referencePlaneLeft.GetPlane().Distance(referencePlaneRight.GetPlane());

					var sketchPlane = CreateSketchPlane(familyDocument, referencePlaneLeft.GetPlane().Normal, referencePlaneRight.GetPlane().Origin);


					var curveArrays = new CurveArrArray();
					var curveArray = new CurveArray();

					// With l = 2, h2 = 1, h1 = 0.4 the points are (0,-1,0.5), (0,1,0.5),
					// (0,1,0.1), (0,-1,-0.5): a full-width top edge, a side that drops by h1, and
					// a sloped bottom back to -h2/2.
					var polygon = new List<XYZ>()
					{
						new XYZ(0,     -l / 2,  h2 / 2),
						new XYZ(0,      l / 2,  h2 / 2),
						new XYZ(0,      l / 2,  (h2 / 2) - h1),
						new XYZ(0,     -l / 2, -h2 / 2)
					};

					// The modulo closes the loop: at i = 3 the last point connects back to point
					// 0.
					for (int i = 0; i < polygon.Count; i++)
					{
						// An h1 or l of zero gives a zero-length edge, which Line.CreateBound
						// rejects, so the corbel import ends as a logged error.
						curveArray.Append(Line.CreateBound(polygon[i] + sketchPlane.GetPlane().Origin, polygon[(i + 1) % polygon.Count] + sketchPlane.GetPlane().Origin));
					}
					curveArrays.Append(curveArray);

					var extrusion = familyMaker.NewExtrusion(true, curveArrays, sketchPlane, upperLevelElevation);

					var view = familyDocument.GetView("Back", ViewType.Elevation);

					if (view is null)
						throw new Exception(
							"Missing Back view. Family template file is corrupted: " + path + ".");

					var opt = new Options()
					{
						ComputeReferences = true,
						IncludeNonVisibleObjects = true,
						View = view
					};
					var geoElement = extrusion.get_Geometry(opt);

					var referenceLeft = (geoElement.First() as Solid).Faces[0].Reference;
					var referenceRight = (geoElement.First() as Solid).Faces[1].Reference;
					familyMaker.NewAlignment(view, referenceLeft, referencePlaneLeft.GetReference());
					familyMaker.NewAlignment(view, referenceRight, referencePlaneRight.GetReference());


					// NOTE: StructuralSectionShape cannot be set here (read-only). However the Mapping.Analytical.Identity.Guid is stored and will be used when exporting.

					familyDocument.OwnerFamily.FamilyCategory = Category.GetCategory(document, BuiltInCategory.OST_StructuralFraming);
					familyDocument.FamilyManager.RenameCurrentType(typeName);
					t.Commit();

				}
				catch (Exception ex)
				{
					t.RollBack();
					familyDocument.Close(false);
					throw new Exception("Could not create section (Structural Framing). " + ex.Message);
				}

				string tempRfaPath = Path.ChangeExtension(Path.GetTempFileName(), "rfa");
				try
				{
					familyDocument.SaveAs(tempRfaPath, new SaveAsOptions() { OverwriteExistingFile = true });
				}
				finally
				{
					familyDocument.Close(false);
				}
				return tempRfaPath;
			}
		}

		/// <summary>
		/// The template is looked up in the Families folder of the add-in's common app-data
		/// directory. A missing file throws FileNotFoundException, which reaches the callers' catch
		/// blocks as a generic import error.
		/// </summary>
		private string GetColumnFamilyTemplateFile()
		{
			string path = Path.Combine(Application.GetAddinCommonAppDataFolder(settings.App), "Families", "Generic Structural Column.rft");
			if (File.Exists(path))
				return path;
			else
				throw new FileNotFoundException("Column family template file not found.", path);
		}

		/// <summary>
		/// Same lookup as the column template, for the beam template used by both section beams and
		/// wall corbels.
		/// </summary>
		private string GetBeamFamilyTemplateFile()
		{
			string path = Path.Combine(Application.GetAddinCommonAppDataFolder(settings.App), "Families", "Generic Structural Beam.rft");
			if (File.Exists(path))
				return path;
			else
				throw new FileNotFoundException("Beam family template file not found.", path);
		}
	}
}
