/*
 * Maps a stiffness value from StruXML onto a Revit TranslationRotationValue for point, line and
 * area supports. Each method compares the value with tolerance through Statics.EqualByDistance: a
 * match with the rigid constant gives Fixed, a match with Statics.Free gives Release, and anything
 * else gives Spring. Motion methods test against Statics.MotionRigid and rotation methods against
 * Statics.RotationRigid. The point, line and area versions of each have identical logic.
 */
using Autodesk.Revit.DB.Structure;

namespace PribeDex.Interop.StruXml.Revit.Import.Interfaces;

public static class RigidityProviderExtensions
{
	public static void SetMotionRigidityTypePoint(this IRigidityService provider, double value, out TranslationRotationValue translation)
	{
		// The rigid test runs first, so if the rigid constant and Free were within tolerance of
		// each other, Fixed would win.
		if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.MotionRigid))
		{
			translation = TranslationRotationValue.Fixed;
		}
		else if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.Free))
		{
			translation = TranslationRotationValue.Release;
		}
		else
		{
			// Any value not near either constant, such as a finite stiffness, becomes a spring;
			// the stiffness itself is not returned here.
			translation = TranslationRotationValue.Spring;
		}
	}

	public static void SetRotationRigidityTypePoint(this IRigidityService provider, double value, out TranslationRotationValue translation)
	{
		// Rotation uses its own rigid constant, RotationRigid, but shares Free with the motion
		// checks.
		if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.RotationRigid))
		{
			translation = TranslationRotationValue.Fixed;
		}
		else if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.Free))
		{
			translation = TranslationRotationValue.Release;
		}
		else
		{
			translation = TranslationRotationValue.Spring;
		}
	}

	/// <summary>
	/// RigidityLineProviderExtensions calls this line variant before it computes the spring
	/// modulus.
	/// </summary>
	public static void SetMotionRigidityTypeLine(this IRigidityService provider, double value, out TranslationRotationValue translation)
	{
		if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.MotionRigid))
		{
			translation = TranslationRotationValue.Fixed;
		}
		else if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.Free))
		{
			translation = TranslationRotationValue.Release;
		}
		else
		{
			translation = TranslationRotationValue.Spring;
		}
	}

	public static void SetRotationRigidityTypeLine(this IRigidityService provider, double value, out TranslationRotationValue translation)
	{
		if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.RotationRigid))
		{
			translation = TranslationRotationValue.Fixed;
		}
		else if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.Free))
		{
			translation = TranslationRotationValue.Release;
		}
		else
		{
			translation = TranslationRotationValue.Spring;
		}
	}

	/// <summary>
	/// Area supports follow the same three-way split as point and line supports.
	/// </summary>
	public static void SetMotionRigidityTypeArea(this IRigidityService provider, double value, out TranslationRotationValue translation)
	{
		if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.MotionRigid))
		{
			translation = TranslationRotationValue.Fixed;
		}
		else if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.Free))
		{
			translation = TranslationRotationValue.Release;
		}
		else
		{
			translation = TranslationRotationValue.Spring;
		}
	}

	public static void SetRotationRigidityTypeArea(this IRigidityService provider, double value, out TranslationRotationValue translation)
	{
		if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.RotationRigid))
		{
			translation = TranslationRotationValue.Fixed;
		}
		else if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByDistance(value, PribeDex.Interop.StruXml.Data.Geometry.Statics.Free))
		{
			translation = TranslationRotationValue.Release;
		}
		else
		{
			translation = TranslationRotationValue.Spring;
		}
	}
}
