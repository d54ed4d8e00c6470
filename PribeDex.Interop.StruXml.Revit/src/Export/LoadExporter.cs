/*
 * Shared base for load exporters: it holds six string keys naming the force and moment components,
 * a counter that subclasses increment once per exported record, and a helper that calls
 * SetSubpartGuid on an identity for those keys.
 */
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export;

internal class LoadExporter : BaseExporter
{
    protected static readonly string forceXGuid = "ForceXGuid";
    protected static readonly string forceYGuid = "ForceYGuid";
    protected static readonly string forceZGuid = "ForceZGuid";
    protected static readonly string momentXGuid = "MomentXGuid";
    protected static readonly string momentYGuid = "MomentYGuid";
    protected static readonly string momentZGuid = "MomentZGuid";

    /// <summary>
    /// Starts at zero for each instance and is not reset anywhere in this class.
    /// </summary>
    protected int hashOrderId;

    protected LoadExporter(ViewModel settings) : base(settings)
    {}

    /// <summary>
    /// With no numberTo, this applies the six plain keys, or only the three force keys when
    /// forceOnly is set. With numberTo, it applies keys suffixed 0 to numberTo-1; for example,
    /// numberTo 2 gives ForceXGuid0, ForceXGuid1 and so on, and numberTo 0 applies none.
    /// </summary>
    protected void SetLoadComponentGuids(Identity identity, int? numberTo = null, bool forceOnly = false)
    {
        if (!numberTo.HasValue)
        {
            SetSubpartGuid(identity, forceXGuid);
            SetSubpartGuid(identity, forceYGuid);
            SetSubpartGuid(identity, forceZGuid);
            if (!forceOnly)
            {
                SetSubpartGuid(identity, momentXGuid);
                SetSubpartGuid(identity, momentYGuid);
                SetSubpartGuid(identity, momentZGuid);
            }
        }
        else
        {
            for (int i = 0; i < numberTo; i++)
            {
                SetSubpartGuid(identity, forceXGuid + i.ToString());
                SetSubpartGuid(identity, forceYGuid + i.ToString());
                SetSubpartGuid(identity, forceZGuid + i.ToString());

                if (!forceOnly)
                {
                    SetSubpartGuid(identity, momentXGuid + i.ToString());
                    SetSubpartGuid(identity, momentYGuid + i.ToString());
                    SetSubpartGuid(identity, momentZGuid + i.ToString());
                }
            }
        }
    }
}
