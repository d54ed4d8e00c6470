/*
 * Small helpers for exceptions, sequences and contours. The contour centre methods use the first
 * edge's first point for circles, and otherwise the centre of a BoundingCuboid. MinIndex returns
 * an index in the form OrderToIndex takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PribeDex.Interop.StruXml.Data.Geometry;

namespace PribeDex.Interop.StruXml.Data
{
	public static class Extensions
	{

        /// <summary>
        /// Walks the InnerException chain recursively, outermost first, adding one type-prefixed
        /// entry per level.
        /// </summary>
        public static List<string> GetMessages(this Exception e) {
            List<string> list = new List<string>();
            if (e.Message.Length == 0)
                list.Add(e.GetType()?.ToString() + ": No message");
            else
                list.Add(e.GetType()?.ToString() + ": " + e.Message);
            if (e.InnerException != null)
                list.AddRange(e.InnerException.GetMessages());
            return list;
        	}

		public static int CountSafe<T>(this IEnumerable<T> l)
		{
			return (l is null) ? 0 : l.Count();
		}

	    public static void ForEachOfType<T>(this List<object> objects, Action<T> functor) where T : class
	    {
	    	// Null items fail the is test and are skipped.
	    	foreach (var item in objects)
	    		if (item is T)
	    			functor(item as T);
	    }
	    
	    public static Point_type_3d Center(this Contour_type contour, QuadraticMatrix3 matrix)
	    {
	    	// For a circle, returns the first edge's first point without transforming it.
	    	// Otherwise it boxes the contour in matrix's frame and maps the centre back with the
	    	// transpose, which inverts matrix only when matrix is orthogonal.
	    	if (contour.Edge[0].Type == Edgetype.Circle)
	    		return contour.Edge[0].Point[0];
	    	Point_type_3d pt = new BoundingCuboid(matrix * contour).Center;
	    	return matrix.Transpose() * pt;
	    }
	    
	    public static Point_type_3d Center(this List<Contour_type> contours, QuadraticMatrix3 matrix)
	    {
	    	return contours[0].Center(matrix);
	    }
	    
	    public static Point_type_3d CenterXY(this Contour_type contour)
	    {
	    	if (contour.Edge[0].Type == Edgetype.Circle)
	    		return contour.Edge[0].Point[0];
	    	return new BoundingCuboid(contour).Center;
	    }

	    public static Point_type_3d CenterXY(this List<Contour_type> contours)
	    {
	    	return contours[0].CenterXY();
	    }
	    
	    public static int MinIndex(this List<double> list)
	    {	
	    	
            // Returns -1 for an empty list. Strict < keeps the first of equal minima, so {3, 1, 1}
            // gives 1.
            int minIndex = -1;
            double minValue = double.MaxValue;
            for (int index = 0; index < list.Count; index++)
                if (list[index] < minValue) {
                        minIndex = index;
                        minValue = list[index]; }
            return minIndex;
	    }
	    
	    public static int MinIndex(this IEnumerable<double> list)
	    {
	    	int minIndex = -1;
            double minValue = double.MaxValue;
            int index = 0;
            foreach(double value in list) {
                if (value < minValue) {
                    minIndex = index;
                    minValue = value; }
                index += 1; }
            return minIndex;
	    }
	    
	    public static List<T> OrderToIndex<T>(this List<T> list, int index)
	    {
	    	// Rotates the list: [a, b, c, d] with index 2 gives [c, d, a, b]. An index at or past
	    	// Count gives an unchanged copy.
	    	List<T> orderedList = new List<T>();
	    	for (int i = index; i < list.Count; i++)
	    		orderedList.Add(list[i]);
	    	for (int i = 0; i < Math.Min(index, list.Count); i++)
	    		orderedList.Add(list[i]);
	    	return orderedList;
	    }
	}
}
