using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Determines whether isolated footing can be exported as footing or support
    /// </summary>
    internal class IsolatedFootingSelector
    {
        /// <summary>
        /// After construction exactly one of these is true: support is cleared whenever foundation
        /// survives.
        /// </summary>
        private bool foundation;

        private bool support;

        /// <summary>
        ///     Check if the family is curved
        /// </summary>
        /// <param name="element"></param>
        public IsolatedFootingSelector(AnalyticalElement<FamilySymbol> element)
        {
            foundation = true;
            support = true;
            AnalyticalModel model = element.Model;
            Element host = element.Host;

            // A family whose name contains "Pile" is never a foundation. The match is
            // case-sensitive.
            if (element.Type.Family.Name.Contains("Pile"))
            {
                foundation = false;
            }

            //main filter
            var solid = host.GetSolid(false);

            // Without solid geometry, or with any arc edge on it, the host cannot be a foundation
            // and falls back to support.
            if (solid == null)
                foundation = false;

            if (solid != null && ContainsCurve(solid))
                foundation = false;

            if (foundation)
                support = false;
        }


        /// <summary>
        ///     Exportable as footing
        /// </summary>
        /// <returns>true if exportable as footing</returns>
        public bool ExportableAsFoundation()
        {
            return foundation;
        }

        /// <summary>
        ///     Exportable as support
        /// </summary>
        /// <returns>true if exportable as support</returns>
        public bool ExportableAsSupport()
        {
            return support;
        }

        /// <summary>
        /// Returns true on the first arc edge found in any edge loop of any face.
        /// </summary>
        private bool ContainsCurve(Solid solid)
        {
            foreach (Face face in solid.Faces) //iterate over faces
            {
                foreach (EdgeArray loop in face.EdgeLoops) //iterate over loops
                {
                    foreach (Edge edge in loop) //iterate over edges
                    {
                        if (edge.AsCurve() is Arc)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
