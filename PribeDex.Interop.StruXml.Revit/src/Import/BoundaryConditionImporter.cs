/*
 * Base for boundary-condition importers, adding the shared rule that turns a StruXML rigidity
 * value into a Revit translation/rotation setting.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using ICommonProperties = PribeDex.Interop.StruXml.Data.ICommonProperties;
using Surface_support_type = PribeDex.Interop.StruXml.Data.Surface_support_type;
using Statics = PribeDex.Interop.StruXml.Data.Geometry.Statics;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal abstract class BoundaryConditionImporter : BaseImporter
{
    public BoundaryConditionImporter(ViewModel settings) : base(settings)
    {
        document = settings.Document;
    }

    /// <summary>
    /// Values are compared with EqualByDistance tolerance, testing rigid first: a match with
    /// Statics.MotionRigid gives Fixed, a match with Statics.Free gives Release, and every other
    /// value gives Spring.
    /// </summary>
    protected void SetRigidityType(double value, out TranslationRotationValue translation)
    {
        if (value.EqualByDistance(Statics.MotionRigid))
        {
            translation = TranslationRotationValue.Fixed;
        }
        else if (value.EqualByDistance(Statics.Free))
        {
            translation = TranslationRotationValue.Release;
        }
        else
        {
            translation = TranslationRotationValue.Spring;
        }
    }
}
