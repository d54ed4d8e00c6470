/*
 * Converts Revit analytical boundary conditions, wall foundations, foundation slabs and isolated
 * footings into StruXml point, line and surface support records. Each single-element method
 * follows the same path: it reads the stored Identity entity and builds a report item, then
 * returns null with a log entry when ValidForExport rejects it. Otherwise it builds the stiffness
 * data, creates a new Identity (Added) or clears HasChanged on the existing one (Modified), and
 * writes it back with SetEntity. Only then does it build the record and log success. The batch
 * methods loop over their input, call Report(1.0) once per element and keep only non-null results.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.RevitVersion;
using PribeDex.Interop.StruXml.Revit.Annotations;
using CurveType = Autodesk.Revit.DB.Structure.AnalyticalCurveType;

namespace PribeDex.Interop.StruXml.Revit.Export
{
	using System.Linq;
	using Autodesk.Revit.DB.Structure;
	using LinearMath;

	/// <summary>
	/// Shares BaseExtractor's reporting, validity check and naming helpers; holds no state of its
	/// own beyond the base class.
	/// </summary>
	internal class SupportExtractor : BaseExtractor
	{
		#region Construction

		/// <summary>
		/// Used as-is for supports taken from Revit boundary conditions; foundation-derived
		/// supports pass it to GetFDId as the base for their name instead.
		/// </summary>
		private const string SupportName = "S";

		public SupportExtractor(BaseExtractorParams baseParams) : base(baseParams) {}

		#endregion

		#region Public methods

		/// <summary>
		/// Used for extracting point and line supports.
		/// </summary>
		public DatabaseEntitiesSupports ProcessSupports([NotNull] IEnumerable<AnalyticalElement<BoundaryConditionsType, BoundaryConditions>> collection)
		{
			// All three lists are created up front, so the result carries empty lists rather than
			// nulls when no element of a kind is found.
			var ret = new DatabaseEntitiesSupports
				          {
					          Line_support = new List<Line_support_type>(),
					          Point_support = new List<Point_support_type>(),
					          Surface_support = new List<Surface_support_type>()
				          };
			foreach(var element in collection)
			{
				// Progress is reported before the element is processed, once per element,
				// including elements that are skipped or whose type matches no case below.
				Report(1.0);
				// The switch has no default branch, so a boundary-condition type other than Point,
				// Line or Area adds nothing to the result.
				switch(element.Model.GetBoundaryConditionsType())
				{
					case BoundaryConditionsType.Point:
						var pointSupport = ProcessPointSupport(element);
						if(pointSupport != null)
							ret.Point_support.Add(pointSupport);
						break;
					case BoundaryConditionsType.Line:
						var lineSupport = ProcessLineSupport(element);
						if(lineSupport != null)
							ret.Line_support.Add(lineSupport);
						break;
					case BoundaryConditionsType.Area:
						var surfaceSupport = ProcessSurfaceSupport(element);
						if(surfaceSupport != null)
							ret.Surface_support.Add(surfaceSupport);
						break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Used for adding continuous footings (as line supports).
		/// </summary>
		public List<Line_support_type> ProcessContinuousFootings([NotNull] List<AnalyticalElement<WallFoundationType>> collection)
		{
			var ret = new List<Line_support_type>();
			foreach(var element in collection)
			{
				var lineSupport = ProcessLineSupport(element);
				if(lineSupport != null)
					ret.Add(lineSupport);
				Report(1.0);
			}
			return ret;
		}

		/// <summary>
		/// Used for adding (foundation) slabs as surface supports.
		/// </summary>
		public List<Surface_support_type> ProcessFoundations([NotNull] List<AnalyticalElement<FloorType>> collection)
		{
			var ret = new List<Surface_support_type>();
            foreach (var element in collection)
			{
				var surfaceSupport = ProcessSurfaceSupport(element);
				if(surfaceSupport != null)
					ret.Add(surfaceSupport);
				Report(1.0);
			}
			return ret;
		}
		
		/// <summary>
		/// Used for extracting point support generated from Revit isolated footings.
		/// </summary>
		public List<Point_support_type> ProcessIsolatedFootings([NotNull] List<AnalyticalElement<FamilySymbol>> isolatedFootings, bool ExportFoundationAsSupports=false)
		{
			var ret = new List<Point_support_type>();
			foreach(var element in isolatedFootings)
			{
				var support = ProcessPointSupport(element, ExportFoundationAsSupports);
				if(support != null)
					ret.Add(support);
				Report(1.0);
			}
			return ret;
		}
		
		/// <summary>
		/// Used for extracting point constraints set by Revit.
		/// </summary>
		
		public Point_support_type ProcessPointSupport([NotNull] AnalyticalElement<BoundaryConditionsType, BoundaryConditions> analyticalElement)
		{			
			//Collect basic data
			var model = analyticalElement.Model;			
			// A null identity means the element carries no stored Identity entity yet; it becomes
			// a new identity with the Added action further down.
			var spmyIdentity = AnalyticalSchemas.GetEntity<Revit.SchemaData.Identity>(analyticalElement.Model);		
			var fdArguments = new[] { "Point support", model.Name, model.Id.ToString() };
			var reportItemData = new ExtendedReportItemData
				                     {
					                     AttributeOperation = ExtendedReportItemData.NotExported,
					                     AttributeName = "Point support",
					                     AttributeType = model.Name, 
										 AttributeID = model.Id.ToString(),
					                     GUID = (spmyIdentity!=null) ? spmyIdentity.Guid.ToString() : null
				                     };

			// Unlike the success path, this NoChanges entry passes model.Id as an object rather
			// than the string arguments in fdArguments.
			if(!ValidForExport(spmyIdentity))
			{
				Report(LogEntry.General(reportItemData, CreateShowElementAction(model), Properties.Resources.NoChanges, new object[] { "Point support", model.Name, model.Id }));               
                return null;
			}			

			// CreateStiffnesGroup logs its own error when a direction is invalid or a spring value
			// is missing, so this method returns null without logging again.
			var data = CreateStiffnesGroup(model, BoundaryConditionsType.Point);
			if(data == null)
				return null;
			// Point supports from boundary conditions always use the global X and Y axes as their
			// local system.
			data.Local_x = Point_type_3d.UnitX;
			data.Local_y = Point_type_3d.UnitY;

			// New identities get a fresh Guid and the current StruXml time; existing ones keep
			// their Guid and have HasChanged cleared before being stored again.
			var modificationType = Modification_type.Modified;
			if(spmyIdentity == null)
			{
				modificationType = Modification_type.Added;
				spmyIdentity = new Revit.SchemaData.Identity(Guid.NewGuid(), StruXmlTime.Now, false);
			}
			else
				spmyIdentity.HasChanged = false;

			// The identity is written back before the record is built, so the Guid and change date
			// exported below match what is persisted on the element.
			AnalyticalSchemas.SetEntity(model, spmyIdentity);

            var ret = new Point_support_type
            {
                Last_change = spmyIdentity.LastChangedDate,
                Name = SupportName,
                Guid = spmyIdentity.Guid.ToString(),
                Action = modificationType,
                Group = data,
                Position = model.Point.ToPoint3D()
            };
			reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
			Report(LogEntry.Success(reportItemData, CreateShowElementAction(model), Properties.Resources.ElementSuccessfullyExported, fdArguments));
			return ret;			
		}

		/// <summary>
		/// Used for extracting point constraints generated from Revit isolated footings.
		/// </summary>
		public Point_support_type ProcessPointSupport([NotNull] AnalyticalElement<FamilySymbol> analyticalElement, bool ExportFoundationAsSupports=false)
		{			
			//Collect basic data
			var model = analyticalElement.Model;
			var instance = analyticalElement.Host as FamilyInstance;
			// The footing instance and its analytical model each carry their own Identity; both
			// are read so either can make the element eligible below.
			var isolatedFootingIdentity = AnalyticalSchemas.GetEntity<Revit.SchemaData.Identity>(instance);
			var spmyIdentity = AnalyticalSchemas.GetEntity<Revit.SchemaData.Identity>(model);
			var fdArguments = new[] { "Point support", analyticalElement.Type.Name, model.Id.ToString() };
			var reportItemData = new ExtendedReportItemData
			                        {
				                        AttributeOperation = ExtendedReportItemData.NotExported,
				                        AttributeName = "Point support",
				                        AttributeType = analyticalElement.Type.Name,
										AttributeID = model.Id.ToString(),
				                        GUID = (spmyIdentity != null) ? spmyIdentity.Guid.ToString() : null
			                        };


			// The element is skipped only when both the footing's identity and the analytical
			// model's identity fail ValidForExport.
			if(!ValidForExport(isolatedFootingIdentity) && !ValidForExport(spmyIdentity))
			{
				Report(LogEntry.General(reportItemData, CreateShowElementAction(model), Properties.Resources.NoChanges, fdArguments));				
				return null;
			}

			try
			{
				// The selector is constructed even when ExportFoundationAsSupports is true, so a
				// NullReferenceException from it still ends in the MissingSolid error; only its
				// ExportableAsSupport answer is ignored in that case.
				var selector = new IsolatedFootingSelector(analyticalElement);
				if(!ExportFoundationAsSupports)				
					if(!selector.ExportableAsSupport())					
						return null;
			}
			catch(NullReferenceException)
			{
				Report(LogEntry.Error(reportItemData, CreateShowElementAction(model), Properties.Resources.MissingSolid, fdArguments));
				return null;
			}		

			// A zero value in STRUCTURAL_ANALYTICAL_MODEL means the instance's analytical model is
			// switched off, which is reported as a lack of analytical model.
			if(instance.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).AsInteger() == 0)
			{
				Report(LogEntry.Error(reportItemData, CreateShowElementAction(model), Properties.Resources.LackOfAnalyticalModel, fdArguments));
				return null;
			}

			// Footing-derived point supports ignore Revit boundary parameters: every translation
			// gets Statics.MotionRigid and every rotation gets Statics.Free.
			var stiffX = new Vector3(Statics.MotionRigid, Statics.MotionRigid, Statics.MotionRigid);
			var freedom = new Vector3(Statics.Free, Statics.Free, Statics.Free);
            Point_type_3d point = model.GetPoint().ToPoint3D();
			// Local axes are fixed to global X and Y, the same as for boundary-condition point
			// supports.
			var dataRigidChangeable = new Support_rigidity_data_typeGroup
			                          	{
			                          		Local_x = Point_type_3d.UnitX,
			                          		Local_y = Point_type_3d.UnitY
			                          	};
            // Each component writes the same value to Neg and Pos, so the support behaves the same
            // in both directions along an axis.
            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_X, new Stiff_base_type { Neg = stiffX.X, Pos = stiffX.X });
            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_Rot_X, new Stiff_base_type { Neg = freedom.X, Pos = freedom.X });

            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_Y, new Stiff_base_type { Neg = stiffX.Y, Pos = stiffX.Y });
            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_Rot_Y, new Stiff_base_type { Neg = freedom.Y, Pos = freedom.Y });

            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_Z, new Stiff_base_type { Neg = stiffX.Z, Pos = stiffX.Z });
            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_Rot_Z, new Stiff_base_type { Neg = freedom.Z, Pos = freedom.Z });

			var modificationType = Modification_type.Modified;
			if(spmyIdentity == null)
			{
				modificationType = Modification_type.Added;
				spmyIdentity = new Revit.SchemaData.Identity(Guid.NewGuid(), StruXmlTime.Now, false);
			}
			else
				spmyIdentity.HasChanged = false;

			// Only the analytical model's identity is written back; the footing identity read
			// earlier serves solely in the validity check.
			AnalyticalSchemas.SetEntity(model, spmyIdentity);						

			// The name is produced by GetFDId from the model and the "S" base rather than the bare
			// constant used for boundary-condition supports.
			var fdName = GetFDId(model, SupportName);

			//Import new (of modified) data
			var ret = new Point_support_type
						  {                              
							  Last_change = spmyIdentity.LastChangedDate, 
							  Name= fdName, 
							  Guid= spmyIdentity.Guid.ToString(), 
							  Action = modificationType, 
							  Group= dataRigidChangeable,
							  Position = point
						  };          
			reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
			Report(LogEntry.Success(reportItemData, CreateShowElementAction(model), Properties.Resources.ElementSuccessfullyExported, fdArguments));
			return ret;			
		}		
		
		/// <summary>
		/// Used for extracting line constraints set by Revit.
		/// </summary>
		public Line_support_type ProcessLineSupport([NotNull] AnalyticalElement<BoundaryConditionsType, BoundaryConditions> analyticalElement)
		{			
			//Collect basic data
			var model = analyticalElement.Model;
			// Line supports read their stiffness from the boundary condition's own parameters,
			// unlike wall-foundation line supports, which use fixed values.
			var spmyIdentity = AnalyticalSchemas.GetEntity<Revit.SchemaData.Identity>(analyticalElement.Model);
			var fdArguments = new[] { "Line support", model.Name, model.Id.ToString() };
			var reportItemData = new ExtendedReportItemData
				                     {
					                     AttributeOperation = ExtendedReportItemData.NotExported,
					                     AttributeName = "Line support",
					                     AttributeType = model.Name, 
										 AttributeID = model.Id.ToString(),
					                     GUID = (spmyIdentity != null) ? spmyIdentity.Guid.ToString() : null
				                     };
					
			// Here, unlike the point and surface variants, the NoChanges entry reuses fdArguments.
			if(!ValidForExport(spmyIdentity))
			{
				Report(LogEntry.General(reportItemData, CreateShowElementAction(model), Properties.Resources.NoChanges, fdArguments));				
				return null;
			}
			
			//Process data
			var data = CreateStiffnesGroup(model, BoundaryConditionsType.Line);
			if(data == null)
				return null;
            // The X rotation stiffness is copied onto Y and Z, replacing whatever GetRotation
            // produced for them; for example a spring value v about X yields v divided by
            // Statics.Rad on all three rotation axes.
            var stiffRotX = data.Rot_x;
			data.Set(ItemsChoiceType5.Stiffness_Rot_Y, stiffRotX);
			data.Set(ItemsChoiceType5.Stiffness_Rot_Z, stiffRotX);
			
			var modificationType = Modification_type.Modified;
			if(spmyIdentity == null)
			{
				modificationType = Modification_type.Added;
				spmyIdentity = new Revit.SchemaData.Identity(Guid.NewGuid(), StruXmlTime.Now, false);
			}
			else
				spmyIdentity.HasChanged = false;

			AnalyticalSchemas.SetEntity(model, spmyIdentity);

            // Only the first edge from ToEdge is used, and it is inverted before export; localX
            // below still comes from the original curve's start-to-end direction.
            var curve = model.GetCurve();			
			
            var contour = curve.ToEdge().First();
			contour.Invert();

            // Worked case for a straight curve from (0,0,0) to (5,0,0): localX is (1,0,0), localZ
            // is global Z and X cross Z gives localY (0,-1,0).
            var localX = (curve.GetEnd() - curve.GetStart()).Normalize();            
			// Straight edges use global Z as the third axis; any other edge type uses the
			// contour's own normal, which is also what is exported as Normal.
			var localZ = (contour.Type == Edgetype.Line) ? Autodesk.Revit.DB.XYZ.BasisZ : new Autodesk.Revit.DB.XYZ(contour.Normal.X, contour.Normal.Y, contour.Normal.Z);
			var localY = localX.CrossProduct(localZ);
			var localX3d = new Point_type_3d(localX.X, localX.Y, localX.Z);
			data.Local_y = new Point_type_3d(localY.X, localY.Y, localY.Z);

			// The Point_type_3d % operator combines localX and Local_y; when the Z component of
			// that result exceeds Statics.AngleAccuracy, Local_y is inverted, and Local_x is then
			// rebuilt from Local_y % localX.
			if((localX3d%data.Local_y).Z > Statics.AngleAccuracy)
				data.Local_y.Invert();

			data.Local_x = data.Local_y%localX3d;

			//Import new (or modified) data
			var ret = new Line_support_type
						  {
							  Last_change = spmyIdentity.LastChangedDate, 
							  Moving_local = true, 
							  Edge= contour, 
							  Normal = (contour.Type == Edgetype.Line) ? Point_type_3d.UnitZ : contour.Normal, 
							  Name= SupportName, 
							  Guid= spmyIdentity.Guid.ToString(), 
							  Action = modificationType, 
							  Group= data
						  };
			reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
			Report(LogEntry.Success(reportItemData, CreateShowElementAction(model), Properties.Resources.ElementSuccessfullyExported, fdArguments));
			return ret;			
		}

		/// <summary>
		/// Used for extracting line constraints (foundation) generated from Revit wall foundations.
		/// </summary>
		public Line_support_type ProcessLineSupport([NotNull] AnalyticalElement<WallFoundationType> analyticalElement)
        {
            //Collect basic data			
			var model = analyticalElement.Model;
			// Wall foundations take their identity only from the analytical model; no host
			// identity is consulted.
			var spmyIdentity = AnalyticalSchemas.GetEntity<Revit.SchemaData.Identity>(analyticalElement.Model);
			var fdArguments = new[] { "Line support", analyticalElement.Type.Name, model.Id.ToString() };
			var reportItemData = new ExtendedReportItemData
									{
										AttributeOperation = ExtendedReportItemData.NotExported,
										AttributeName = "Line support",
										AttributeType = analyticalElement.Type.Name, 
										AttributeID = model.Id.ToString(), 
										GUID = (spmyIdentity != null) ? spmyIdentity.Guid.ToString() : null
									};

			if(!ValidForExport(spmyIdentity))
			{
				Report(LogEntry.General(reportItemData, CreateShowElementAction(model), Properties.Resources.NoChanges, fdArguments));				
				return null;
			}

			//Process data
			var stiffX = new Vector3(Statics.MotionRigid, Statics.MotionRigid, Statics.MotionRigid);
			var freedom = new Vector3(Statics.Free, Statics.Free, Statics.Free);

			// Only the first raw curve is used; an empty list is treated as a missing analytical
			// model and logged as an error.
			var curves = model.GetCurves(CurveType.RawCurves);
			if(curves.Count == 0)
			{
				Report(LogEntry.Error(reportItemData, CreateShowElementAction(model), Properties.Resources.LackOfAnalyticalModel, fdArguments));
				return null;
			}

			var contour = curves[0].ToEdge().First();
			// The direction here runs from end to start, opposite to boundary-condition line
			// supports, and the contour is not inverted. For a curve from (0,0,0) to (5,0,0),
			// localX is (-1,0,0) and localY is (0,1,0).
			var localX = (curves[0].GetStart() - curves[0].GetEnd()).Normalize();            

			var localZ = (contour.Type == Edgetype.Line) ? Autodesk.Revit.DB.XYZ.BasisZ : new Autodesk.Revit.DB.XYZ(contour.Normal.X, contour.Normal.Y, contour.Normal.Z);
			var localY = localX.CrossProduct(localZ);
			
			// The local axes are stored exactly as computed, without the orientation check applied
			// to boundary-condition line supports.
			var dataRigidChangeable = new Support_rigidity_data_typeGroup
			                          	{
			                          		Local_x = new Point_type_3d(localX.X, localX.Y, localX.Z),
			                          		Local_y = new Point_type_3d(localY.X, localY.Y, localY.Z)
			                          	};

            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_X, new Stiff_base_type { Neg = stiffX.X, Pos = stiffX.X });
            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_Rot_X, new Stiff_base_type { Neg = freedom.X, Pos = freedom.X });

            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_Y, new Stiff_base_type { Neg = stiffX.Y, Pos = stiffX.Y });
            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_Rot_Y, new Stiff_base_type { Neg = freedom.Y, Pos = freedom.Y });

            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_Z, new Stiff_base_type { Neg = stiffX.Z, Pos = stiffX.Z });
            dataRigidChangeable.Set(ItemsChoiceType5.Stiffness_Rot_Z, new Stiff_base_type { Neg = freedom.Z, Pos = freedom.Z });

			var modificationType = Modification_type.Modified;
			if(spmyIdentity == null)
			{
				modificationType = Modification_type.Added;
				spmyIdentity = new Revit.SchemaData.Identity(Guid.NewGuid(), StruXmlTime.Now, false);
			}
			else
				spmyIdentity.HasChanged = false;

			AnalyticalSchemas.SetEntity(model, spmyIdentity);            
			
			// As with footings, the exported name comes from GetFDId rather than the bare "S".
			var fdName = GetFDId(model, SupportName);
			
			//Import new (or modified) data		
			var ret = new Line_support_type
						  {
							  Last_change = spmyIdentity.LastChangedDate,
							  Moving_local = false, 
							  Edge = contour, 
							  Normal = (contour.Type == Edgetype.Line) ? Point_type_3d.UnitZ : contour.Normal, 
							  Name= fdName, 
							  Guid= spmyIdentity.Guid.ToString(),
							  Action = modificationType, 
							  Group = dataRigidChangeable
						  };
			reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
			Report(LogEntry.Success(reportItemData, CreateShowElementAction(model), Properties.Resources.ElementSuccessfullyExported, fdArguments));
			return ret;			
        }

		/// <summary>
		/// Used for extracting surface constraints set by Revit.
		/// </summary>
		public Surface_support_type ProcessSurfaceSupport([NotNull] AnalyticalElement<BoundaryConditionsType, BoundaryConditions> analyticalElement)
		{			
			//Collect basic data
			var model = analyticalElement.Model;
			// Surface supports from boundary conditions carry translational stiffness only;
			// GetRotation is never called for the Area type.
			var spmyIdentity = AnalyticalSchemas.GetEntity<Revit.SchemaData.Identity>(analyticalElement.Model);
			var fdArguments = new[] { "Surface support", model.Name, model.Id.ToString() };
			var reportItemData = new ExtendedReportItemData
				                     {
					                     AttributeOperation = ExtendedReportItemData.NotExported,
					                     AttributeName = "Surface support",
					                     AttributeType = model.Name, 
										 AttributeID = model.Id.ToString(),
					                     GUID = (spmyIdentity != null) ? spmyIdentity.Guid.ToString() : null
				                     };
					
			if(!ValidForExport(spmyIdentity))
			{
				// This NoChanges entry passes model.Id as an object instead of the string form
				// held in fdArguments.
				Report(LogEntry.General(reportItemData, CreateShowElementAction(model), Properties.Resources.NoChanges, new object[] { "Surface support", model.Name, model.Id }));
				return null;
			}			
			
			//Process data
			var stiffness = GetMotion(model, BoundaryConditionsType.Area);
			if(stiffness == null)
			{
				Report(LogEntry.Error(reportItemData, CreateShowElementAction(model), Properties.Resources.BoundaryMotionInvalid, new object[] { model.Id }));
				return null;
			}

            // Every loop from GetLoops is converted into contours; an empty result means no
            // boundary could be exported.
            var contourList = model.GetLoops().ToContours();
			if(contourList.Count < 1)
			{
				Report(LogEntry.Error(reportItemData, CreateShowElementAction(model), Properties.Resources.BoundaryCurvesNotFound, new object[] { model.Id }));
				return null;
			}

			var modificationType = Modification_type.Modified;
			if(spmyIdentity == null)
			{
				modificationType = Modification_type.Added;
				spmyIdentity = new Revit.SchemaData.Identity(Guid.NewGuid(), StruXmlTime.Now, false);				
			}
			else
				spmyIdentity.HasChanged = false;

			AnalyticalSchemas.SetEntity(model, spmyIdentity);			

			//Import new (or modified) data
			var ret = new Surface_support_type
						  {
							  Last_change = spmyIdentity.LastChangedDate,
							  Action = modificationType, 
							  Name = SupportName, 
							  Guid = spmyIdentity.Guid.ToString(), 
							  Region = new Region_type {Contour = contourList}
						  };
            // Surface stiffness is set on the record itself through ItemsChoiceType6 rather than
            // through a rigidity group, with equal Neg and Pos values.
            ret.Set(ItemsChoiceType6.Stiffness_X, new Stiff_base_type { Neg = stiffness.Value.X, Pos = stiffness.Value.X });
            ret.Set(ItemsChoiceType6.Stiffness_Y, new Stiff_base_type { Neg = stiffness.Value.Y, Pos = stiffness.Value.Y });
            ret.Set(ItemsChoiceType6.Stiffness_Z, new Stiff_base_type { Neg = stiffness.Value.Z, Pos = stiffness.Value.Z });

			reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
			Report(LogEntry.Success(reportItemData, CreateShowElementAction(model), Properties.Resources.ElementSuccessfullyExported, fdArguments));
			return ret;			
		}

		/// <summary>
		/// Used for extracting surface constraints (foundation) generated from Revit floor foundations.
		/// </summary>
		public Surface_support_type ProcessSurfaceSupport([NotNull] AnalyticalElement<FloorType> analyticalElement)
		{			
			//Collect basic data
			var model = analyticalElement.Model;
			var hostObject = analyticalElement.Host;			
			// Foundation slabs keep one Identity on the host floor and one on its analytical
			// model; both are read, checked and written back.
			var floorSpmyIdentity = AnalyticalSchemas.GetEntity<Revit.SchemaData.Identity>(analyticalElement.Host);			
			var spmyIdentity = AnalyticalSchemas.GetEntity<Revit.SchemaData.Identity>(analyticalElement.Model);
			var fdArguments = new[] { "Surface support", analyticalElement.Type.Name, model.Id.ToString() };
			var reportItemData = new ExtendedReportItemData
				                     {
					                     AttributeOperation = ExtendedReportItemData.NotExported,
					                     AttributeName = "Surface support",
					                     AttributeType = analyticalElement.Type.Name, 
										 AttributeID = model.Id.ToString(),
					                     GUID = (spmyIdentity != null) ? spmyIdentity.Guid.ToString() : null
				                     };
						
			// Export proceeds when either the floor's identity or the model's identity passes
			// ValidForExport.
			if(!ValidForExport(floorSpmyIdentity) && !ValidForExport(spmyIdentity))
			{
				Report(LogEntry.General(reportItemData, CreateShowElementAction(model), Properties.Resources.NoChanges, fdArguments));				
				return null;
			}			
			
			//Process data
			var stiffness = new Vector3(Statics.MotionRigid, Statics.MotionRigid, Statics.MotionRigid);

			List<Contour_type> contourList;
			try
			{
				// Only the first contour list returned by GetSlabContours is exported.
				// InvalidOperationException is reported as a missing analytical model,
				// ArgumentException as a failure carrying its message, and any other exception
				// propagates to the caller.
				contourList = AnalyticalDataExtractor.GetSlabContours(analyticalElement.Model)[0];
			}
			catch(InvalidOperationException)
			{
				Report(LogEntry.Error(reportItemData, CreateShowElementAction(model), Properties.Resources.LackOfAnalyticalModel, fdArguments));
				return null;
			}
			catch(ArgumentException ex)
			{
				Report(LogEntry.Error(reportItemData, CreateShowElementAction(model), Properties.Resources.ElementExportFailedWithError, new object[] { fdArguments, ex.Message }));
				return null;
			}

			if(contourList.Count < 1)
			{
				Report(LogEntry.Error(reportItemData, CreateShowElementAction(model), Properties.Resources.BoundaryCurvesNotFound, new object[] { model.Id }));				
				return null;
			}
					
			var modificationType = Modification_type.Modified;
			// If either identity is missing, both are replaced with fresh Guids and the support is
			// reported as Added, so an existing identity on the other element is not kept.
			if(spmyIdentity == null || floorSpmyIdentity == null)
			{
				modificationType = Modification_type.Added;
				floorSpmyIdentity = new Revit.SchemaData.Identity(Guid.NewGuid(), StruXmlTime.Now, false);				
				spmyIdentity = new Revit.SchemaData.Identity(Guid.NewGuid(), StruXmlTime.Now, false);
			}
			else
			{
				floorSpmyIdentity.HasChanged = false;
				spmyIdentity.HasChanged = false;

				// When both identities exist, Identity.Improve receives both by reference and may
				// replace either before they are stored.
				Revit.SchemaData.Identity.Improve(ref spmyIdentity, ref floorSpmyIdentity);
			}
			AnalyticalSchemas.SetEntity(model, spmyIdentity);
			// The host floor's identity is written back too, so its state is kept in step with the
			// model's for the next export's validity check.
			AnalyticalSchemas.SetEntity(hostObject, floorSpmyIdentity);			

			var fdName = GetFDId(model, SupportName);

			//Import new (or modified) data
			var ret = new Surface_support_type
						  {
							  Last_change = spmyIdentity.LastChangedDate,
							  Action = modificationType, 
							  Name = fdName, 
							  Guid = spmyIdentity.Guid.ToString(), 
							  Region = new Region_type {Contour = contourList}
						  };
            ret.Set(ItemsChoiceType6.Stiffness_X, new Stiff_base_type { Neg = stiffness.X, Pos = stiffness.X });
            ret.Set(ItemsChoiceType6.Stiffness_Y, new Stiff_base_type { Neg = stiffness.Y, Pos = stiffness.Y });
            ret.Set(ItemsChoiceType6.Stiffness_Z, new Stiff_base_type { Neg = stiffness.Z, Pos = stiffness.Z });

			reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
			Report(LogEntry.Success(reportItemData, CreateShowElementAction(model), Properties.Resources.ElementSuccessfullyExported, fdArguments));
			return ret;			
		}

		#endregion
		#region Private methods

		/// <summary>
		/// Maps the integer values of the BOUNDARY_DIRECTION parameters; Invalid is also the
		/// fallback passed to GetParameterValue, so an unreadable direction ends up as Invalid.
		/// </summary>
		private enum BoundaryDirection
		{
			Invalid = -1,
			Rigid = 0,
			Free = 1,
			Spring = 2,
		}

		/// <summary>
		/// Returns the X, Y and Z translational restraint parameters for a support type, in index
		/// order; they are read only for directions set to Spring. Any other type throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private static BuiltInParameter[] GetMotionBoundaryRestraints(BoundaryConditionsType boundaryConditionsType)
		{			
			switch(boundaryConditionsType)
			{
					case BoundaryConditionsType.Point:
						return new[]
						       	{
									BuiltInParameter.BOUNDARY_RESTRAINT_X,
									BuiltInParameter.BOUNDARY_RESTRAINT_Y,
									BuiltInParameter.BOUNDARY_RESTRAINT_Z
						       	};
					
					case BoundaryConditionsType.Area:
						return new[]
						       	{
						       		BuiltInParameter.BOUNDARY_AREA_RESTRAINT_X,
						       		BuiltInParameter.BOUNDARY_AREA_RESTRAINT_Y,
									BuiltInParameter.BOUNDARY_AREA_RESTRAINT_Z
						       	};

				case BoundaryConditionsType.Line:
						return new[]
						       	{
									BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_X,
									BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Y,
									BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Z
						       	};

				default:
					throw new ArgumentOutOfRangeException("boundaryConditionsType");
			}
		}

		/// <summary>
		/// Point supports get three rotation parameters, Line gets only the X rotation parameter
		/// and Area gets null. Other types throw ArgumentOutOfRangeException.
		/// </summary>
		private static BuiltInParameter[] GetRotationBoundaryRestraints(BoundaryConditionsType boundaryConditionsType)
		{
			switch(boundaryConditionsType)
			{
					case BoundaryConditionsType.Point:
						return new[]
						       	{
									BuiltInParameter.BOUNDARY_RESTRAINT_ROT_X,
									BuiltInParameter.BOUNDARY_RESTRAINT_ROT_Y,
									BuiltInParameter.BOUNDARY_RESTRAINT_ROT_Z
						       	};
					
					case BoundaryConditionsType.Line:
						return new[]
						       	{
						       		BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_ROT_X
						       	};
					
					case BoundaryConditionsType.Area:
						return null;

				default:
					throw new ArgumentOutOfRangeException("boundaryConditionsType");
			}
		}

		/// <summary>
		/// Builds the translational stiffness vector. Any Invalid direction, or a Spring direction
		/// whose restraint value cannot be read, yields null. Rigid maps to Statics.MotionRigid,
		/// Free to Statics.Free, and Spring to the restraint value.
		/// </summary>
		private static Vector3? GetMotion(BoundaryConditions boundaryCondition, BoundaryConditionsType boundaryConditionsType)
		{
		    var boundaryDirections = new[]
		                                 {
		                                     boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_X, BoundaryDirection.Invalid),
		                                     boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_Y, BoundaryDirection.Invalid),
		                                     boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_Z, BoundaryDirection.Invalid)
		                                 };

			// The check runs before any restraint parameter is read, so an invalid direction on
			// any axis rejects the whole support.
			if(boundaryDirections.Contains(BoundaryDirection.Invalid))
			{	
				return null;
			}

			var boundaryParameters = GetMotionBoundaryRestraints(boundaryConditionsType);

			var ret = new Vector3();
			// Worked case: directions (Rigid, Free, Spring) with a Z restraint of 2000 give
			// (Statics.MotionRigid, Statics.Free, 2000).
			for(var i = 0; i < 3; ++i)
			{
				switch(boundaryDirections[i])
				{
					case BoundaryDirection.Rigid:
						ret[i] = Statics.MotionRigid;
						break;
					case BoundaryDirection.Free:
						ret[i] = Statics.Free;
						break;
					case BoundaryDirection.Spring:
						double? value = boundaryCondition.GetParameterDoubleValue(boundaryParameters[i]);
						if(!value.HasValue)						
							return null;

						ret[i] = value.Value;
						break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Mirrors GetMotion for rotations, using Statics.RotationRigid for rigid axes and the
		/// rotation restraint parameters for springs.
		/// </summary>
		private static Vector3? GetRotation(BoundaryConditions boundaryCondition, BoundaryConditionsType boundaryConditionsType)
		{
		    var boundaryDirections = new[]
		                                 {

		                                     boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_ROT_X, BoundaryDirection.Invalid),
		                                     boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_ROT_Y, BoundaryDirection.Invalid),
		                                     boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_ROT_Z, BoundaryDirection.Invalid)
		                                 };

			if(boundaryDirections.Contains(BoundaryDirection.Invalid))
			{
				return null;
			}

			var boundaryParameters = GetRotationBoundaryRestraints(boundaryConditionsType);
			var ret = new Vector3();
			for(var i = 0; i < 3; ++i)
			{
				switch(boundaryDirections[i])
				{
					case BoundaryDirection.Rigid:
						ret[i] = Statics.RotationRigid;
						break;
					case BoundaryDirection.Free:
						ret[i] = Statics.Free;
						break;
					case BoundaryDirection.Spring:
						double? value = boundaryCondition.GetParameterDoubleValue(boundaryParameters[i]);
						if(!value.HasValue)						
							return null;

                        // Spring rotation values are divided by Statics.Rad before export, whereas
                        // translational spring values are passed through unchanged.
                        ret[i] = value.Value / Statics.Rad;
						break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Combines GetMotion and GetRotation into a rigidity group with equal Neg and Pos
		/// stiffness on all six components. Each failure logs its own error, without the caller's
		/// report item, and returns null. Local axes are left unset for the caller to fill in.
		/// </summary>
		private Support_rigidity_data_typeGroup CreateStiffnesGroup(BoundaryConditions model, BoundaryConditionsType boundaryConditionsType)
		{
			// Motion is evaluated first; when it fails, rotation is never read, so at most one of
			// the two errors is logged per element.
			var motion = GetMotion(model, boundaryConditionsType);
			if(motion == null)
			{
				Report(LogEntry.Error(CreateShowElementAction(model), Properties.Resources.BoundaryMotionInvalid, new object[] { model.Id }));
				return null;
			}

			var rotation = GetRotation(model, boundaryConditionsType);
			if(rotation == null)
			{
				Report(LogEntry.Error(CreateShowElementAction(model), Properties.Resources.BoundaryRotationInvalid, new object[] { model.Id }));
				return null;
			}

			//Create Stiffness group			
			var ret = new Support_rigidity_data_typeGroup();

            ret.Set(ItemsChoiceType5.Stiffness_X, new Stiff_base_type { Neg = motion.Value.X, Pos = motion.Value.X });
			ret.Set(ItemsChoiceType5.Stiffness_Rot_X, new Stiff_base_type { Neg = rotation.Value.X, Pos = rotation.Value.X });

            ret.Set(ItemsChoiceType5.Stiffness_Y, new Stiff_base_type { Neg = motion.Value.Y, Pos = motion.Value.Y });
			ret.Set(ItemsChoiceType5.Stiffness_Rot_Y, new Stiff_base_type { Neg = rotation.Value.Y, Pos = rotation.Value.Y });

            ret.Set(ItemsChoiceType5.Stiffness_Z, new Stiff_base_type { Neg = motion.Value.Z, Pos = motion.Value.Z });
			ret.Set(ItemsChoiceType5.Stiffness_Rot_Z, new Stiff_base_type { Neg = rotation.Value.Z, Pos = rotation.Value.Z });
			
			return ret;
		}
		
		#endregion
	}
}
