/*
 * Contract for mapping one kind of item for a given Eurocode. It lists grouped native items,
 * foreign items and existing pairs, optionally only those in use, and saves edited pairs.
 */
using System.Collections.Generic;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Mapping.ViewModels;

namespace PribeDex.Interop.StruXml.Revit
{
    public interface IMappingHandler
    {
        string MappingItemName { get; }

        List<MappingGroupViewModel> GetNativeGroupedItems(Eurocodetype eurocode);

        List<MappingItemViewModel> GetForeignItems(Eurocodetype eurocode, bool getOnlyInUse);

        List<MappingPairViewModel> GetItemPairs(Eurocodetype eurocode, bool getOnlyInUse);

        bool Save(Eurocodetype eurocode, IEnumerable<MappingPairViewModel> pairs);
    }
}
