/*
 * Represents a grid axis label as an optional prefix plus a name, and parses free-form text into
 * that form. Generate trims the text and finds its last letter or digit. It then picks a free
 * number, splits a trailing run of up to four digits from a prefix, or throws;
 * FindFirstAvailableNumber supplies the free number. Equality, hashing and ToString all work on
 * the prefix and name pair.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class GridName
    {
        #region Public Constructors

        public GridName(int name)
        {
            prefix = null;
            this.name = name.ToString(CultureInfo.InvariantCulture);
        }

        private GridName(string prefix, string name)
        {
            this.prefix = prefix;
            this.name = name;
        }

        private GridName(string prefix, int name)
        {
            this.prefix = prefix;
            this.name = name.ToString(CultureInfo.InvariantCulture);
        }

        public GridName(string name)
        {
            prefix = null;
            this.name = name;
        }

        #endregion Public Constructors

        #region Properties

        public bool HasPrefix => !string.IsNullOrWhiteSpace(prefix);

        /// <summary>
        /// An empty name makes name[0] throw IndexOutOfRangeException.
        /// </summary>
        public bool IsLetterName => char.IsLetter(name[0]);

        public string Name => name;

        public string Prefix => prefix;

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Enumerable.Range takes a count as its second argument, so min 1 and max 1024 cover 1 to
        /// 1024; First throws InvalidOperationException when every number in that range is taken.
        /// </summary>
        public static int FindFirstAvailableNumber(IEnumerable<int> values, int min, int max)
        {
            var numbers = new HashSet<int>(Enumerable.Range(min, max));

            numbers.ExceptWith(values);

            return numbers.First();
        }

        public static GridName Generate(string value, IEnumerable<GridName> takenValues = null)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentNullException(nameof(value));
            }

            value = value.Trim();

            var prefixEnd = -1;
            var nameStart = -1;

            var valueType = 0; // 0 = no letter or digit, 1 = ends with number, -1 = ends with a letter
            // Scans from the end for the last letter or digit, skipping trailing punctuation or
            // spaces.
            for (var i = value.Length - 1; i >= 0; i--)
            {
                if (char.IsDigit(value[i]))
                {
                    nameStart = i;
                    valueType = 1;
                    break;
                }

                if (char.IsLetter(value[i]))
                {
                    nameStart = i;
                    valueType = -1;
                    break;
                }
            }

            var usedGridNames = takenValues?.ToList();

            // Text with no letter or digit becomes a plain number: 1 when nothing is taken,
            // otherwise a free number among the taken names that are numeric and unprefixed.
            if (valueType == 0)
            {
                if (null == usedGridNames || 0 == usedGridNames.Count)
                {
                    return new GridName(1);
                }

                var usedGridIndexes = usedGridNames
                    .Where(gridName => !gridName.IsLetterName && !gridName.HasPrefix)
                    .Select(gridName => int.Parse(gridName.Name));

                return new GridName(FindFirstAvailableNumber(usedGridIndexes, 1, 1024));
            }

            if (1 == valueType)
            {
                // A digit at index 0 is the whole name, e.g. "5." gives name "5" with no prefix;
                // otherwise the characters after the last digit are dropped.
                if (nameStart != 0)
                {
                    value = value.Substring(0, nameStart + 1);
                }
                else
                {
                    return new GridName(value[nameStart].ToString(CultureInfo.InvariantCulture));
                }

                prefixEnd = nameStart;
                // Walks back over at most three more digits, so the numeric part is one to four
                // digits long and everything before it becomes the prefix.
                for (var i = value.Length - 2; i >= Math.Max(0, value.Length - 4); i--)
                {
                    if (!char.IsDigit(value[i]))
                    {
                        break;
                    }
                    prefixEnd = i;
                }

                if (prefixEnd == nameStart)
                {
                    // A lone trailing digit stays a string name, e.g. "C-3" gives prefix "C-" and
                    // name "3".
                    return new GridName(value.Substring(0, prefixEnd),
                        value[nameStart].ToString(CultureInfo.InvariantCulture));
                }
                var name = int.Parse(value.Substring(prefixEnd, nameStart - prefixEnd + 1));
                // Numbers above 1024 give up their first digit to the prefix: "B2048" first reads
                // 2048, then becomes prefix "B2" and name 48.
                if (1024 < name)
                {
                    ++prefixEnd;
                    name = int.Parse(value.Substring(prefixEnd, nameStart - prefixEnd + 1));
                }
                return new GridName(value.Substring(0, prefixEnd), name);
            }

            // Text whose last letter or digit is a letter, such as "A" or "12B", reaches this
            // point and is rejected.
            throw new ArgumentException("Could not genereate name.");
        }

        #endregion Public Methods

        #region Operators

        public static bool operator ==(GridName left, GridName right)
        {
            // Static Equals handles null on either side before calling the override, so comparing
            // with null does not throw.
            return Equals(left, right);
        }

        public static bool operator !=(GridName left, GridName right)
        {
            return !Equals(left, right);
        }

        #endregion Operators

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Instances of a different runtime type never compare equal, even when prefix and name
            // match.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((GridName)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same two fields that Equals compares, so equal names hash alike.
                return ((prefix != null ? prefix.GetHashCode() : 0) * 397) ^ (name != null ? name.GetHashCode() : 0);
            }
        }

        public override string ToString()
        {
            // Prefixed names print as prefix, dot, name, e.g. "A.12".
            return HasPrefix ? $"{Prefix}.{Name}" : Name;
        }

        #endregion Public Methods

        #region Private Fields

        private readonly string name;
        private readonly string prefix;

        #endregion Private Fields

        #region Protected Methods

        protected bool Equals(GridName other)
        {
            return string.Equals(prefix, other.prefix) && string.Equals(name, other.name);
        }

        #endregion Protected Methods
    }
}
