/*
 * Declares a service that takes element ids in SetupTransformAndModelBox and exposes a Transform
 * and a BoundingCuboid model box.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.Export.Interfaces
{
    interface ITransformationService
    {
        void SetupTransformAndModelBox(ICollection<ElementId> elementIds);
        Transform Transform { get; }
        BoundingCuboid ModelBox { get; }
    }
}
