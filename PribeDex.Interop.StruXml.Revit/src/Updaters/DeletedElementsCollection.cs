/*
 * Keeps one shared set of deleted element ids per project, keyed by the document's
 * ProjectInformation.UniqueId. Add creates a project's set on first use and skips duplicate ids.
 * GetDeletedIds returns a copy or an empty list. Remove drops ids and ignores projects it has
 * never seen.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.Revit.DB;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Updaters
{
    /// <summary>
    /// Stores ids of deleted elements per document
    /// </summary>
    class DeletedElementsCollection
    {
        public static readonly DeletedElementsCollection Instance = new DeletedElementsCollection();

        readonly Dictionary<string, ObservableCollection<ElementId>> deletedElements;

        /// <summary>
        /// Private, so Instance is the only store.
        /// </summary>
        DeletedElementsCollection()
        {
            deletedElements = new Dictionary<string, ObservableCollection<ElementId>>();
        }

        public void Add(Document document, IEnumerable<ElementId> added)
        {
            // Documents of the same project share one set because they share this key.
            string uid = document.ProjectInformation.UniqueId;
            ObservableCollection<ElementId> ids;
            if (!deletedElements.TryGetValue(uid, out ids))
            {
                ids = new ObservableCollection<ElementId>();
                deletedElements[uid] = ids;
            }
            foreach (ElementId id in added)
            {
                // Contains is a linear scan, which keeps the set duplicate-free: adding 5, 5, 7 to
                // an empty set stores 5 and 7.
                if (!ids.Contains(id))
                {
                    ids.Add(id);
                }
            }
        }

        public List<ElementId> GetDeletedIds(Document document)
        {
            ObservableCollection<ElementId> ids;
            if (deletedElements.TryGetValue(document.ProjectInformation.UniqueId, out ids))
            {
                // A copy is returned, so callers cannot change the stored set through it.
                return ids.ToList();
            }
            return new List<ElementId>(0);
        }

        public void Remove(Document document, IEnumerable<ElementId> removed)
        {
            ObservableCollection<ElementId> ids;
            if (!deletedElements.TryGetValue(document.ProjectInformation.UniqueId, out ids))
            {
                return;
            }
            foreach (ElementId id in removed)
            {
                // Ids that are not in the set are ignored.
                ids.Remove(id);
            }
        }
    }
}
