/*
 * Extends Pair with a third independently typed value; the three-argument constructor hands the
 * first two values to Pair.
 */
namespace PribeDex.Interop.StruXml
{
    public class Trinity<T, U, V> : Pair<T, U>
    {
        public Trinity()
        {
        }

        public Trinity(T first, U second, V third)
            : base(first, second)
        {
            Third = third;
        }

        public V Third
        {
            get;
            set;
        }
    }
}
