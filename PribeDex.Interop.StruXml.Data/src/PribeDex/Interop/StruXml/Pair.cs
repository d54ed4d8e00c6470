/*
 * Mutable holder for two values of independent types, set through the constructor or the
 * properties.
 */
namespace PribeDex.Interop.StruXml
{
    public class Pair<T, U>
    {
        public Pair()
        {
        }

        public Pair(T first, U second)
        {
            First = first;
            Second = second;
        }

        public T First { get; set; }

        public U Second { get; set; }
    }
}
