/*
 * Holds a grid name as an optional prefix plus a name part and derives a new name from an existing
 * label. Generate finds the last letter or digit in the trimmed text. A digit there yields the
 * prefix before the final run of up to four digits plus that number. Text with no letter or digit
 * yields the first number from 1 not taken by an unprefixed numeric name, and a letter there
 * throws. Equality and hashing compare prefix and name as strings, and ToString joins them with a
 * dot.
 */
namespace PribeDex.Interop.StruXml.Revit.Export
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	internal class GridName
	{
		private readonly string name;

		private readonly string prefix;

		public GridName(int name)
		{
			this.prefix = null;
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
			this.prefix = null;
			this.name = name;
		}

		public bool HasPrefix
		{
			get
			{
				return (false == string.IsNullOrWhiteSpace(this.prefix));
			}
		}

		public bool IsLetterName
		{
			get
			{
				return (Char.IsLetter(this.name[0]));
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public string Prefix
		{
			get
			{
				return this.prefix;
			}
		}

		/// <summary>
		/// Enumerable.Range takes a start and a count, so (1, 1024) covers 1 through 1024; First
		/// throws when every value is taken.
		/// </summary>
		public static int FindFirstAvailableNumber(IEnumerable<int> values, int min, int max)
		{
			HashSet<int> collection = new HashSet<int>(Enumerable.Range(min, max));
			collection.ExceptWith(values);
			return collection.First();
		}

		public static GridName Generate(string value, IEnumerable<GridName> takenValues = null)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				throw new ArgumentNullException("value");
			}

			value = value.Trim();

			int separator1 = -1;
			int separator2 = -1;
			int separator3 = 0;
			int index;

			// Scans from the end for the last letter or digit; separator3 becomes 1 for a digit
			// and -1 for a letter, and stays 0 when there is neither.
			for (index = value.Length - 1; index >= 0; index--)
			{
				if (Char.IsDigit(value[index]))
				{
					separator2 = index;
					separator3 = 1;
					break;
				}

				if (Char.IsLetter(value[index]))
				{
					separator2 = index;
					separator3 = -1;
					break;
				}
			}

			List<GridName> list = (takenValues != null ? takenValues.ToList() : null);

			if (separator3 == 0)
			{
				if (list == null || list.Count == 0)
				{
					return new GridName(1);
				}
				// Only names without a prefix whose first character is not a letter count as
				// taken, and each is parsed as an integer.
				IEnumerable<int> values = from gridName in list where (false == gridName.IsLetterName) && (false == gridName.HasPrefix) select int.Parse(gridName.Name);
				int num5 = GridName.FindFirstAvailableNumber(values, 1, 1024);
				return new GridName(num5);
			}

			if (1 == separator3)
			{
                if (separator2 != 0)
                {
                    // Drops anything after the last digit, so "A12-" becomes "A12".
                    value = value.Substring(0, separator2 + 1);
                }
                else
                {
                    // A lone digit at the start becomes the whole name with no prefix, so "5"
                    // gives name "5".
                    char ch = value[separator2];
                    return new GridName(ch.ToString(CultureInfo.InvariantCulture));
                }

                separator1 = separator2;

                // Walks back over at most three more digits, so the number part has at most four
                // digits. Example: "A12" ends with separator1 = 1, giving prefix "A" and number
                // 12.
                for (int number = value.Length - 2; number >= 0 && number >= value.Length - 4; number--)
                {
                    if (!Char.IsDigit(value[number]))
                    {
                        break;
                    }
                    separator1 = number;
                }

                // A single trailing digit after a non-digit is kept as text, so "B3" gives prefix
                // "B" and name "3".
                if (separator1 == separator2)
                {
                    string str2 = value[separator2].ToString(CultureInfo.InvariantCulture);
                    string str3 = value.Substring(0, separator1);
                    return new GridName(str3, str2);
                }

                string s = value.Substring(separator1, separator2 - separator1 + 1);
                int startValue = int.Parse(s);

                // A number above 1024 loses its leading digit to the prefix. For "X2048" the first
                // read gives 2048, and the second gives "048" = 48 with prefix "X2".
                if (1024 < startValue)
                {
                    separator1++;
                    s = value.Substring(separator1, (separator2 - separator1) + 1);
                    startValue = int.Parse(s);
                }

                string str5 = value.Substring(0, separator1);
                return new GridName(str5, startValue);
			}

			// Reached when the last letter or digit is a letter.
			throw new ArgumentException("Could not genereate name.");
		}

		public static bool operator ==(GridName left, GridName right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(GridName left, GridName right)
		{
			return !Equals(left, right);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != this.GetType())
			{
				return false;
			}
			return this.Equals((GridName)obj);
		}

		public override int GetHashCode()
		{
			return (((this.prefix != null ? this.prefix.GetHashCode() : 0) * 397) ^ (this.name != null ? this.name.GetHashCode() : 0));
		}

		public override string ToString()
		{
			if (this.HasPrefix)
			{
				return string.Format("{0}.{1}", this.Prefix, this.Name);
			}

			return this.Name;
		}

		protected bool Equals(GridName other)
		{
			return string.Equals(this.prefix, other.prefix) && string.Equals(this.name, other.name);
		}
	}
}
