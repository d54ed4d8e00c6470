/*
 * Keeps a set of GUIDs already handed out and rewrites an identity's main GUID, or a named
 * additional GUID, whenever it is already in the set, so each value appears once until Reset
 * clears the set. Every value it hands out, kept or newly generated, goes into that one set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export;

internal class GuidDeduplicator
{
    private readonly HashSet<Guid> existingGuids = [];

    public void Reset()
    {
        existingGuids.Clear();
    }

    public void Deduplicate(Identity identity)
    {
        var newGuid = identity.Guid;
        while (existingGuids.Contains(newGuid))
            newGuid = Guid.NewGuid();
        identity.Guid = newGuid;
        existingGuids.Add(newGuid);
    }

    public void Deduplicate(Identity identity, string additionalGuidKey)
    {
        // A key whose stored value does not parse as a GUID is left unchanged and nothing is
        // recorded for it.
        if (!Guid.TryParse(identity.GetAdditionalGuid(additionalGuidKey), out var newGuid)) return;

        while (existingGuids.Contains(newGuid))
            newGuid = Guid.NewGuid();
        identity.SetAdditionalData(additionalGuidKey, newGuid.ToString());
        existingGuids.Add(newGuid);
    }

    public void Deduplicate(Identity identity, IEnumerable<string> additionalGuidKeys)
    {
        foreach (var additionalGuidKey in additionalGuidKeys)
            Deduplicate(identity, additionalGuidKey);
    }
}
