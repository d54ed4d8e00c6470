/*
 * Abstract importer base for boundary conditions that adds nothing but a constructor forwarding
 * settings to BaseImporter.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal abstract class BoundaryConditionImporter<T> : BaseImporter<T> where T : Element
{
    public BoundaryConditionImporter(ViewModel settings) : base(settings)
    {
        document = settings.Document;
    }
}
