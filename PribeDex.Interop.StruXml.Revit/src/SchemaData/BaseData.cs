/*
 * Empty abstract base required by the type constraint of AnalyticalSchemas' GetEntity and
 * SetEntity.
 */
namespace PribeDex.Interop.StruXml.Revit.SchemaData
{
    internal abstract class BaseData
    {
        protected BaseData()
        {

        }
    }
}
