/*
 * Wraps one SQLite file opened through SQLite4Unity3d and keeps an in-memory list per row type
 * beside it. Table<T> loads a table into that cache on first use, and the record lookups read from
 * the cached list, which the write, delete and update helpers adjust before calling the
 * connection. Write, WriteSingle, Delete, UpdateSingle, Update and Rewrite each open a transaction
 * when none is open, and none of them commits, so changes persist only once End runs. Objects can
 * also be rebuilt from UltimateData rows, one row per property grouped by Id; UltimateExtensions
 * converts between the two forms.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.IO;
using System.Collections;
using SQLite4Unity3d;
using Object = System.Object;
using GALMEZA.Plugins.Splunk;
using GALMEZA.Portable.Singletons;

namespace GALMEZA.Servicies.Database
{
    /// <summary>
    /// Provide Database Related Operation
    /// </summary>
    public class UltimateDataService
    {
        /// <summary>
        /// Set by either constructor, or by CreateConnection when it is given a non-empty path; the
        /// connection always opens the file this names.
        /// </summary>
        public string FilePath { private set; get; }
        /// <summary>
        /// Null after CloseConnection until CreateConnection runs again; members other than
        /// CloseConnection and CanBegin dereference it directly, so they need an open connection.
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// ID Devided By Quantity of Groups
        /// </summary>
        public const float ID_TO_GROUP_FACTOR = 0.000001f;

        /// <summary>
        /// A constant of quantity of groups
        /// </summary>
        public const int ID_TO_GROUP_DIVIDER = 1000000;

        /// <summary>
        /// Chached Tables hashed by their type
        /// </summary>
        private readonly Dictionary<Type, object> _chachedTables = new Dictionary<Type, object>();

        /// <summary>
        /// Create a new instance of DatabaseService
        /// </summary>
        /// <param name="databaseName"></param>
        public UltimateDataService(string databaseName)
        {
            // Resolves the file under persistentDataPath, copying it out of the app package first
            // if it isn't there yet, and then opens it.
            FilePath = FindDataBase(databaseName);
            CreateConnection();
            Debug.Log("[UltimateDataService] Path: " + FilePath);
        }

        /// <summary>
        /// Create a new instance of DatabaseService
        /// </summary>
        /// <param name="path"></param>
        /// <param name="databaseName"></param>
        public UltimateDataService(string path, string databaseName)
        {
            // Plain concatenation adds no separator, so path must end with one: "dir/" plus
            // "game.db" gives "dir/game.db", while "dir" gives "dirgame.db".
            FilePath = path + databaseName;
            CreateConnection();
            Debug.Log("[UltimateDataService] Path: " + FilePath);
        }

        /// <summary>
        /// Create connection with database
        /// </summary>
        /// <param name="path"></param>
        public void CreateConnection(string path = null)
        {
            // A null or empty path keeps the current FilePath, so calling with no argument reopens
            // the same file, for example after CloseConnection.
            if (!string.IsNullOrEmpty(path))
            {
                FilePath = path;
            }
            // The Create flag makes SQLite create a missing file, so a wrong path yields a new
            // empty database rather than an error.
            _connection = new SQLiteConnection(FilePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
        }

        /// <summary>
        /// Close connection with database
        /// </summary>
        public void CloseConnection()
        {
            if (_connection == null)
            {
                Debug.LogError("[UltimateDataService] CloseConnection _connection == null. " + Environment.StackTrace);
                return;
            }
            if (_connection.IsInTransaction)
            {
                Debug.LogError("[UltimateDataService] Database In Transaction. Uncommited data will be lost. " + Environment.StackTrace);
            }
            // Nulling the field afterwards lets CanBegin report a closed connection instead of
            // touching a disposed one.
            _connection.Dispose();
            _connection = null;
        }

        /// <summary>
        /// Initiazlize Database
        /// </summary>
        public void Initialzie()
        {
            
        }

        /// <summary>
        /// Get Actual Path of Database
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns>string representation of path</returns>
        public static string GetPath(string databaseName)
        {
            // Builds the same path that FindDataBase targets, but does not check for the file or
            // copy it.
            return string.Format("{0}/{1}", Application.persistentDataPath, databaseName);
        }

        /// <summary>
        /// Copy database from StreamingAssets to PersistentPath if not exist
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns>string representation of path</returns>
        public static string FindDataBase(string databaseName)
        {
            string destinationPath = string.Format("{0}/{1}", Application.persistentDataPath, databaseName);
            // An existing file is left as it is even when the packaged copy differs, so the
            // packaged database reaches a device only on the first run.
            if (!File.Exists(destinationPath))
            {

                Debug.Log("Database not in Persistent path");

                // The source is addressed inside the application package under
                // Application.dataPath and is read through a WWW request rather than the File API.
                WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + databaseName);
                // Spins on the calling thread until the request finishes, so construction blocks
                // for the whole read.
                while (!loadDB.isDone) { }
                File.WriteAllBytes(destinationPath, loadDB.bytes);
            }
            return destinationPath;
        }

        /// <summary>
        /// If a transaction can begin
        /// </summary>
        public bool CanBegin
        {
            get
            {
                // A null connection is logged and also sent through SplunkController before false
                // is returned.
                if (_connection == null)
                {
                    Debug.LogError("Conection Null");
                    SingletonMonoBehaviour<SplunkController>.Instance.SendException("[UltimateDataService] Conection Null", Environment.StackTrace);
                }
                // True only with an open connection and no open transaction; the write helpers
                // rely on this to open at most one transaction, so later writes join the one
                // already running.
                return _connection != null && !_connection.IsInTransaction;
            }
        }

        /// <summary>
        /// Begin a transaction
        /// </summary>
        public void Begin()
        {
            // Nothing is committed until End, so everything written between Begin and End forms
            // one transaction.
            _connection.BeginTransaction();
            Debug.Log("[DataService] BeginTransaction ");
        }

        /// <summary>
        /// Run an action in a transaction
        /// </summary>
        public void RunInTransaction(Action action)
        {
            // The library call commits when the action completes and rolls back if it throws,
            // independent of Begin and End.
            _connection.RunInTransaction(action);
        }

        /// <summary>
        /// End a transaction
        /// </summary>
        public void End()
        {
            // Commits the transaction opened by Begin or by a write helper; the in-memory cache
            // was already changed when each write ran.
            _connection.Commit();
        }

        /// <summary>
        /// Create a new table if not exist
        /// </summary>
        public void CreateTable<T>()
        {
            _connection.CreateTable<T>(CreateFlags.None);
        }

        /// <summary>
        /// Provides a table in form of list
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> Table<T>() where T : new()
        {
            // The cached list itself is returned, not a copy, so callers that modify it change
            // what every other method reads.
            List<T> tableList = _chachedTables.FirstOrDefault(x => x.Key == typeof(T)).Value as List<T>;
            // Only a missing entry triggers a load; an empty table is cached as an empty list and
            // is not read again.
            if (tableList == null)
            {
                // All rows of T are read at once; database changes made without the cache helpers
                // stay unseen until DropCachedData<T> removes the entry.
                tableList = _connection.Table<T>().ToList();
                Debug.Log(" _connection.Table " + typeof(T).Name + tableList.Count);
                _chachedTables.Add(typeof(T), tableList);
            }
            return tableList;
        }

        /// <summary>
        /// Get a record from table
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="predicate"></param>
        /// <returns></returns>
        [Obsolete("Useless")]
        public T Record<T>(Expression<Func<T, bool>> predicate) where T : new()
        {
            return _connection.Find(predicate);
        }

        /// <summary>
        /// Builds the SQL from T's class name and the property named by order (case-sensitive):
        /// order "Id" on Foo gives "SELECT* FROM Foo ORDER BY Id DESC LIMIT 1", so the row with the
        /// largest value comes back, or default when the table is empty. The cache is not
        /// consulted.
        /// </summary>
        public T LastRecord<T>(string order) where T : new()
        {
            Type type = typeof(T);
            string tableName = type.Name;
            PropertyInfo info = type.GetProperty(order);
            return _connection.CreateCommand(string.Format("SELECT* FROM {0} ORDER BY {1} DESC LIMIT 1",
                            tableName, info.Name)).ExecuteQuery<T>().LastOrDefault();
        }

        /// <summary>
        /// Truncate table by dropping and creating it
        /// </summary>
        public void FormatTable<T>() where T : new()
        {
            // Only the database table is rebuilt; any cached list for T keeps its old rows.
            _connection.DropTable<T>();
            _connection.CreateTable<T>(CreateFlags.None);
        }

        /// <summary>
        /// Write collection into database
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="datas"></param>
        /// <param name="replace"></param>
        public void Write<T>(IEnumerable<T> datas, bool replace = true) where T : new()
        {
            // Begin runs before the null check, so even a null argument leaves a transaction open
            // that End has to close.
            if (CanBegin)
            {
                Begin();
            }
            if (datas == null)
            {
                Debug.LogError("[UltimateDataService] Try to Write Null ");
                return;
            }
            // Each item is also put into the cached table first.
            datas = datas.ToList();
            // datas was turned into a list just above, so the cache and InsertAll below get the
            // same object instances even when the argument was a lazy query.
            foreach (var d in datas)
            {
                InsertOrReplaceCache(d);
            }
            if (replace)
            {
                // With replace, rows whose primary key already exists are overwritten instead of
                // failing the batch.
                _connection.InsertAll(datas, "OR REPLACE");
            }
            else
            {
                // Without OR REPLACE a primary-key clash makes the insert fail, and by then the
                // cache already holds the items.
                _connection.InsertAll(datas);
            }
        }

        /// <summary>
        /// Write value into database
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="replace"></param>
        public void WriteSingle<T>(T data, bool replace = true) where T : new()
        {
            if (CanBegin)
            {
                Begin();
            }
            if (data == null)
            {
                Debug.LogError("[UltimateDataService] Try to WriteSingle Null");
                return;
            }
            // The cache changes before the database call, so a failing insert still leaves the
            // item in the cache.
            InsertOrReplaceCache(data);

            if (replace)
            {
                // InsertOrReplace overwrites a row with the same primary key, whereas Insert below
                // fails on one.
                _connection.InsertOrReplace(data);
            }
            else
            {
                _connection.Insert(data);
            }
        }

        /// <summary>
        /// Delete value from database
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        public void Delete<T>(T data) where T : new()
        {
            if (CanBegin)
            {
                Begin();
            }
            if (data == null)
            {
                Debug.LogError("[UltimateDataService] Try to Delete Null");
                return;
            }
            // RemoveCache goes through Table<T>, so deleting a type that isn't cached first loads
            // its whole table; the cached entry is matched by T's Equals, the database row by
            // primary key.
            RemoveCache(data);
            _connection.Delete(data);
        }

        /// <summary>
        /// Delete table from database
        /// </summary>
        public void DropTable<T>() where T : new()
        {
            _connection.DropTable<T>();
        }

        /// <summary>
        /// Each item goes through Delete: the first one opens a transaction if none is open, and
        /// the rest join it because CanBegin is then false.
        /// </summary>
        public void DeleteAll<T>(IEnumerable<T> datas) where T : new()
        {
            foreach (var d in datas)
            {
                Delete(d);
            }
        }

        /// <summary>
        /// Update value in database
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        public void UpdateSingle<T>(T data) where T : new()
        {
            if (CanBegin)
            {
                Begin();
            }
            if (data == null)
            {
                Debug.LogError("[UltimateDataService] UpdateTable Null Data");
                return;
            }

            // If UpdateCache cannot find the item it only logs, and the database update below
            // still runs.
            UpdateCache(data);
            _connection.Update(data);
        }

        /// <summary>
        /// Update value in database
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="datas"></param>
        public void Update<T>(IEnumerable<T> datas) where T : new()
        {
            if (CanBegin)
            {
                Begin();
            }
            if (datas == null)
            {
                Debug.LogError("[UltimateDataService] UpdateTable Null Data");
                return;
            }
            // Unlike UpdateSingle this leaves the cached list untouched, so the cache reflects the
            // changes only where the passed objects are the cached instances themselves.
            _connection.UpdateAll(datas);
        }

        /// <summary>
        /// Drop whole table, and insert new values into it
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="datas"></param>
        public void Rewrite<T>(IEnumerable<T> datas = null) where T : new()
        {
            // With no argument, the cached (or freshly loaded) table is written back, making the
            // database match the in-memory list.
            if (datas == null)
                datas = Table<T>();
            if (CanBegin)
            {
                Begin();
            }
            if (datas == null)
            {
                Debug.LogError("[UltimateDataService] Rewrite Null Data");
                return;
            }
            // Rows are deleted and reinserted inside the open transaction, so nothing persists
            // until End; the delete does not touch the cached list that is being reinserted.
            _connection.DeleteAll<T>();
            _connection.InsertAll(datas, "OR REPLACE");
        }

        /// <summary>
        /// Check if collumn exist in table
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="names"></param>
        /// <returns>false if any of collumn didnt exist</returns>
        public bool IsColumnExist<T>(params string[] names)
        {
            // Columns are looked up by T's class name; an empty names array returns true, since
            // All holds for no elements.
            var col = _connection.GetTableInfo(typeof(T).Name);
            return names.All(t => col.Any(x => x.Name == t));
        }

        /// <summary>
        /// Check if table already exist
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public bool IsTableExist<T>()
        {
            Type type = typeof(T);
            string tableName = type.Name;
            // Counts sqlite_master entries of type table named after T's class, passing the name
            // as a bound parameter.
            var command = _connection.CreateCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = ?", tableName);
            return command.ExecuteScalar<int>() > 0;
        }

        /// <summary>
        /// Clear tables that reside in memory
        /// </summary>
        public void DropCachedData<T>()
        {
            // The next Table<T> call reads this table from the database again.
            _chachedTables.Remove(typeof(T));
        }

        /// <summary>
        /// Get a table from memory
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetCache<T>()
        {
            // Unlike Table<T>, this never loads anything and returns null for a type not yet
            // cached.
            Type type = typeof(T);
            if (_chachedTables.ContainsKey(type))
            {
                return _chachedTables[type] as List<T>;
            }
            return null;
        }

        /// <summary>
        /// Remove one item from table in memory by value
        /// </summary>
        public void RemoveCache<T>(T obj) where T : new()
        {
            // Table<T> loads the table if needed; Remove drops only the first entry that T's
            // Equals matches.
            var data = Table<T>();
            if (data != null)
            {
                data.Remove(obj);
            }
        }

        /// <summary>
        /// Update value in memory. Should be used while updating record to prevent memory desynchronization
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item"></param>
        public void UpdateCache<T>(T item) where T : new()
        {
            if (item == null)
            {
                Debug.LogWarning("[] Try To Add Null");
                return;
            }
            var data = Table<T>();

            // IndexOf compares with T's Equals, so with default class equality only the same
            // instance is found.
            int index = data.IndexOf(item);
            if (index == -1)
            {
                Debug.LogError("Cant Update cache " + item);
                return;
            }
            data[index] = item;
        }

        public void InsertOrReplaceCache<T>(T item) where T : new()
        {
            if (item == null)
            {
                Debug.LogWarning("[] Try To Add Null");
                return;
            }
            var data = Table<T>();
            // Remove followed by Add moves an existing entry to the end, so cached order follows
            // the latest writes rather than table order.
            data.Remove(item);
            data.Add(item);
        }

        /// <summary>
        /// OH NO THIS WAS SO WRONG
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="newTable"></param>
        [Obsolete("Wrong Realization")]
        private void InsertOrReplaceCache<T>(IEnumerable<T> newTable) where T : new()
        {
            if (_chachedTables.FirstOrDefault(x => x.Key == typeof(T)).Value == null)
                _chachedTables.Add(typeof(T), newTable);
            else
                _chachedTables[typeof(T)] = newTable;
        }

        /// <summary>
        /// Replaces the whole cached list for T; later Table&lt;T&gt; calls return this list
        /// instead of reading the database.
        /// </summary>
        public void InsertOrReplaceCacheTable<T>(IEnumerable<T> newTable) where T : new()
        {
            if (_chachedTables.FirstOrDefault(x => x.Key == typeof(T)).Value == null)
                _chachedTables.Add(typeof(T), newTable);
            else
                _chachedTables[typeof(T)] = newTable;
        }

        /// <summary>
        /// TName works as a switch: when it equals T, T is read as an ordinary table, otherwise T
        /// is rebuilt from UltimateData rows as GetTable does. An empty or missing table yields
        /// default(T).
        /// </summary>
        public T GetRecord<T, TName>(Expression<Func<T, bool>> predicateExpression) where T : new()
        {
            var table = GetTable<T, TName>();
            if (table != null && table.Count != 0)
            {
                return table.FirstOrDefault(predicateExpression.Compile());
            }
            else
            {
                if (typeof(T) == typeof(TName))
                {
                    Debug.Log(string.Format("Table [{0}] Didnt exist on Path: {1} ", typeof(T).Name, FilePath));
                }
                return default(T);
            }
        }

        /// <summary>
        /// A non-empty cache wins. Next, when T equals TName, the table is read from the database,
        /// or an already cached empty list is returned. Otherwise T must have an Id property, and
        /// every UltimateData row is converted into T and cached; without Id the result is null.
        /// </summary>
        public List<T> GetTable<T, TName>() where T : new()
        {
            var table = GetCache<T>();
            if (table != null && table.Count != 0)
            {
                return table;
            }
            if (typeof(T) == typeof(TName))
            {
                Debug.Log(string.Format("Table [{0}] Didnt exist on Path: {1} ", typeof(T).Name, FilePath));
                table = Table<T>();
                return table;
            }
            Debug.LogWarning(string.Format("Cached table [{0}] not found. Try to UltimateDataToCache() First", typeof(T).Name));
            var prop = typeof(T).GetProperties().FirstOrDefault(x => x.Name == "Id");
            if (prop != null)
            {
                table = UltimateDataToCache<T>();
                return table;
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetTable, but when an UltimateData-backed type still has no rows it
        /// attempts a narrower load guided by the constant in the predicate.
        /// </summary>
        public T[] GetRecords<T, TName>(Expression<Func<T, bool>> predicateExpression) where T : new()
        {
            var table = GetTable<T, TName>();
            if (table != null && table.Count != 0)
            {
                return table.Where(predicateExpression.Compile()).ToArray();
            }
            else
            {
                if (typeof(T) == typeof(TName))
                {
                    Debug.Log(string.Format("Table [{0}] Didnt exist on Path: {1} ", typeof(T).Name, FilePath));
                    return null;
                }
                Debug.LogWarning(string.Format("Cached table [{0}] not found. Try to UltimateDataToCache() First", typeof(T).Name));
                var prop = typeof(T).GetProperties().FirstOrDefault(x => x.Name == "Id");
                if (prop != null)
                {
                    var value = string.Empty;
                    BinaryExpression binaryExpression = predicateExpression.Body as BinaryExpression;
                    // Example: x => x.Id == 2000005 gives "2000005", a positive int, so only the
                    // block holding Id 2000005 is loaded; a predicate comparing with "abc" gives
                    // "abc", which is looked up as a stored UltimateData value.
                    value = GetExpressionValue(binaryExpression);
                    int id;
                    if (int.TryParse(value, out id))
                    {
                        // Zero or negative numbers are handled as names, that is, searched for in
                        // UltimateData.Value.
                        table = id > 0 ? UltimateDataToCache<T, TName>(id) : UltimateDataToCache<T, TName>(value);
                    }
                    else
                    {
                        table = UltimateDataToCache<T, TName>(value);
                    }
                }
                // table is still null here when no UltimateData row matched the name.
                if (table != null)
                {
                    return table.Where(predicateExpression.Compile()).ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Falls back to loading the Id block of id when the normal lookup gives null; for a
        /// value-type T the null test is never true, so the fallback never runs.
        /// </summary>
        public T GetUltimateRecord<T, TName>(int id, Expression<Func<T, bool>> predicateExpression) where T : new()
        {
            T record = GetRecord<T, TName>(predicateExpression);
            if (record != null)
            {
                return record;
            }

            // UltimateDataToCache replaces T's cached list with this block alone, so records from
            // other blocks leave the cache.
            var table = UltimateDataToCache<T, TName>(id);
            record = table.FirstOrDefault(predicateExpression.Compile());
            return record;
        }

        /// <summary>
        /// Provide string representation of WHERE statement in BinaryExpression
        /// </summary>
        /// <param name="binaryExpression"></param>
        /// <returns></returns>
        public string GetExpressionValue(BinaryExpression binaryExpression)
        {
            string value = string.Empty;
            if (binaryExpression == null)
            {
                return value;
            }
            // A literal on the right, as in x.Id == 5, yields "5".
            ConstantExpression right = binaryExpression.Right as ConstantExpression;
            if (right != null)
            {
                value = right.Value.ToString();
                return value;
            }

            ConstantExpression cRight = binaryExpression.Right as ConstantExpression;
            if (cRight != null)
            {
                value = cRight.Value.ToString();
                return value;
            }
            
            // A captured local such as k in x.Id == k compiles to a field access on a closure
            // object, which is why the member is evaluated rather than read from the tree.
            MemberExpression mRight = binaryExpression.Right as MemberExpression;
            if (mRight != null)
            {
                value = GetValue<object>(mRight).ToString();
                return value;
            }
            
            // Reached only when the right side is neither a constant nor a member access; a left
            // member rooted at the lambda parameter, such as x.Id, is skipped because it has no
            // value of its own.
            MemberExpression mLeft = binaryExpression.Left as MemberExpression;
            if (mLeft!= null && !(mLeft.Expression is ParameterExpression))
            {
                value = GetValue<object>(mLeft).ToString();
                return value;
            }
            
            // Any other shape, for example a method call or a converted operand, ends here with an
            // empty string.
            Debug.Log("Get Expression Value Failed");
            return value;
        }

        /// <summary>
        /// Wraps the member access in a Convert to T and compiles it as a parameterless lambda, so
        /// each call pays for a compile and only members that don't use a lambda parameter can be
        /// evaluated.
        /// </summary>
        private static T GetValue<T>(MemberExpression member)
        {
            var unary = Expression.Convert(member, typeof(T));

            var lambda = Expression.Lambda<Func<T>>(unary);
            var getter = lambda.Compile();

            return getter();
        }

        /// <summary>
        /// Reads through Table&lt;T&gt;, loading from the database on first use; returns default(T)
        /// when nothing matches.
        /// </summary>
        public T GetRecord<T>(Func<T, bool> predicate) where T : new()
        {
            List<T> table = Table<T>();
            if (table == null)
            {
                return default(T);
            }
            return table.FirstOrDefault(predicate);
        }

        private List<T> UltimateDataToCache<T, TName>(int id) where T : new()
        {
            // Integer division groups ids into blocks of ID_TO_GROUP_DIVIDER: id 3000042 falls in
            // block 3, so every UltimateData row with Id 3000000 to 3999999 is loaded, and id 42
            // falls in block 0, covering 0 to 999999.
            var data = (GetRecords<UltimateData, TName>(x => (x.Id / ID_TO_GROUP_DIVIDER) == (id / ID_TO_GROUP_DIVIDER)) ?? new UltimateData[0])
                                .OrderBy(x => x.Id)
                                .ToArray();
            
            // One group per Id; ToClass turns each group into one T, and the resulting list
            // replaces T's cached list.
            var tData = data.GroupBy(x => x.Id);
            List<T> newTable = tData.ToClass<T>().Where(x => x != null).ToList();
            InsertOrReplaceCacheTable(newTable);
            return newTable;
        }

        public List<T> UltimateDataToCache<T, TName>(string name) where T : new()
        {
            // Takes the first UltimateData row whose Value equals name and loads that row's whole
            // Id block; returns null if no row matches.
            var data = GetRecord<UltimateData>(x => x.Value == name);
            if (data == null)
            {
                return null;
            }
            return UltimateDataToCache<T, TName>(data.Id);
        }

        /// <summary>
        /// Create new table from UltimateData
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public List<T> UltimateDataToCache<T>() where T : new()
        {
            // Converts the entire UltimateData table into one T per distinct Id and replaces T's
            // cached list with the result.
            var data = Table<UltimateData>().OrderBy(x => x.Id).ToArray();
            var tData = data.GroupBy(x => x.Id);
            List<T> newTable = tData.ToClass<T>().ToList();
            InsertOrReplaceCacheTable(newTable);
            return newTable;
        }
    }

    /// <summary>
    /// Converts between objects and UltimateData rows: ToUltimate spreads one object into one row
    /// per public property under a single Id, and ToClass rebuilds one object per Id group.
    /// </summary>
    public static class UltimateExtensions
    {
        /// <summary>
        /// Create a list of classes from grouped by id enumerator
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static T[] ToClass<T>(this IEnumerable<IGrouping<int, UltimateData>> datas) where T : new()
        {
            // datas is enumerated here for the count and again in the loop below, so it has to
            // yield the same groups both times.
            var items = new T[datas.Count()];
            var properties = typeof (T).GetProperties();
            var idx = 0;
            foreach (var data in datas)
            {
                items[idx] = new T();
                for (int i = 0; i < properties.Length; i++)
                {
                    // Id comes from the group key rather than from a row, so the row ToUltimate
                    // writes for the Id property itself is ignored; ChangeType converts the int
                    // key to the property's type.
                    if (properties[i].Name == "Id")
                    {
                        properties[i].SetValue(items[idx], Convert.ChangeType(data.Key, properties[i].PropertyType), null);
                    }
                    else
                    {
                        // The first row with a matching PropertyName wins, and a property without
                        // a row keeps the value new T() gave it.
                        var udata = data.FirstOrDefault(x => x.PropertyName == properties[i].Name.Replace(" ", string.Empty));
                        if (udata != null)
                        {
                            // Enum properties are parsed from their stored text, which ToUltimate
                            // writes as the enum name; for other types an empty value is skipped
                            // and the default stays.
                            if (properties[i].PropertyType.BaseType == typeof(Enum))
                            {
                                properties[i].SetValue(items[idx], Enum.Parse(properties[i].PropertyType, udata.Value), null);
                            }
                            else if (!string.IsNullOrEmpty(udata.Value))
                            {
                                // ChangeType parses with the current culture, the same culture
                                // Convert.ToString uses in ToUltimate.
                                properties[i].SetValue(items[idx], Convert.ChangeType(udata.Value, properties[i].PropertyType), null);
                            }
                        }
                    }
                }
                idx++;
            }
            return items;
        }

        /// <summary>
        /// Create a Ultimate Data enumerator from generic class and property
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static IEnumerable<UltimateData> ToUltimate<T>(this T data, int id) where T : new()
        {
            // GetProperties includes Id, so the output has one row per public property, Id
            // included; a null property value becomes an empty string through Convert.ToString.
            var properties = typeof (T).GetProperties();
            var ultimateData = new UltimateData[properties.Length];
            for (int i = 0; i < properties.Length; i++)
            {
                ultimateData[i] = new UltimateData
                {
                    Id = id,
                    PropertyName = properties[i].Name,
                    Value = Convert.ToString(properties[i].GetValue(data, null)),
                };
            }
            return ultimateData;
        }
    }
}
