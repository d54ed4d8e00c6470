/*
 * Shared base for support exporters: reads a Revit boundary condition's direction parameters and
 * turns them into per-axis stiffness values. GetMotion and GetRotation map Rigid and Free to
 * constants from Statics and Spring to the matching spring parameter. They return null when a
 * required direction or spring value cannot be read. CreateStiffnesGroup combines both into a
 * rigidity group and throws a resource message on null. It writes each value to the negative and
 * positive side alike.
 */
using System;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.RevitVersion;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal abstract partial class SupportExporter : BaseExporter
    {
        /// <summary>
        /// Default support name, used as the Name of every surface support record.
        /// </summary>
        protected string fdName = "S";

        /// <summary>
        /// Direction parameters are read as this enum, and Invalid is the fallback passed to
        /// GetParameterValue for each axis.
        /// </summary>
        protected enum BoundaryDirection
        {
            Invalid = -1,
            Rigid = 0,
            Free = 1,
            Spring = 2
        }

        public SupportExporter(ViewModel settings) : base(settings) { }

        /// <summary>
        /// Example: X Rigid, Y Free and Z Spring with a spring value of 500 gives (MotionRigid,
        /// Free, 500). Spring values are used as read, with no unit conversion.
        /// </summary>
        protected static global::Autodesk.Revit.DB.XYZ GetMotion(BoundaryConditions boundaryCondition, BoundaryConditionsType boundaryConditionsType)
        {
            var boundaryDirections = new[]
            {
                boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_X, BoundaryDirection.Invalid),
                boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_Y, BoundaryDirection.Invalid),
                boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_Z, BoundaryDirection.Invalid)
            };

            // All three axes must be readable for every condition type, so one unreadable axis
            // discards the whole result.
            if (boundaryDirections.Contains(BoundaryDirection.Invalid))
            {
                return null;
            }

            // The restraint parameter is looked up by the same index i, so the array must list the
            // X, Y and Z restraints in that order.
            var boundaryRestraints = GetMotionBoundaryRestraints(boundaryConditionsType);
            var motions = new double[3];
            for (int i = 0; i < 3; i++)
            {
                switch (boundaryDirections[i])
                {
                    case BoundaryDirection.Rigid: motions[i] = Statics.MotionRigid; break;
                    case BoundaryDirection.Free: motions[i] = Statics.Free; break;
                    case BoundaryDirection.Spring:
                        // A Spring axis without a readable spring value makes the whole motion
                        // null rather than falling back to zero.
                        var val = boundaryCondition.GetParameterDoubleValue(boundaryRestraints[i]);
                        if (val is null)
                            return null;
                        else
                            motions[i] = val.Value;
                        break;
                }
            };

            return new XYZ(motions[0], motions[1], motions[2]);
        }

        /// <summary>
        /// Same rules as GetMotion for rotations, except that a line condition has only the X
        /// direction, with spring values converted from radians to degrees.
        /// </summary>
        private static XYZ GetRotation(BoundaryConditions boundaryCondition, BoundaryConditionsType boundaryConditionsType)
        {
            var boundaryDirections = new[]
            {
                boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_ROT_X, BoundaryDirection.Invalid),
                boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_ROT_Y, BoundaryDirection.Invalid),
                boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_ROT_Z, BoundaryDirection.Invalid)
            };

            // A point needs all three axes, a line only X, and other types such as Area skip this
            // check. For a line whose Y and Z are Invalid, those axes match no case below and stay
            // 0.
            if ((boundaryConditionsType == BoundaryConditionsType.Point && boundaryDirections.Contains(BoundaryDirection.Invalid)) || (boundaryConditionsType == BoundaryConditionsType.Line && boundaryDirections[0] == BoundaryDirection.Invalid))
            {
                return null;
            }

            // The restraint array is indexed only for Spring axes, so Invalid line axes never read
            // it.
            var boundaryRestraints = GetRotationBoundaryRestraints(boundaryConditionsType);
            var motions = new double[3];
            for (int i = 0; i < 3; i++)
            {
                switch (boundaryDirections[i])
                {
                    case BoundaryDirection.Rigid: motions[i] = Statics.RotationRigid; break;
                    case BoundaryDirection.Free: motions[i] = Statics.Free; break;
                    case BoundaryDirection.Spring:
                        var val = boundaryCondition.GetParameterDoubleValue(boundaryRestraints[i]);
                        if (val is null)
                            return null;
                        else
                            motions[i] = UnitConverter.RadianToDegree(val.Value);
                        break;
                }
            };

            return new XYZ(motions[0], motions[1], motions[2]);
        }

        /// <summary>
        /// Motion is checked before rotation, so when both are invalid the motion message is the
        /// one thrown. Callers must handle the exception, since nothing here returns null.
        /// </summary>
        protected Support_rigidity_data_typeGroup CreateStiffnesGroup(BoundaryConditions model, BoundaryConditionsType boundaryConditionsType)
        {
            var motion = GetMotion(model, boundaryConditionsType);
            if (motion is null)
            {
                throw new System.Exception(Resources.BoundaryMotionInvalid);
            }

            var rotation = GetRotation(model, boundaryConditionsType);
            if (rotation is null)
            {
                throw new System.Exception(Resources.BoundaryRotationInvalid);
            }

            return new Support_rigidity_data_typeGroup()
            {
                Mov_x = new Stiff_base_type() { Neg = motion.X, Pos = motion.X },
                Rot_x = new Stiff_base_type() { Neg = rotation.X, Pos = rotation.X },
                Mov_y = new Stiff_base_type() { Neg = motion.Y, Pos = motion.Y },
                Rot_y = new Stiff_base_type() { Neg = rotation.Y, Pos = rotation.Y },
                Mov_z = new Stiff_base_type() { Neg = motion.Z, Pos = motion.Z },
                Rot_z = new Stiff_base_type() { Neg = rotation.Z, Pos = rotation.Z },
            };
        }
    }
}
