using System;
using Autodesk.Revit.DB;

namespace PribeDex.RevitVersion
{
    public static class UnitConverter
    {
        public static readonly double DegreeToRadianValue;

        public static readonly double FeetToMValue;

        public static readonly double FeetToMmValue;

        public static readonly double KNmPerDegree;

        public static readonly double RadianToDegreeValue;
        
        public static readonly double FeetToMPow2;
        
        public static readonly double FeetToMPow3;
        
        /// <summary>
        /// Order matters: FeetToMValue is derived from FeetToMmValue, and the squared and cubed
        /// factors from FeetToMValue. Assigning a derived field before its source would leave it at
        /// zero.
        /// </summary>
        static UnitConverter()
        {
            // Dividing by this constant turns an internal rotational-spring value into kN·m per
            // degree; multiplying does the reverse. The force and moment helpers below reuse it as
            // their base force factor, so changing it rescales every one of them.
            KNmPerDegree = 10763.9104167097;
            DegreeToRadianValue = 0.017453292519943295;
            FeetToMmValue = 304.8;
            // 304.8 / 1000 = 0.3048 m per foot. FeetToMPow2 is then about 0.0929 and FeetToMPow3
            // about 0.0283.
            FeetToMValue = FeetToMmValue / 1000;
            RadianToDegreeValue = 57.29577951308232;
            FeetToMPow2 = FeetToMValue * FeetToMValue;
            FeetToMPow3 = FeetToMPow2 * FeetToMValue;
        }

        /// <summary>
        /// The default range of 1 is absolute and does not scale with magnitude, so it is coarse
        /// for values in metres or radians. The check is inclusive: a difference of exactly range
        /// counts as equal. If either value is NaN the result is always false.
        /// </summary>
        public static bool AlmostEqual(this double left, double right, double range = 1)
        {
            return Math.Abs(left - right) <= range;
        }

        public static double ConvertSpringModulusRotation(double value)
        {
            return value / KNmPerDegree;
        }
        
        public static double ConvertSpringModulusRotation_b(double value)
        {
            return value * KNmPerDegree;
        }

        /// <summary>
        ///     Converts a value from degrees to radians
        /// </summary>
        /// <param name="value">
        ///     value in degrees       
        /// </param>
        /// <returns>
        ///     converted in radian rotation in radians value   
        /// </returns>
        public static double DegreeToRadian(this double value)
        {
            return value * DegreeToRadianValue;
        }

        /// <summary>
        ///     Converts a value from feet to meters
        /// </summary>
        /// <param name="value">
        ///     value in feet       
        /// </param>
        /// <returns>
        ///     converted value  
        /// </returns>
        public static double FeetToMeter(this double value)
        {
            return value * FeetToMValue;
        }

        /// <summary>
        ///     Converts a value from feet to millimeters
        /// </summary>
        /// <param name="value">
        ///     value in feet       
        /// </param>
        /// <returns>
        ///     converted value  
        /// </returns>
        public static double FeetToMillimeter(this double value)
        {
            return value * FeetToMmValue;
        }

        /// <summary>
        ///     Converts a value from meters to feet
        /// </summary>
        /// <param name="value">
        ///     value in meters       
        /// </param>
        /// <returns>
        ///     converted value  
        /// </returns>
        public static double MeterToFeet(this double value)
        {
            return value / FeetToMValue;
        }

        /// <summary>
        ///     Converts a value from millimeters to feet
        /// </summary>
        /// <param name="value">
        ///     value in millimeters       
        /// </param>
        /// <returns>
        ///     converted value  
        /// </returns>
        public static double MillimeterToFeet(this double value)
        {
            return value / FeetToMmValue;
        }

        /// <summary>
        ///     Converts a value from radians to degrees
        /// </summary>
        /// <param name="value">
        ///     value in radians       
        /// </param>
        /// <returns>
        ///     converted value  
        /// </returns>
        public static double RadianToDegree(this double value)
        {
            return value * RadianToDegreeValue;
        }

