using System;

namespace PribeDex.Interop.StruXml.Data.Geometry
{
    /// <summary>
    /// Thrown when an operation does not support the edge type it got.
    /// </summary>
    public class GeometricTypeMismatchException : Exception
    {
    }
}
