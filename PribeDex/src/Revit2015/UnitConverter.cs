/*
 * Converts feet-based lengths, radians, and force and moment vectors to and from metres,
 * millimetres, degrees and their SI counterparts, through extension methods on double and XYZ. A
 * static constructor sets every conversion factor once, deriving the metre, squared and cubed
 * factors from the millimetre one. Revit-to-SI vector conversions divide each component by
 * KNmPerDegree and then by a power of the foot-to-metre factor. Each matching SIToRevit method
 * multiplies by the same factors, so the two undo each other.
 */
using System;
using Autodesk.Revit.DB;

namespace PribeDex.Revit2015 {
    public static class UnitConverter {
        public static readonly double DegreeToRadianValue;
        public static readonly double FeetToMValue;
        public static readonly double FeetToMmValue;
        public static readonly double KNmPerDegree;
        public static readonly double RadianToDegreeValue;
        public static readonly double FeetToMPow2;
        public static readonly double FeetToMPow3;

        /// <summary>
        /// The assignment order matters: FeetToMValue reads FeetToMmValue, and the squared and
        /// cubed factors read FeetToMValue, so reordering would compute them from an unset zero.
        /// </summary>
        static UnitConverter() {
            KNmPerDegree = 10763.9104167097;
            DegreeToRadianValue = 0.017453292519943295;
            FeetToMmValue = 304.8;
            // 304.8 / 1000 gives 0.3048 metres per foot.
            FeetToMValue = FeetToMmValue/1000;
            RadianToDegreeValue = 57.29577951308232;
            // 0.3048 squared is about 0.0929, and cubed is about 0.02832.
            FeetToMPow2 = FeetToMValue*FeetToMValue;
            FeetToMPow3 = FeetToMPow2*FeetToMValue;
        }

        /// <summary>
        /// The tolerance is absolute and inclusive, in whatever unit the caller passes; with the
        /// default 1.0, 3.0 against 3.9 is true and 3.0 against 4.1 is false, and a NaN operand
        /// gives false.
        /// </summary>
        public static bool AlmostEqual(this double left, double right, double range = 1.0) {
            return Math.Abs(left - right) <= range;
        }

        //поворот
        public static double ConvertSpringModulusRotation(double value) {
            // This is the inverse of ConvertSpringModulusRotation_b, so an input equal to
            // KNmPerDegree returns 1.
            return value/KNmPerDegree;
        }

        //поворот
        public static double ConvertSpringModulusRotation_b(double value) {
            return value*KNmPerDegree;
        }

        public static double DegreeToRadian(this double value) {
            return value*DegreeToRadianValue;
        }

        public static double FeetToMeter(this double value) {
            return value*FeetToMValue;
        }

        public static double FeetToMillimeter(this double value) {
            return value*FeetToMmValue;
        }

        public static double MeterToFeet(this double value) {
            // Divides by 0.3048, so 1 metre becomes about 3.2808 feet.
            return value/FeetToMValue;
        }

        public static double MillimeterToFeet(this double value) {
            return value/FeetToMmValue;
        }

        public static double RadianToDegree(this double value) {
            return value*RadianToDegreeValue;
        }


        //сила
        public static XYZ RevitForceToSI1(this XYZ force) {
            // Each component is divided by KNmPerDegree and then by 0.3048; SIToRevitForce1
            // reverses this.
            var ret = new XYZ(ConvertSpringModulusRotation(force.X)/FeetToMValue,
                              ConvertSpringModulusRotation(force.Y)/FeetToMValue,
                              ConvertSpringModulusRotation(force.Z)/FeetToMValue);
            return ret;
        }

        //момент
        public static XYZ RevitMomentToSI1(this XYZ moment) {
            // Applies only the KNmPerDegree factor, with no length scaling.
            var ret = new XYZ(ConvertSpringModulusRotation(moment.X),
                              ConvertSpringModulusRotation(moment.Y),
                              ConvertSpringModulusRotation(moment.Z));
            return ret;
        }


        //сила
        public static XYZ RevitForceToSI2(this XYZ force) {
            // Same as RevitForceToSI1, but divides by the squared foot factor, about 0.0929.
            var ret = new XYZ(ConvertSpringModulusRotation(force.X)/(FeetToMPow2),
                              ConvertSpringModulusRotation(force.Y)/(FeetToMPow2),
                              ConvertSpringModulusRotation(force.Z)/(FeetToMPow2));
            return ret;
        }

        //момент
        public static XYZ RevitMomentToSI2(this XYZ moment) {
            // Uses the same scaling as RevitForceToSI1: the KNmPerDegree factor and one power of
            // 0.3048.
            var ret = new XYZ(ConvertSpringModulusRotation(moment.X)/FeetToMValue,
                              ConvertSpringModulusRotation(moment.Y)/FeetToMValue,
                              ConvertSpringModulusRotation(moment.Z)/FeetToMValue);
            return ret;
        }

        //сила 
        public static XYZ RevitForceToSI3(this XYZ force) {
            // Divides by the cubed foot factor, about 0.02832, after the KNmPerDegree step.
            var ret = new XYZ(ConvertSpringModulusRotation(force.X)/(FeetToMPow3),
                              ConvertSpringModulusRotation(force.Y)/(FeetToMPow3),
                              ConvertSpringModulusRotation(force.Z)/(FeetToMPow3));
            return ret;
        }

        //сила
        public static XYZ SIToRevitForce1(this XYZ force) {
            // Multiplies by KNmPerDegree and then by 0.3048, so a round trip through
            // RevitForceToSI1 returns the input up to floating-point rounding.
            var ret = new XYZ(ConvertSpringModulusRotation_b(force.X)*FeetToMValue,
                              ConvertSpringModulusRotation_b(force.Y)*FeetToMValue,
                              ConvertSpringModulusRotation_b(force.Z)*FeetToMValue);
            return ret;
        }

        //момент
        public static XYZ SIToRevitMoment1(this XYZ moment) {
            var ret = new XYZ(ConvertSpringModulusRotation_b(moment.X),
                              ConvertSpringModulusRotation_b(moment.Y),
                              ConvertSpringModulusRotation_b(moment.Z));
            return ret;
        }

        //сила
        public static XYZ SIToRevitForce2(this XYZ force) {
            // Inverse of RevitForceToSI2, multiplying by the squared foot factor.
            var ret = new XYZ(ConvertSpringModulusRotation_b(force.X)*(FeetToMPow2),
                              ConvertSpringModulusRotation_b(force.Y)*(FeetToMPow2),
                              ConvertSpringModulusRotation_b(force.Z)*(FeetToMPow2));
            return ret;
        }

        //момент
        public static XYZ SIToRevitMoment2(this XYZ moment) {
            var ret = new XYZ(ConvertSpringModulusRotation_b(moment.X)*FeetToMValue,
                              ConvertSpringModulusRotation_b(moment.Y)*FeetToMValue,
                              ConvertSpringModulusRotation_b(moment.Z)*FeetToMValue);
            return ret;
        }

        //сила
        public static XYZ SIToRevitForce3(this XYZ force) {
            // Inverse of RevitForceToSI3, multiplying by the cubed foot factor.
            var ret = new XYZ(ConvertSpringModulusRotation_b(force.X)*(FeetToMPow3),
                              ConvertSpringModulusRotation_b(force.Y)*(FeetToMPow3),
                              ConvertSpringModulusRotation_b(force.Z)*(FeetToMPow3));
            return ret;
        }
    }
}
