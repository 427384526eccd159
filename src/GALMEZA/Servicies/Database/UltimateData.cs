using SQLite4Unity3d;

namespace GALMEZA.Servicies.Database
{
    /// <summary>
    /// One property of one item in the balance key-value table: all rows sharing an Id make up the
    /// item, e.g. (13003000, "Name", "StoneAxe").
    /// </summary>
    [Table("UltimateData")]
    public class UltimateData
    {
        public int Id { get; set; }

        public string PropertyName { get; set; }

        public string Value { get; set; }
    }
}
