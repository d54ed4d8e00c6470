/*
 * Shared tolerances and constants for geometry, plus extension methods that compare doubles and
 * Point_type_3d values within a tolerance instead of exactly. Distances use DistanceAccuracy or
 * its feet equivalent, and angles use AngleAccuracy. The Gild methods snap a value that lies
 * within a tolerance of a whole number onto that number. Every field is a public static that can
 * be reassigned, so changing one changes every comparison in the process that reads it.
 */
using System;

namespace PribeDex.Interop.StruXml.Data.Geometry
{
    public static class Statics
    {
        public static double p64 = 1.0 / 64.0;

        //Feet
        public static double Feet = 0.3048;

        //Distance accuracy, 1e-5 meters
        public static double DistanceAccuracy = 1e-5;

        //Angular accuracy, 1e-7 rad
        public static double AngleAccuracy = 1e-7;

        //Accuracy for zero test
        public static double Acc14 = 1e-14;

        /// <summary>
        /// Computed once, at type initialization, from the two fields declared above it, so
        /// reassigning DistanceAccuracy later does not update this value. Static initializers run
        /// in text order, so moving this line above Feet or DistanceAccuracy would make it read
        /// them as zero. With the shown values, 1e-5 / 0.3048 is about 3.28e-5.
        /// </summary>
        public static double DistanceAccuracyFeet = DistanceAccuracy / Feet;
        public static double PIx2 = System.Math.PI * 2;
        /// <summary>
        /// Multiplying a radian value by this gives degrees; for example, PI/2 * Rad = 90.
        /// </summary>
        public static double Rad = 180 / System.Math.PI;

        public static int CircleDivisionLess = 16;

        public static int ArcResolution = 36;      //Arc resolution
        /// <summary>
        /// With 36 steps this is 2π/36, about 0.1745 rad, or 10 degrees per step.
        /// </summary>
        public static double ArcItemSizeByResolution = PIx2 / ArcResolution;

        public static readonly Point_type_3d DirectionX = new Point_type_3d(1, 0, 0);
        public static readonly Point_type_3d DirectionY = new Point_type_3d(0, 1, 0);
        public static readonly Point_type_3d DirectionZ = new Point_type_3d(0, 0, 1);
        public static readonly Point_type_3d NullVector = new Point_type_3d(0, 0, 0);

        //Distance equality functions
        public static bool EqualByDistance(this double a, double b)
        {
            return Math.Abs(a - b) <= DistanceAccuracy;
        }

        public static bool EqualByDistance(this Point_type_3d a, Point_type_3d b)
        {
            // Tests the Euclidean length of the difference, so the tolerance region is a sphere,
            // unlike EqualByAccuracy, which tests each component separately.
            return (a - b).Length() <= DistanceAccuracy;
        }

        public static bool EqualByDistanceXY(this Point_type_3d a, Point_type_3d b)
        {
            double xx = b.X - a.X;
            double yy = b.Y - a.Y;
            // Ignores Z, so two points stacked vertically compare as equal.
            return Math.Sqrt(xx * xx + yy * yy) <= DistanceAccuracy;
        }

        public static bool EqualByDistance_Feet(this double a, double b)
        {
            return Math.Abs(a - b) <= DistanceAccuracyFeet;
        }

        //Angular equality functions
        public static bool EqualByAngle(this double a, double b)
        {
            return Math.Abs(a - b) <= AngleAccuracy;
        }

        public static bool EqualByAngle(this Point_type_3d a, Point_type_3d b)
        {
            return EqualByAngle(a.X, b.X) && EqualByAngle(a.Y, b.Y) && EqualByAngle(a.Z, b.Z);
        }

        //Accuracy functions
        public static bool EqualByAccuracy(this double a, double b, double acc)
        {
            return Math.Abs(a - b) <= acc;
        }

        public static bool EqualByAccuracy(this Point_type_3d a, Point_type_3d b, double acc)
        {
            // Per-component box test: (0,0,0) and (acc,acc,acc) count as equal here, although
            // their distance is acc·√3.
            return EqualByAccuracy(a.X, b.X, acc) && EqualByAccuracy(a.Y, b.Y, acc) && EqualByAccuracy(a.Z, b.Z, acc);
        }

        //Accuracy comparison functions
        public static bool LessByDistance(this double a, double b)
        {
            // True only when a is below b by more than the tolerance, so values within
            // DistanceAccuracy of each other are not "less"; LessEqualByDistance accepts them.
            return a < b - DistanceAccuracy;
        }

        public static bool LessByAngle(double a, double b)
        {
            return a < b - AngleAccuracy;
        }

        public static bool LessEqualByDistance(this double a, double b)
        {
            return a < b + DistanceAccuracy;
        }
        public static bool LessEqualByAngle(double a, double b)
        {
            return a < b + AngleAccuracy;
        }

        //Null
        public static bool NullByDistance(this double a)
        {
            return Math.Abs(a) <= DistanceAccuracy;
        }

        public static bool AlmostZeroByDistance_Feet(this double a)
        {
            return Math.Abs(a) <= DistanceAccuracyFeet;
        }

        public static bool NullByAngle(this double a)
        {
            return Math.Abs(a) <= AngleAccuracy;
        }

        //Gild
        public static double GildByEpsilon(this double d)
        {
            double round = Math.Round(d, 0);
            // Snaps to the nearest whole number only when within AngleAccuracy: 2.00000005 becomes
            // 2, while 2.000001 stays unchanged.
            if (StruXml.Data.Geometry.Statics.EqualByAngle(d, round))
                return round;
            else
                return d;
        }

        public static double GildByAcc14(this double d)
        {
            double round = Math.Round(d, 0);
            if (StruXml.Data.Geometry.Statics.EqualByAccuracy(d, round, Acc14))
                return round;
            else
                return d;
        }
        public static void GildUnitVectorToGlobalAxises(this Point_type_3d u)
        {
            // Vectors that fail IsUnitVector are left as they are.
            if (!u.IsUnitVector())
                return;

            // Each component within 1e-14 of an integer is assigned back as that integer; for
            // example, 1e-15 becomes 0.
            u.X = u.X.GildByAcc14();
            u.Y = u.Y.GildByAcc14();
            u.Z = u.Z.GildByAcc14();
        }

        //Rigids
        public static double Free = 0;
        public static double MotionRigid = 1e15, RotationRigid = 1.745e13;
        public static double MinRigid = 1e10;

        public static double UnknownUnit = 0.30498268964739506;
    }
}
