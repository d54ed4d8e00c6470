/*
 * Exposes a string identifier and a last-change timestamp, both read-write.
 */
namespace PribeDex.Interop.StruXml.Data
{
    public interface ICommonProperties
    {
        string Guid { get; set; }
        System.DateTime Last_change { get; set; }
    }
}
