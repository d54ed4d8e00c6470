/*
 * Converts Revit wall foundations, each given as an analytical model paired with its host element
 * and type, into StruXml line foundations. For each element, the host and model identities are
 * checked first, then the analytical model flag and a mapped structural material. Next a
 * rectangular section named from its size is reused or added, a single-part complex section is
 * always appended, and the analytical curves are turned into one edge with a local Y axis.
 * Identities are created or refreshed and stored back on both elements, and each outcome is
 * logged. The shared DatabaseSections lists grow as elements are processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Mapping.Annotations;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.RevitVersion;

namespace PribeDex.Interop.StruXml.Revit.Export {
	/// <summary>
	/// Relies on the base class for materialMap, Report, ValidForExport, GetFDId and
	/// CreateShowElementAction.
	/// </summary>
	internal class WallFoundationExtractor : BaseExtractor {
		#region const

		/// <summary>
		/// Passed to GetFDId as the name used when building each exported element's Name.
		/// </summary>
		private const string WallFoundationName = "F";

		#endregion

		#region constructor 

		public WallFoundationExtractor(BaseExtractorParams baseParams) : base(baseParams) {}

		#endregion

		#region public methods

		/// <summary>
		/// Results are collected in input order. Elements that fail or are skipped return null and
		/// add nothing, but Report(1) is still called once per input element.
		/// </summary>
		public List<Lnfoundation_type> ProcessWallFoundations(IEnumerable<AnalyticalElement<WallFoundationType>> continuousFootingCollection, DatabaseSections databaseSections) {
			List<Lnfoundation_type> continuousFootings = new List<Lnfoundation_type>();
			foreach (AnalyticalElement<WallFoundationType> continuousFooting in continuousFootingCollection) {
				List<Lnfoundation_type> footing = ProcessWallFoundation(continuousFooting, databaseSections);
				if (footing!=null) {
					continuousFootings.AddRange(footing);
				}
				Report(1);
			}
			return continuousFootings;
		}
		
		/// <summary>
		/// Uses the instance's structural material. It returns null when there is none or when
		/// materialMap has no foreign match; otherwise it returns the Native.Id of the first match.
		/// </summary>
		public string GetComplexMaterialGuid(FamilyInstance familyInstance) {
			Material foundationStructuralMaterial = familyInstance.GetStructuralMaterial();
			if (foundationStructuralMaterial == null) {
				return null;
			}
			var foreign = materialMap.FindForeign(foundationStructuralMaterial.UniqueId, true);
			if (foreign.Count==0) {
				return null;
			}
			return foreign[0].Native.Id;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Same lookup as the public overload, but starting from a Material the caller already
		/// holds; a null material is not handled here.
		/// </summary>
		private string GetComplexMaterialGuid(Material material) {
			var foreign = materialMap.FindForeign(material.UniqueId, true);
			if (foreign.Count==0) {
				return null;
			}
			return foreign[0].Native.Id;
		}
		/// <summary>
		/// Linear search by exact name; the first match wins. When nothing matches, guid keeps the
		/// value the caller passed in.
		/// </summary>
		private bool ContainsSection(DatabaseSections databaseSections, string sectionName, ref string guid) {
			foreach (Section_type type in databaseSections.Section) {
				if (type.Name == sectionName) {
					guid = type.Guid;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Thickness comes from the type in feet and is converted to metres. The name is built from
		/// millimetres, for example width 0.5 m and thickness 0.25 m give "Concrete sections,
		/// Rectangle, 500x250". A section with that name is added only if missing, but a new
		/// complex section is appended on every call.
		/// </summary>
		private string SectionHandler(WallFoundationType contFootingType, DatabaseSections databaseSections, double width) {
			//3. tvar sekce:
			double height = UnitConverter.FeetToMeter(contFootingType.ParametersMap["Foundation Thickness"].AsDouble());
			double centerHeight = height / 2;
			string height_width = (width * 1000).ToString() + "x" + (height * 1000).ToString();
			string fdName = "Concrete sections, Rectangle, " + height_width;
			string sectionGuid = "";
			if (!ContainsSection(databaseSections, fdName, ref sectionGuid)) {
				// The rectangle is centred on the origin, with corners listed counter-clockwise
				// from bottom left.
				List<Point_type_3d> rectPoints = new List<Point_type_3d>();
				double centerWidth = width / 2;
				rectPoints.Add(new Point_type_3d(-centerWidth, -centerHeight, 0));
				rectPoints.Add(new Point_type_3d(centerWidth, -centerHeight, 0));
				rectPoints.Add(new Point_type_3d(centerWidth, centerHeight, 0));
				rectPoints.Add(new Point_type_3d(-centerWidth, centerHeight, 0));
				Region_type regionType = new Region_type(new List<Contour_type> { Contour_type.StraightContour(rectPoints) });
				Region_group_type regionGroupElement = new Region_group_type(new List<Region_type> {regionType});
				Guid sectionId = Guid.NewGuid();
				Section_type elementType = new Section_type(true)
				                           {
					                           Guid = sectionId.ToString(),
					                           Last_change = StruXmlTime.Now,
					                           Action = Modification_type.Added,
					                           Name = fdName,
					                           Type = Sectiontype.Transfer,
					                           Fd_name_code = "Concrete sections",
					                           Fd_name_type = "Rectangle",
					                           Fd_name_size = height_width,
					                           Region_group = regionGroupElement.Region
				                           };
				databaseSections.Section.Add(elementType);
				sectionGuid = sectionId.ToString();
			}
			// Shifts the section down by half the thickness, so its top lies on the analytical
			// curve.
			Point_type_3d ecc = new Point_type_3d(0, 0, -centerHeight);
			// A value of 0 adds a sideways offset of half the difference of the two widths; for
			// example width0 0.4 m and width1 0.2 m give Y = 0.1 m.
			int isVertical = contFootingType.get_Parameter(BuiltInParameter.FOUNDATION_SLOPE_DIRECTION_TYPE).AsInteger();
			if (isVertical == 0) {
				double width0 = UnitConverter.FeetToMeter(contFootingType.get_Parameter(BuiltInParameter.FOUNDATION_WIDTH_0_TYPE).AsDouble());
				double width1 = UnitConverter.FeetToMeter(contFootingType.get_Parameter(BuiltInParameter.FOUNDATION_WIDTH_1_TYPE).AsDouble());
				ecc.Y = (width0 - width1) / 2;
			}
			Complex_section_typeSection compElementSection = new Complex_section_typeSection
					                                                {
						                                                Pos = 0,
						                                                Guid = sectionGuid,
						                                                Ecc = new Ecc_value_type(ecc),
						                                                End = new Empty_type()
					                                                };
			//4. vytvorit nový prvek komplexní prut v rámci profilech: 
			Guid complexSectionId = Guid.NewGuid();
			Complex_section_type section = new Complex_section_type
				                               {
					                               Guid = complexSectionId.ToString(),
					                               Last_change = StruXmlTime.Now,
					                               Section = new List<Complex_section_typeSection> {compElementSection}
				                               };
			
			// The caller reads this entry back through Complex_section.Last(), so nothing may be
			// appended between this call and building the bar part.
			databaseSections.Complex_section.Add(section);
			return section.Guid;
		}

		/// <summary>
		/// Returns a one-item list on success. On every rejected case it logs an entry and returns
		/// null.
		/// </summary>
		private List<Lnfoundation_type> ProcessWallFoundation([NotNull] AnalyticalElement<WallFoundationType> analyticalElement, DatabaseSections databaseSections) {
			List <Lnfoundation_type> wallFoundations = new List<Lnfoundation_type>();
			if (analyticalElement== null) {
				throw new ArgumentNullException("analyticalElement");
			}
			AnalyticalModel analyticalModel = analyticalElement.Model;		//Analytic
			Element hostElement = analyticalElement.Host;								//Revit
			Identity hostIdentity = hostElement.GetEntity<Identity>();
			Identity modelIdentity = analyticalModel.GetEntity<Identity>();
			string[] options = new string[] { "Wall Foundation", analyticalElement.Type.Name, analyticalModel.Id.ToString()};
			ExtendedReportItemData info = new ExtendedReportItemData
			                                  {
				                                  AttributeOperation = ExtendedReportItemData.NotExported,
				                                  AttributeName = "Wall Foundation",
				                                  AttributeType = analyticalElement.Type.Name,
				                                  AttributeID = analyticalModel.Id.ToString(), 
				                                  GUID = modelIdentity?.Guid.ToString()
			                                  };
			// The element is skipped only when neither the host identity nor the model identity is
			// valid for export.
			if (!ValidForExport(hostIdentity) && !ValidForExport(modelIdentity)) {
				Report(LogEntry.General(info, CreateShowElementAction(analyticalModel), Properties.Resources.NoChanges, options));
				return null;
			}
			// A value of 0 means the host has its analytical model switched off, so the element is
			// rejected as an error.
			if (hostElement.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).AsInteger() == 0) {
				Report(LogEntry.Error(info, CreateShowElementAction(analyticalModel), Properties.Resources.LackOfAnalyticalModel, options));	
				return null;
			}
			WallFoundationType wallFoundationType = analyticalElement.Type;
			Material wallFoundationMaterial = wallFoundationType.GetParameterValue<Material>(ParameterHandler.FindMaterialParameter);
			if (wallFoundationMaterial==null) {
				Report(LogEntry.Error(info, CreateShowElementAction(hostElement), Properties.Resources.ElementStructuralMaterialNotAssigned, options));	
				return null;
			}
			// A material that exists but has no mapping is also rejected, so a bar part never has
			// an empty material.
			string materialGuid = GetComplexMaterialGuid(wallFoundationMaterial);
			if (string.IsNullOrWhiteSpace(materialGuid)) {
				Report(LogEntry.Error(info, CreateShowElementAction(hostElement), Properties.Resources.ElementHasNoMappedMaterial, options));	
				return null;
			}
			// The width is read from the host instance, while the thickness is read from the type
			// inside SectionHandler.
			double width = UnitConverter.FeetToMeter(hostElement.get_Parameter(BuiltInParameter.STRUCTURAL_FOUNDATION_WIDTH).AsDouble());
			SectionHandler(wallFoundationType, databaseSections, width);
			
			//Prvek
			IList<Curve> curveArray = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves); //in feet!
			//variace na dva případy:
			//pokud je v seznamu jen jedna křivka, pak je to v otevřený nebo uzavřený křivka (line, arc)
			Edge_type curve;
			// A single curve's first edge is used directly; two or more curves are collapsed by
			// MergeCurves.
			if (curveArray.Count == 1) {
				curve = curveArray[0].ToEdge().First();
			}
			else {
				//pokud je tam více jak jedna křivka, pak vím direktivně, že se jedná o uzavřenou křivku složenou jenom z lineárních segmentů
				curve = MergeCurves(curveArray);
			}
			// Uses only the first curve and points from its end toward its start.
			XYZ direction = (curveArray[0].GetStart() - curveArray[0].GetEnd()).Normalize();
			// Line edges use global Z as the normal; arc edges use the normal stored on the edge.
			XYZ normal = curve.Type == Edgetype.Line ? XYZ.BasisZ : new XYZ(curve.Normal.X, curve.Normal.Y, curve.Normal.Z);
			
			// The cross product of the direction and the normal is perpendicular to both and
			// becomes the bar's local Y axis.
			XYZ localY = direction.CrossProduct(normal);
			Point_type_3d axis = new Point_type_3d(localY.X, localY.Y, localY.Z);
			Modification_type modification = Modification_type.Modified;
			// If either identity is missing, both get new GUIDs and the element is marked Added.
			// Stored identities that already exist are replaced.
			if (modelIdentity == null || hostIdentity == null) {
				modification			 = Modification_type.Added;
				hostIdentity			 = new Identity(System.Guid.NewGuid(), StruXmlTime.Now, false);		
				modelIdentity = new Identity(System.Guid.NewGuid(), StruXmlTime.Now, false);
			}
			else {
				// Both change flags are cleared before Identity.Improve combines the stored pair.
				hostIdentity.HasChanged = false;
				modelIdentity.HasChanged = false;
				Identity.Improve(ref modelIdentity, ref hostIdentity);
			}
			// The identities are written back before GetFDId and the output objects, so later
			// exports see the same GUIDs.
			analyticalModel.SetEntity(modelIdentity);
			hostElement.SetEntity(hostIdentity);
			string id = GetFDId(analyticalModel, WallFoundationName);
			// The bar part carries the analytical model's identity and the complex section
			// appended by SectionHandler.
			Bar_part_type barPartType = new Bar_part_type
				                            {
					                            Last_change = modelIdentity.LastChangedDate,
					                            Guid = modelIdentity.Guid.ToString(),
					                            Action = modification,
					                            Ecc_calc = true,
					                            Curve = curve,
					                            Localy = axis,
					                            Complex_material = materialGuid,
					                            Complex_section = databaseSections.Complex_section.Last().Guid,
					                            End = Empty_type.Empty
				                            };
			// The line foundation itself takes the host element's GUID and change date, not the
			// model's.
			Lnfoundation_type contFooting = new Lnfoundation_type
				                                {
					                                Name = id,
					                                Guid = hostIdentity.Guid.ToString(),
					                                Last_change = hostIdentity.LastChangedDate,
					                                Action = modification,
					                                Bar_part = barPartType
				                                };
			wallFoundations.Add(contFooting);
			// Switched from NotExported only at this point, so every earlier return logs the
			// element as not exported.
			info.AttributeOperation = ExtendedReportItemData.Exported;
			Report(LogEntry.Success(info, CreateShowElementAction(hostElement), Properties.Resources.ElementSuccessfullyExported, options));
			return wallFoundations;
		}

		/// <summary>
		/// Each curve contributes its first edge. The result spans from the first edge to the last.
		/// </summary>
		private Edge_type MergeCurves(IList<Curve> curves) {
			List<Edge_type> edges= new List<Edge_type>();
			foreach (Curve curve  in curves) {
				edges.Add(curve.ToEdge().First());
			}
			Edge_type result = null;
			// For lines, a single straight edge joins the first edge's start point to the last
			// edge's end point; the points in between are dropped.
			if (curves[0] is Line) {
				result = Edge_type.CreateLine( edges.First().Point[0], edges.Last().Point[1]);
			}
			else if (curves[0] is Arc) {
				// For arcs, the first edge object itself is reused and its end angle is
				// overwritten with the last edge's.
				result = edges.First();
				result.End_angle = edges.Last().End_angle;

			}
			// Returns null when the first curve is neither a Line nor an Arc.
			return result;
		}
		#endregion
	}
}
