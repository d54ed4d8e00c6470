/*
 * Compares two databases of the same origin and reports bar parts and slab parts whose material
 * differs, and for bars also whose section differs. Each public method flattens every part of
 * every bar or slab in both databases into lists. It inner-joins those lists on part guid and
 * hands each matched pair to the matching CreateChangePart overload. That overload returns null
 * for unchanged pairs so they can be filtered out.
 */
using PribeDex.Interop.StruXml.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Comparison
{
    public static class ChangeExtension
    {
        public static List<BarPartChange> GetModifiedBars(this Database original, Database other)
        {
            var parts = new List<BarPartChange>();

            if (original == null) { throw new ArgumentNullException("original"); }
            if (other == null) { throw new ArgumentNullException("other"); }
            // Both databases must carry the same guid; otherwise an ArgumentException is thrown
            // before any parts are read.
            if (original.Guid != other.Guid) { throw new ArgumentException("The other database does not originate from the original database."); }

            // A missing entity list on either side yields an empty result rather than an error.
            if (original.Entities == null || original.Entities.Bar == null) { return parts; }
            if (other.Entities == null || other.Entities.Bar == null) { return parts; }

            List<Bar_part_type> originalParts = new List<Bar_part_type>();
            List<Bar_part_type> otherParts = new List<Bar_part_type>();

            foreach (Bar_type bar in original.Entities.Bar)
            {
                originalParts.AddRange(bar.Bar_part);
            }

            foreach (Bar_type bar in other.Entities.Bar)
            {
                otherParts.AddRange(bar.Bar_part);
            }

            Func<Bar_part_type, string> keySelector = type => type.Guid;

            // Because this is an inner join, parts present in only one database are not reported.
            // A guid repeated in either list gives one comparison per matching pair, and results
            // keep the order of the original parts.
            parts.AddRange(originalParts.Join(otherParts, keySelector, keySelector, CreateChangePart).Where(change => change != null));

            return parts;
        }

        public static List<SlabPartChange> GetModifiedSlabs(this Database original, Database other)
        {
            var parts = new List<SlabPartChange>();

            if (original == null) { throw new ArgumentNullException("original"); }
            if (other == null) { throw new ArgumentNullException("other"); }
            if (original.Guid != other.Guid) { throw new ArgumentException("The other database does not originate from the original database."); }

            if (original.Entities == null || original.Entities.Slab == null) { return parts; }
            if (other.Entities == null || other.Entities.Slab == null) { return parts; }

            List<Slab_type> originalSlabs = original.Entities.Slab;
            List<Slab_type> otherSlabs = other.Entities.Slab;

            List<Slab_part_type> originalParts = new List<Slab_part_type>();
            List<Slab_part_type> otherParts = new List<Slab_part_type>();

            foreach (Slab_type bar in originalSlabs)
            {
                originalParts.AddRange(bar.Slab_part);
            }

            foreach (Slab_type bar in otherSlabs)
            {
                otherParts.AddRange(bar.Slab_part);
            }

            Func<Slab_part_type, string> keySelector = type => type.Guid;

            // The method group resolves to the slab overload of CreateChangePart from the element
            // types.
            parts.AddRange(originalParts.Join(otherParts, keySelector, keySelector, CreateChangePart).Where(change => change != null));

            return parts;
        }

        /// <summary>
        /// The result carries the other database's value only for properties that differ. For
        /// example, material m1 changing to m2 with section s1 unchanged gives ComplexMaterial m2
        /// and ComplexSection null.
        /// </summary>
        private static BarPartChange CreateChangePart(Bar_part_type original, Bar_part_type other)
        {
            bool changed = false;

            var part = new BarPartChange(original.Guid);

            if (original.Complex_material != other.Complex_material)
            {
                part.ComplexMaterial = other.Complex_material;
                changed = true;
            }

            if (original.Complex_section != other.Complex_section)
            {
                part.ComplexSection = other.Complex_section;
                changed = true;
            }

            // Null marks an unchanged pair and is dropped by the caller's Where filter.
            return changed ? part : null;
        }

        private static SlabPartChange CreateChangePart(Slab_part_type original, Slab_part_type other)
        {
            bool changed = false;

            var part = new SlabPartChange(original.Guid);

            if (original.Complex_material != other.Complex_material)
            {
                part.ComplexMaterial = other.Complex_material;
                changed = true;
            }

            return changed ? part : null;
        }
    }
}
