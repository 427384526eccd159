// Stand-in for SQLite4Unity3d's TableMapping: reflects a class into a table of property columns.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace SQLite4Unity3d
{
    public class TableMapping
    {
        internal TableMapping(Type type, CreateFlags flags)
        {
            TableAttribute table = type.GetCustomAttribute<TableAttribute>(true);
            TableName = table != null ? table.Name : type.Name;
            Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0
                    && !Attribute.IsDefined(p, typeof(IgnoreAttribute), true))
                .Select(p => new Column(p, flags))
                .ToArray();
            PK = Columns.FirstOrDefault(c => c.IsPK);
        }

        internal string TableName { get; }
        public Column[] Columns { get; }
        internal Column PK { get; }

        internal Column FindColumn(string name)
        {
            return Columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Decimal, Guid and TimeSpan properties throw here, while sqlite-net maps decimal to
        /// float, Guid to varchar(36) and TimeSpan to bigint.
        /// </summary>
        internal static string SqlType(Type type, bool ticks)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsEnum || t == typeof(bool) || t == typeof(byte) || t == typeof(short) || t == typeof(int) || t == typeof(long))
                return "integer";
            if (t == typeof(float) || t == typeof(double))
                return "float";
            if (t == typeof(string))
                return "varchar";
            if (t == typeof(DateTime))
                return ticks ? "bigint" : "datetime";
            if (t == typeof(byte[]))
                return "blob";
            throw new NotSupportedException("Don't know about " + type);
        }

        internal static object ToDb(object value, bool ticks)
        {
            if (value == null)
                return DBNull.Value;
            if (value is Enum)
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            if (value is DateTime date)
                return ticks ? date.Ticks : date.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffff", CultureInfo.InvariantCulture);
            return value;
        }

        internal static object FromDb(object raw, Type type)
        {
            if (raw == null || raw is DBNull)
                return null;
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsEnum)
                return Enum.ToObject(t, Convert.ToInt64(raw, CultureInfo.InvariantCulture));
            if (t == typeof(DateTime))
                return raw is long ticks ? new DateTime(ticks) : DateTime.Parse(Convert.ToString(raw, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            if (t.IsInstanceOfType(raw))
                return raw;
            return Convert.ChangeType(raw, t, CultureInfo.InvariantCulture);
        }

        public class Column
        {
            private readonly PropertyInfo _prop;

            internal Column(PropertyInfo prop, CreateFlags flags)
            {
                _prop = prop;
                IsPK = Attribute.IsDefined(prop, typeof(PrimaryKeyAttribute), true)
                    || ((flags & CreateFlags.ImplicitPK) != 0 && string.Equals(prop.Name, "Id", StringComparison.OrdinalIgnoreCase));
                // Only the AutoIncPK create flag makes a column auto-increment in this stub.
                // sqlite-net also does so for a property marked with its AutoIncrement attribute.
                IsAutoInc = IsPK && (flags & CreateFlags.AutoIncPK) != 0;
            }

            internal string Name => _prop.Name;
            internal Type Type => _prop.PropertyType;
            internal bool IsPK { get; }
            internal bool IsAutoInc { get; }
            public bool IsNullable => !IsPK;

            public object GetValue(object obj)
            {
                return _prop.GetValue(obj);
            }

            internal void SetValue(object obj, object value)
            {
                _prop.SetValue(obj, value);
            }
        }
    }
}
