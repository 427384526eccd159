// Stand-in for SQLite4Unity3d's SQLiteConnection: a small reflection ORM over Microsoft.Data.Sqlite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Data.Sqlite;

namespace SQLite4Unity3d
{
    public class SQLiteConnection : IDisposable
    {
        private readonly Dictionary<Type, TableMapping> _mappings = new Dictionary<Type, TableMapping>();
        private int _transactionDepth;

        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = false)
        {
            StoreDateTimeAsTicks = storeDateTimeAsTicks;
            SqliteOpenMode mode = (openFlags & SQLiteOpenFlags.ReadWrite) == 0 ? SqliteOpenMode.ReadOnly
                : (openFlags & SQLiteOpenFlags.Create) != 0 ? SqliteOpenMode.ReadWriteCreate : SqliteOpenMode.ReadWrite;
            var builder = new SqliteConnectionStringBuilder { DataSource = databasePath, Mode = mode, Pooling = false };
            Handle = new SqliteConnection(builder.ToString());
            try
            {
                Handle.Open();
            }
            catch (SqliteException e)
            {
                throw SQLiteException.New((SQLite3.Result)e.SqliteErrorCode, "Could not open database file: " + databasePath + " (" + e.Message + ")");
            }
        }

        internal SqliteConnection Handle { get; }
        internal bool StoreDateTimeAsTicks { get; }

        public bool IsInTransaction => _transactionDepth > 0;

        public void BeginTransaction()
        {
            if (_transactionDepth > 0)
                throw new InvalidOperationException("Cannot begin a transaction while already in a transaction.");
            Execute("BEGIN TRANSACTION");
            _transactionDepth = 1;
        }

        public void Commit()
        {
            if (_transactionDepth == 0)
                return;
            _transactionDepth = 0;
            Execute("COMMIT");
        }

        public void RunInTransaction(Action action)
        {
            string savepoint = "S" + _transactionDepth;
            try
            {
                Execute("SAVEPOINT " + savepoint);
                _transactionDepth++;
                action();
                _transactionDepth--;
                Execute("RELEASE " + savepoint);
            }
            catch (Exception)
            {
                if (_transactionDepth > 0)
                {
                    _transactionDepth = 0;
                    Execute("ROLLBACK");
                }
                throw;
            }
        }

        public void CreateTable<T>(CreateFlags createFlags)
        {
            TableMapping map = GetMapping(typeof(T), createFlags);
            List<ColumnInfo> existing = GetTableInfo(map.TableName);
            if (existing.Count == 0)
            {
                Execute("CREATE TABLE " + Quote(map.TableName) + " (" + string.Join(", ", map.Columns.Select(Declare)) + ")");
                return;
            }
            foreach (TableMapping.Column column in map.Columns)
            {
                if (!existing.Any(x => string.Equals(x.Name, column.Name, StringComparison.OrdinalIgnoreCase)))
                    Execute("ALTER TABLE " + Quote(map.TableName) + " ADD COLUMN " + Declare(column));
            }
        }

        public void DropTable<T>()
        {
            Execute("DROP TABLE IF EXISTS " + Quote(GetMapping(typeof(T)).TableName));
        }

        public TableQuery<T> Table<T>() where T : new()
        {
            return new TableQuery<T>(this);
        }

        /// <summary>
        /// This stub reads every row of the table and filters them in memory with the compiled
        /// predicate. sqlite-net instead turns the predicate into a WHERE clause with LIMIT 1, and
        /// throws on predicates it cannot translate.
        /// </summary>
        public T Find<T>(Expression<Func<T, bool>> predicate) where T : new()
        {
            return Table<T>().FirstOrDefault(predicate.Compile());
        }

        public int Insert(object obj)
        {
            return Insert(obj, "");
        }

        public int InsertOrReplace(object obj)
        {
            return Insert(obj, "OR REPLACE");
        }

        public int InsertAll(IEnumerable objects, string extra = "")
        {
            int count = 0;
            RunInTransaction(() =>
            {
                foreach (object obj in objects)
                {
                    count += Insert(obj, extra);
                }
            });
            return count;
        }