        /// <summary>
        ///     Converts a force from Revit state to SI unit state
        /// </summary>
        /// <param name="force">
        ///     value of force in Revit internal units      
        /// </param>
        /// <returns>
        ///     converted value of force expressed in kN in this by giving new XYZ
        /// </returns>
        public static XYZ RevitForceToSI1(this XYZ force)
        {
            // The suffix 1, 2 or 3 sets how many times the base force factor is divided by
            // feet-to-metres. Per-length quantities use one division, per-area two and per-volume
            // three; each SIToRevit counterpart multiplies by the same power.
            return new XYZ(
                ConvertSpringModulusRotation(force.X) / FeetToMValue,
                ConvertSpringModulusRotation(force.Y) / FeetToMValue,
                ConvertSpringModulusRotation(force.Z) / FeetToMValue);
        }

        
        /// <summary>
        /// Moment components only use the base factor, with no length term. This makes the result
        /// identical to the per-length force conversion in RevitForceToSI1 without its division.
        /// </summary>
        public static XYZ RevitMomentToSI1(this XYZ moment)
        {
            return new XYZ(
                ConvertSpringModulusRotation(moment.X),
                ConvertSpringModulusRotation(moment.Y),
                ConvertSpringModulusRotation(moment.Z));
        }

        public static XYZ RevitForceToSI2(this XYZ force)
        {
            return new XYZ(
                (ConvertSpringModulusRotation(force.X) / FeetToMPow2),
                (ConvertSpringModulusRotation(force.Y) / FeetToMPow2),
                (ConvertSpringModulusRotation(force.Z) / FeetToMPow2));
        }

        /// <summary>
        /// This divides once by FeetToMValue, the same scaling RevitForceToSI1 applies to forces.
        /// That fits a moment per unit length.
        /// </summary>
        public static XYZ RevitMomentToSI2(this XYZ moment)
        {
            return new XYZ(
                (ConvertSpringModulusRotation(moment.X) / FeetToMValue),
                (ConvertSpringModulusRotation(moment.Y) / FeetToMValue),
                (ConvertSpringModulusRotation(moment.Z) / FeetToMValue));
        }

        public static XYZ RevitForceToSI3(this XYZ force)
        {
            return new XYZ(
                (ConvertSpringModulusRotation(force.X) / FeetToMPow3),
                (ConvertSpringModulusRotation(force.Y) / FeetToMPow3),
                (ConvertSpringModulusRotation(force.Z) / FeetToMPow3));
        }

        /// <summary>
        ///     Converts a force from SI unit state to Revit state
        /// </summary>
        /// <param name="force">
        ///     value of force in SI units      
        /// </param>
        /// <returns>
        ///     converted value of force in Revit internal units by giving new XYZ
        /// </returns>
        public static XYZ SIToRevitForce1(this XYZ force)
        {
            // This is the exact inverse of RevitForceToSI1: it multiplies by the base factor and
            // then by FeetToMValue. A round trip returns the input apart from floating-point
            // rounding.
            return new XYZ(
                (ConvertSpringModulusRotation_b(force.X) * FeetToMValue),
                (ConvertSpringModulusRotation_b(force.Y) * FeetToMValue),
                (ConvertSpringModulusRotation_b(force.Z) * FeetToMValue));
        }
        
        public static XYZ SIToRevitMoment1(this XYZ moment)
        {
            return new XYZ(
                ConvertSpringModulusRotation_b(moment.X),
                ConvertSpringModulusRotation_b(moment.Y),
                ConvertSpringModulusRotation_b(moment.Z));
        }
        
        /// <summary>
        /// This reverses RevitForceToSI2. With FeetToMPow2 ≈ 0.0929, an SI component of 1 becomes
        /// about 10763.91 × 0.0929 ≈ 1000.
        /// </summary>
        public static XYZ SIToRevitForce2(this XYZ force)
        {
            return new XYZ(
                (ConvertSpringModulusRotation_b(force.X) * FeetToMPow2),
                (ConvertSpringModulusRotation_b(force.Y) * FeetToMPow2),
                (ConvertSpringModulusRotation_b(force.Z) * FeetToMPow2));
        }
        
        public static XYZ SIToRevitMoment2(this XYZ moment)
        {
            return new XYZ(
                (ConvertSpringModulusRotation_b(moment.X) * FeetToMValue),
                (ConvertSpringModulusRotation_b(moment.Y) * FeetToMValue),
                (ConvertSpringModulusRotation_b(moment.Z) * FeetToMValue));
        }

        /// <summary>
        /// This reverses RevitForceToSI3 using the cubed factor. An SI component of 1 becomes about
        /// 10763.91 × 0.0283 ≈ 304.8.
        /// </summary>
        public static XYZ SIToRevitForce3(this XYZ force)
        {
            return new XYZ(
                (ConvertSpringModulusRotation_b(force.X) * FeetToMPow3),
                (ConvertSpringModulusRotation_b(force.Y) * FeetToMPow3),
                (ConvertSpringModulusRotation_b(force.Z) * FeetToMPow3));
        }
    }
}
