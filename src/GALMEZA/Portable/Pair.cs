namespace GALMEZA.Portable
{
    /// <summary>
    /// A key with a value attached, e.g. a grid element with its cell position.
    /// </summary>
    public class Pair<TKey, TValue>
    {
        public TKey key;
        public TValue value;
    }
}