        /// <summary>
        /// A null obj throws NullReferenceException here at obj.GetType(), whereas sqlite-net's
        /// Update returns 0 for null.
        /// </summary>
        public int Update(object obj)
        {
            TableMapping map = GetMapping(obj.GetType());
            TableMapping.Column pk = RequirePK(map, "update");
            TableMapping.Column[] columns = map.Columns.Where(c => !c.IsPK).ToArray();
            string sql = "UPDATE " + Quote(map.TableName) + " SET " + string.Join(", ", columns.Select(c => Quote(c.Name) + " = ?"))
                + " WHERE " + Quote(pk.Name) + " = ?";
            object[] args = columns.Select(c => c.GetValue(obj)).Append(pk.GetValue(obj)).ToArray();
            return new SQLiteCommand(this, sql, args).ExecuteNonQuery();
        }

        public int UpdateAll(IEnumerable objects)
        {
            int count = 0;
            RunInTransaction(() =>
            {
                foreach (object obj in objects)
                {
                    count += Update(obj);
                }
            });
            return count;
        }

        public int Delete(object obj)
        {
            TableMapping map = GetMapping(obj.GetType());
            TableMapping.Column pk = RequirePK(map, "delete");
            string sql = "DELETE FROM " + Quote(map.TableName) + " WHERE " + Quote(pk.Name) + " = ?";
            return new SQLiteCommand(this, sql, new[] { pk.GetValue(obj) }).ExecuteNonQuery();
        }

        public int DeleteAll<T>()
        {
            return Execute("DELETE FROM " + Quote(GetMapping(typeof(T)).TableName));
        }

        public List<ColumnInfo> GetTableInfo(string tableName)
        {
            return CreateCommand("PRAGMA table_info(" + Quote(tableName) + ")").ExecuteQuery<ColumnInfo>();
        }

        public SQLiteCommand CreateCommand(string cmdText, params object[] ps)
        {
            return new SQLiteCommand(this, cmdText, ps);
        }

        public void Dispose()
        {
            Handle.Dispose();
        }

        internal TableMapping GetMapping(Type type, CreateFlags createFlags = CreateFlags.None)
        {
            if (!_mappings.TryGetValue(type, out TableMapping map))
            {
                map = new TableMapping(type, createFlags);
                _mappings[type] = map;
            }
            return map;
        }

        private int Insert(object obj, string extra)
        {
            if (obj == null)
                return 0;
            TableMapping map = GetMapping(obj.GetType());
            TableMapping.Column[] columns = extra == "OR REPLACE" ? map.Columns : map.Columns.Where(c => !c.IsAutoInc).ToArray();
            string sql = "INSERT " + extra + " INTO " + Quote(map.TableName) + " (" + string.Join(", ", columns.Select(c => Quote(c.Name)))
                + ") VALUES (" + string.Join(", ", columns.Select(c => "?")) + ")";
            int count = new SQLiteCommand(this, sql, columns.Select(c => c.GetValue(obj)).ToArray()).ExecuteNonQuery();
            if (map.PK != null && map.PK.IsAutoInc)
            {
                long id = CreateCommand("SELECT last_insert_rowid()").ExecuteScalar<long>();
                map.PK.SetValue(obj, Convert.ChangeType(id, Nullable.GetUnderlyingType(map.PK.Type) ?? map.PK.Type));
            }
            return count;
        }

        private int Execute(string sql)
        {
            return new SQLiteCommand(this, sql, null).ExecuteNonQuery();
        }

        private string Declare(TableMapping.Column column)
        {
            return Quote(column.Name) + " " + TableMapping.SqlType(column.Type, StoreDateTimeAsTicks)
                + (column.IsPK ? " PRIMARY KEY" : "") + (column.IsAutoInc ? " AUTOINCREMENT" : "") + (column.IsNullable ? "" : " NOT NULL");
        }

        private static TableMapping.Column RequirePK(TableMapping map, string action)
        {
            return map.PK ?? throw new NotSupportedException("Cannot " + action + " " + map.TableName + ": it has no PK");
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }

        public class ColumnInfo
        {
            public string Name { get; set; }
        }
    }

    /// <summary>
    /// This stub's query only enumerates the whole table with SELECT *. Unlike sqlite-net's
    /// TableQuery, it has no Where, OrderBy, Take or Count of its own, so LINQ calls on it filter
    /// all rows in memory.
    /// </summary>
    public class TableQuery<T> : IEnumerable<T> where T : new()
    {
        private readonly SQLiteConnection _connection;

        internal TableQuery(SQLiteConnection connection)
        {
            _connection = connection;
        }

        public IEnumerator<T> GetEnumerator()
        {
            string table = _connection.GetMapping(typeof(T)).TableName;
            return _connection.CreateCommand("SELECT * FROM \"" + table + "\"").ExecuteQuery<T>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
