/*
 * Base for exporters of Revit boundary conditions that turns each condition's per-axis translation
 * and rotation settings into a six-component stiffness group. Each axis is read as Rigid, Free or
 * Spring. Rigid and Free map to fixed constants, while Spring reads its value from the restraint
 * parameter that SupportExporter gives for the boundary type. CreateStiffnesGroup throws when
 * either set cannot be built and writes the same value for the negative and positive sense.
 */
using System;
using System.Linq;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Revit.Export.Interfaces;
using DB = Autodesk.Revit.DB;
using static Autodesk.Revit.DB.Extensions;
using PribeDex.RevitVersion;
using PribeDex.Interop.StruXml.Revit.Properties;

namespace PribeDex.Interop.StruXml.Revit.Export;

internal abstract class SupportExporter<T>(ViewModel settings, ITransformationService transformationService) : BaseExporter<T>(settings)
    where T : ICommonProperties
{
	protected readonly ITransformationService transformationService = transformationService;

	protected string fdName = "S";

	/// <summary>
	/// Invalid is passed as the fallback when reading a direction parameter, so it marks a value
	/// that could not be read.
	/// </summary>
	protected enum BoundaryDirection
	{
		Invalid = -1,
		Rigid,
		Free,
		Spring
	}

	protected static DB.XYZ GetMotion(BoundaryConditions boundaryCondition, BoundaryConditionsType boundaryConditionsType)
	{
		BoundaryDirection[] boundaryDirections = new BoundaryDirection[3]
		{
			boundaryCondition.GetParameterValue(DB.BuiltInParameter.BOUNDARY_DIRECTION_X, BoundaryDirection.Invalid),
			boundaryCondition.GetParameterValue(DB.BuiltInParameter.BOUNDARY_DIRECTION_Y, BoundaryDirection.Invalid),
			boundaryCondition.GetParameterValue(DB.BuiltInParameter.BOUNDARY_DIRECTION_Z, BoundaryDirection.Invalid)
		};

		// Any unreadable translation direction makes the whole motion unusable, which is signalled
		// by null.
		if (boundaryDirections.Contains(BoundaryDirection.Invalid))
		{
			return null;
		}

		DB.BuiltInParameter[] restraints = SupportExporter.GetMotionBoundaryRestraints(boundaryConditionsType);
		double[] restraintValues = new double[3];
		// Rigid and Free go straight to the next axis; only Spring falls through to read its
		// stiffness parameter, and a missing value there aborts with null.
		for (int i = 0; i < 3; i++)
		{
			switch (boundaryDirections[i])
			{
				case BoundaryDirection.Rigid:
					restraintValues[i] = Statics.MotionRigid;
					continue;
				case BoundaryDirection.Free:
					restraintValues[i] = Statics.Free;
					continue;
				case BoundaryDirection.Spring:
					break;
				default:
					continue;
			}
			double? restraintValue = boundaryCondition.GetParameterDoubleValue(restraints[i]);
			if (restraintValue == null)
			{
				return null;
			}
			restraintValues[i] = restraintValue.Value;
		}
		return new DB.XYZ(restraintValues[0], restraintValues[1], restraintValues[2]);
	}

	private static DB.XYZ GetRotation(BoundaryConditions boundaryCondition, BoundaryConditionsType boundaryConditionsType)
	{
		BoundaryDirection[] boundaryDirections = new BoundaryDirection[3]
		{
			boundaryCondition.GetParameterValue(DB.BuiltInParameter.BOUNDARY_DIRECTION_ROT_X, BoundaryDirection.Invalid),
			boundaryCondition.GetParameterValue(DB.BuiltInParameter.BOUNDARY_DIRECTION_ROT_Y, BoundaryDirection.Invalid),
			boundaryCondition.GetParameterValue(DB.BuiltInParameter.BOUNDARY_DIRECTION_ROT_Z, BoundaryDirection.Invalid)
		};

		// Point conditions need all three rotation directions; line conditions need only the X
		// rotation, and an unreadable Y or Z becomes rigid below.
		if ((boundaryConditionsType == BoundaryConditionsType.Point && boundaryDirections.Contains(BoundaryDirection.Invalid)) || (boundaryConditionsType == BoundaryConditionsType.Line && boundaryDirections[0] == BoundaryDirection.Invalid))
		{
			return null;
		}

		DB.BuiltInParameter[] restraints = SupportExporter.GetRotationBoundaryRestraints(boundaryConditionsType);
		double[] restraintValues = new double[3];
		for (int i = 0; i < 3; i++)
		{
			switch (boundaryDirections[i])
			{
				case BoundaryDirection.Rigid:
					restraintValues[i] = Statics.RotationRigid;
					continue;
				case BoundaryDirection.Free:
					restraintValues[i] = Statics.Free;
					continue;
				case BoundaryDirection.Spring:
					double? restraintValue = boundaryCondition.GetParameterDoubleValue(restraints[i]);
					if (restraintValue == null)
					{
						return null;
					}
					// Reciprocals on both sides mean the degree-to-radian conversion is applied to
					// the flexibility, 1 divided by the value, rather than to the stiffness
					// itself.
					restraintValues[i] = 1.0 / UnitConverter.DegreeToRadian(1.0 / restraintValue.Value);
					continue;
				case BoundaryDirection.Invalid:
					break;
			}
			// This is reached only for Invalid, which passes the check above only on Y or Z of a
			// line condition; such axes are exported as rigid.
			restraintValues[i] = Statics.RotationRigid;
		}
		return new DB.XYZ(restraintValues[0], restraintValues[1], restraintValues[2]);
	}

	protected Support_rigidity_data_typeGroup CreateStiffnesGroup(BoundaryConditions model, BoundaryConditionsType boundaryConditionsType)
	{
		// Motion is checked before rotation, so a condition with both sets invalid reports the
		// motion error.
		DB.XYZ motion = GetMotion(model, boundaryConditionsType);
		if (motion == null)
		{
			throw new Exception(Resources.BoundaryMotionInvalid);
		}
		DB.XYZ rotation = GetRotation(model, boundaryConditionsType);
		if (rotation == null)
		{
			throw new Exception(Resources.BoundaryRotationInvalid);
		}
		// Each axis gets the same stiffness for its negative and positive sense.
		return new Support_rigidity_data_typeGroup
		{
			Mov_x = new Stiff_base_type
			{
				Neg = motion.X,
				Pos = motion.X
			},
			Rot_x = new Stiff_base_type
			{
				Neg = rotation.X,
				Pos = rotation.X
			},
			Mov_y = new Stiff_base_type
			{
				Neg = motion.Y,
				Pos = motion.Y
			},
			Rot_y = new Stiff_base_type
			{
				Neg = rotation.Y,
				Pos = rotation.Y
			},
			Mov_z = new Stiff_base_type
			{
				Neg = motion.Z,
				Pos = motion.Z
			},
			Rot_z = new Stiff_base_type
			{
				Neg = rotation.Z,
				Pos = rotation.Z
			}
		};
	}
}
