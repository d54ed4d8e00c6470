/*
 * Turns a line-support rigidity value into a Revit release state and a spring modulus. The state
 * comes from SetMotionRigidityTypeLine or SetRotationRigidityTypeLine, and the modulus is the same
 * value rescaled.
 */
using Autodesk.Revit.DB.Structure;

namespace PribeDex.Interop.StruXml.Revit.Import.Interfaces;

public static class RigidityLineProviderExtensions
{
	public static void LineSupportMotionRigidity(this IRigidityLineService provider, double value, out TranslationRotationValue translation, out double translationSpringModulus)
	{
		provider.SetMotionRigidityTypeLine(value, out translation);
		// Unlike the rotation variant below, which uses MeterToFeet, this multiplies by
		// Statics.Feet; both then scale by 1000, and the modulus is computed whichever state was
		// chosen.
		translationSpringModulus = value * PribeDex.Interop.StruXml.Data.Geometry.Statics.Feet * 1000;
	}
	public static void LineSupportRotationRigidity(this IRigidityLineService provider, double value, out TranslationRotationValue translation, out double translationSpringModulus)
	{
		provider.SetRotationRigidityTypeLine(value, out translation);
		translationSpringModulus = value.MeterToFeet() * 1000;
	}
}
