/*
 * Describes a handler for one named kind of mapping item. For a given Eurocode type, it supplies
 * native items in groups, foreign items, and the pairs between them, all as view models, and it
 * saves an edited set of pairs.
 */
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Mapping.ViewModels;
using System.Collections.Generic;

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
