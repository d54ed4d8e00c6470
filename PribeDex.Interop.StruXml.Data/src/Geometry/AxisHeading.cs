/*
 * Unit vectors along the coordinate axes, shared as static fields for 2D and 3D direction
 * arguments.
 */
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Data.Geometry {
	public static class AxisHeading2D {
		public static Point_type_2d X = new Point_type_2d(1,0);
		public static Point_type_2d Y = new Point_type_2d(0,1);
	}
	
	public static class AxisHeading3D {
		public static Point_type_3d X = new Point_type_3d(1,0,0);
		public static Point_type_3d Y = new Point_type_3d(0,1,0);
		public static Point_type_3d Z = new Point_type_3d(0,0,1);
	}
	
}
