/*
 * Generic helpers for lists, arrays, sets and sequences. RemoveByEquals, Populate and the HashSet
 * AddRange change their argument in place. ConcatArrays and GetExtended return new arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Data
{
	public static class TemplateCompilation
	{
		public static void Swap<T>(ref T lhs, ref T rhs)
		{
		    T temp = lhs;
		    lhs = rhs;
		    rhs = temp;
		}
		
		/// <summary>
		/// Removes only the first equal element and reports whether one was found.
		/// </summary>
		public static bool RemoveByEquals<T>(this IList<T> l, T e) where T : IEquatable<T>
		{
			for (int i = 0; i < l.Count; i++) {
				if (l[i].Equals(e)) {
					l.RemoveAt(i);
					return true; }}
			return false;
		}

		public static T[] ConcatArrays<T>(params T[][] list)
		{
		    // Copies in argument order, so {1, 2} and {3} give {1, 2, 3}.
		    T[] result = new T[list.Sum(a => a.Length)];
		    int offset = 0;
		    for (int x = 0; x < list.Length; x++)
		    {
		        list[x].CopyTo(result, offset);
		        offset += list[x].Length;
		    }
		    return result;
		}
		
		public static T[] GetExtended<T>(this T[] a, T add)
		{
			// Leaves a unchanged and returns a copy one element longer with add last.
			T[] new_a = new T[a.Count()+1];
			for (int i = 0; i < a.Count(); i++)
				new_a[i] = a[i];
			new_a[a.Count()] = add;
			return new_a;
		}
		
		public static void Populate<T>(this T[] arr, T value )
		{
		    for ( int i = 0; i < arr.Length; i++ )
		    {
		        // For reference types, every slot holds the same instance.
		        arr[i] = value;
		    }
		}

		
		public static void AddRange<T>(this HashSet<T> s, IEnumerable<T> e)
		{
			foreach (T t in e)
				s.Add(t);
		}
		
	    public static bool Contains_M<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
	    {
	    	foreach (TSource item in source)
	    		if (predicate(item))
	    			return true;
			return false;
	    }
	    
	    public static TSource First_M<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
	    {
	    	foreach (TSource item in source)
	    		if (predicate(item))
	    			return item;
	    	// Returns default when nothing matches, which cannot be told apart from a matching
	    	// default item.
	    	return default(TSource);
	    }
	    
	    public static void AddIfNotContains<T>(this ICollection<T> c, T o, Func<T, bool> p)
	    {
	    	// The predicate tests existing items, not o. Item o is added only when no item
	    	// matches.
	    	if (c.Contains_M(p))
	    		return;
	    	c.Add(o);
	    }
	}
	
}
