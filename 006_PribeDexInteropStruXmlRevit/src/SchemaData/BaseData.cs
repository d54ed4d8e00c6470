namespace PribeDex.Interop.StruXml.Revit.SchemaData
{
    /// <summary>
    /// Base data for holding important values such as GUID, Change.
    /// </summary>
    internal abstract class BaseData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseData"/> class.
        /// </summary>
        protected BaseData()
        {
        }
    }
}
