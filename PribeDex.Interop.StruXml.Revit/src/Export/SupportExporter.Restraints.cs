using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal abstract partial class SupportExporter
    {
        /// <summary>
        /// The spring stiffness parameters of the X, Y, Z translations, in the order GetMotion reads them.
        /// </summary>
        protected internal static BuiltInParameter[] GetMotionBoundaryRestraints(BoundaryConditionsType boundaryConditionsType) => boundaryConditionsType switch
        {
            BoundaryConditionsType.Point => new[] { BuiltInParameter.BOUNDARY_RESTRAINT_X, BuiltInParameter.BOUNDARY_RESTRAINT_Y, BuiltInParameter.BOUNDARY_RESTRAINT_Z },
            BoundaryConditionsType.Line => new[] { BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_X, BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Y, BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Z },
            BoundaryConditionsType.Area => new[] { BuiltInParameter.BOUNDARY_AREA_RESTRAINT_X, BuiltInParameter.BOUNDARY_AREA_RESTRAINT_Y, BuiltInParameter.BOUNDARY_AREA_RESTRAINT_Z },
            _ => throw new ArgumentOutOfRangeException(nameof(boundaryConditionsType))
        };

        /// <summary>
        /// The spring stiffness parameters of the rotations: three for a point, the one about the line
        /// for a line (Y and Z have no spring), none for an area.
        /// </summary>
        protected internal static BuiltInParameter[] GetRotationBoundaryRestraints(BoundaryConditionsType boundaryConditionsType) => boundaryConditionsType switch
        {
            BoundaryConditionsType.Point => new[] { BuiltInParameter.BOUNDARY_RESTRAINT_ROT_X, BuiltInParameter.BOUNDARY_RESTRAINT_ROT_Y, BuiltInParameter.BOUNDARY_RESTRAINT_ROT_Z },
            BoundaryConditionsType.Line => new[] { BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_ROT_X },
            BoundaryConditionsType.Area => null,
            _ => throw new ArgumentOutOfRangeException(nameof(boundaryConditionsType))
        };
    }
}
