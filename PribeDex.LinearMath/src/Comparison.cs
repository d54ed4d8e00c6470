/*
 * Extension that tests whether two doubles differ by less than a tolerance.
 */
namespace PribeDex.LinearMath {
	public static class Comparison {
		public static bool AlmostEquals(this double a, double b, double precision = double.Epsilon) => System.Math.Abs(a - b) < precision;
	}
}
