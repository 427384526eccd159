// Stand-in for SQLite4Unity3d's SQLite3 native wrapper: only the result code enum survives.
namespace SQLite4Unity3d
{
    public static class SQLite3
    {
        public enum Result
        {
        }
    }
}
