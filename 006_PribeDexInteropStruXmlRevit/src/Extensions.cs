/*
 * Stateless extension helpers: turning member end releases into connectivity records, converting
 * between metres and feet, searching and filtering sequences, small list and dictionary helpers,
 * and flattening an exception chain into text. Only CreateConnectivityList depends on another
 * helper here, calling ToConnectivityType once for each end.
 */
namespace PribeDex.Interop.StruXml.Revit
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Autodesk.Revit.DB;
	using PribeDex.Interop.StruXml.Data;
	using PribeDex.Interop.StruXml.Data.Geometry;
	using PribeDex.Interop.StruXml.Revit.ViewModels.Import;

	/// <summary>
	/// Extension methods for the internal types of StruXml.Revit.
	/// </summary>
	internal static class Extensions
	{
		/// <summary>
		/// Creates a list connectivities from a StruXml.Revit.Data.Releases instance.
		/// </summary>
		/// <param name="releases">The specified releases.</param>
		/// <returns>A list of connectivities.</returns>
		public static List<Connectivity_type> CreateConnectivityList(this Data.Releases releases)
		{
			// The list always has two entries, the start end first and the far end second.
			return new List<Connectivity_type>
			{
				ToConnectivityType(releases.StartRelease),
				ToConnectivityType(releases.EndRelease)
			};
		}

		/// <summary>
		/// Converts a release value to a connectivity instance.
		/// </summary>
		/// <param name="releaseValue">The specified release value.</param>
		/// <returns>A connectivity instance from the specified release value.</returns>
		public static Connectivity_type ToConnectivityType(this Data.ReleaseValue releaseValue)
		{
			// Each flag is inverted, so a released component (true) becomes a connectivity flag of
			// false: Fx = true and Mz = false give M_x = false and R_z = true.
			return new Connectivity_type
			{
				M_x = !releaseValue.Fx,
				M_y = !releaseValue.Fy,
				M_z = !releaseValue.Fz,
				R_x = !releaseValue.Mx,
				R_y = !releaseValue.My,
				R_z = !releaseValue.Mz
			};
		}

		/// <summary>
		/// Returns the specified sequence without null values.
		/// </summary>
		/// <typeparam name="TSource">The element type.</typeparam>
		/// <param name="source">The specified sequence.</param>
		/// <returns>The specified sequence without null values.</returns>
		public static IEnumerable<TSource> TrimNull<TSource>(this IEnumerable<TSource> source)
			where TSource : class
		{
			// ReferenceEquals ignores any overloaded == on TSource, and the filter runs only when
			// the result is enumerated.
			return source.Where(sourceItem => !ReferenceEquals(sourceItem, null));
		}

		public static int ToInt(this bool b)
		{
			return b ? 1 : 0;
		}

		public static double MeterToFeet(this double d)
		{
			// Both conversions use the same Statics.Feet, so each one undoes the other up to
			// floating-point rounding.
			return d / Statics.Feet;
		}

		public static double FeetToMeter(this double d)
		{
			return d * Statics.Feet;
		}

		public static void AddListToResult<T>(this List<UpdateElementVersion> result, List<T> list)
			where T : ICommonProperties
		{
			// A null list adds nothing; otherwise each item adds one entry with its Guid and
			// Last_change, in list order.
			if (list != null)
			{
				foreach (T item in list)
				{
					UpdateElementVersion temp = new UpdateElementVersion {
						ItemStruXml = item,
						Guid = item.Guid, 
						LastChange = item.Last_change
					};

					result.Add(temp);
				}
			}
		}

		public static void AddIfNotContains(this ICollection<string> c, string o)
		{
			// The scan uses ordinal, case-sensitive equality, so "A" and "a" are both kept.
			foreach (string item in c)
			{
				if (item == o)
				{
					return;
				}
			}

			c.Add(o);
		}

		public static List<Pair<K, V>> ToPairList<K, V>(this Dictionary<K, V> d)
		{
			var result = new List<Pair<K, V>>();
			foreach (var item in d)
			{
				result.Add(new Pair<K, V>(item.Key, item.Value));
			}

			return result;
		}

		public static void AddRange<K, V>(this Dictionary<K, V> t, Dictionary<K, V> o)
		{
			foreach (var item in o)
			{
				// Dictionary.Add throws ArgumentException on a key already in t, and entries added
				// before that key stay in t.
				t.Add(item.Key, item.Value);
			}
		}

		public static bool ContainsAsFirst(this List<Trinity<string, string, string>> l, string c)
		{
			foreach (Trinity<string, string, string> item in l)
			{
				if (item.First == c)
				{
					return true;
				}
			}

			return false;
		}

		public static string GetAllTypeAndMessageFormatted(this Exception e)
		{
			string s = e.GetType().ToString();
			s += "\n" + e.Message;
			if (e.InnerException != null)
			{
				// Only the InnerException chain is followed, one level per call, with a blank line
				// between the levels.
				s += "\n\n" + GetAllTypeAndMessageFormatted(e.InnerException);
			}

			return s;
		}

		public static T Find<T>(this ObservableCollection<T> c, Func<T, bool> f)
			where T : class
		{
			// Returns the first match in enumeration order, or null when nothing matches or the
			// collection is empty.
			foreach (T item in c)
			{
				if (f(item))
				{
					return item;
				}
			}

			return null;
		}

		public static TSource FirstOrNull<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
			where TSource : class
		{
			foreach (TSource item in source)
			{
				if (predicate(item)) 
				{
					return item;
				}
			}

			return null;
		}

		public static T MaxBy<T>(this IEnumerable<T> c, Func<T, double> f)
			where T : class
		{
			// The strict > keeps the first of equal maxima, so values 3, 7, 7 return the first 7.
			// Empty input returns null.
			double maxValue = double.MinValue;
			T item = null;
			foreach (T element in c)
			{
				double value = f(element);
				if (value > maxValue)
				{
					maxValue = value;
					item = element;
				}
			}

			return item;
		}

		public static T MinBy<T>(this IEnumerable<T> c, Func<T, double> f)
			where T : class
		{
			// The strict < keeps the first of equal minima, and empty input returns null.
			double minValue = double.MaxValue;
			T item = null;
			foreach (T element in c)
			{
				double value = f(element);
				if (value < minValue)
				{
					minValue = value;
					item = element;
				}
			}

			return item;
		}
	}
}
