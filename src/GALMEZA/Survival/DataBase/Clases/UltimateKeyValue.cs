/*
 * Row type for a text key-value table, keyed by the string Key. Equality and hashing rely on Key
 * alone, so Key must be non-null before either is used.
 */
using SQLite4Unity3d;


namespace GALMEZA.Survival.Database.Clases
{
    public class UltimateKeyValue
    {
        public UltimateKeyValue()
        {
        }

        public UltimateKeyValue(string key)
        {
            Key = key;
        }




        [PrimaryKey]
        public string Key
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }
            
            // Two instances count as equal when their hash codes match, which for this type means
            // their Key strings hash alike.
            return GetHashCode() == obj.GetHashCode();
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        public override string ToString()
        {
            return $"[Key {Key} Value {Value}]";
        }
    }
}
