// Stand-in for SQLite4Unity3d's SQLiteCommand: SQL with positional ? arguments run through Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SQLite4Unity3d
{
    public class SQLiteCommand
    {
        private readonly SQLiteConnection _connection;
        private readonly string _text;
        private readonly object[] _args;

        internal SQLiteCommand(SQLiteConnection connection, string text, object[] args)
        {
            _connection = connection;
            _text = text;
            _args = args ?? new object[0];
        }

        public List<T> ExecuteQuery<T>() where T : new()
        {
            TableMapping map = _connection.GetMapping(typeof(T));
            return Run(command =>
            {
                var result = new List<T>();
                using SqliteDataReader reader = command.ExecuteReader();
                var columns = new TableMapping.Column[reader.FieldCount];
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i] = map.FindColumn(reader.GetName(i));
                }
                while (reader.Read())
                {
                    object obj = new T();
                    for (int i = 0; i < columns.Length; i++)
                    {
                        columns[i]?.SetValue(obj, TableMapping.FromDb(reader.GetValue(i), columns[i].Type));
                    }
                    result.Add((T)obj);
                }
                return result;
            });
        }

        public T ExecuteScalar<T>()
        {
            object value = TableMapping.FromDb(Run(command => command.ExecuteScalar()), typeof(T));
            return value == null ? default(T) : (T)value;
        }

        internal int ExecuteNonQuery()
        {
            return Run(command => command.ExecuteNonQuery());
        }

        private TResult Run<TResult>(Func<SqliteCommand, TResult> action)
        {
            using SqliteCommand command = _connection.Handle.CreateCommand();
            command.CommandText = _args.Length == 0 ? _text : NumberPlaceholders(_text);
            for (int i = 0; i < _args.Length; i++)
            {
                // Arguments are bound by the names ?1, ?2 and so on, in the order given, to match
                // the numbers NumberPlaceholders writes. SQLite4Unity3d instead binds each
                // argument by its position through the native sqlite3 bind calls.
                command.Parameters.AddWithValue("?" + (i + 1), TableMapping.ToDb(_args[i], _connection.StoreDateTimeAsTicks));
            }
            try
            {
                return action(command);
            }
            catch (SqliteException e)
            {
                throw SQLiteException.New((SQLite3.Result)e.SqliteErrorCode, e.Message);
            }
        }

        // Microsoft.Data.Sqlite binds by name only, so each bare ? outside quotes becomes ?1, ?2, ...
        private static string NumberPlaceholders(string text)
        {
            var builder = new StringBuilder();
            int count = 0;
            char quote = '\0';
            // For example, UPDATE t SET a = ? WHERE b = '?' AND c = ? becomes UPDATE t SET a = ?1
            // WHERE b = '?' AND c = ?2, because the quoted ? is left as text.
            foreach (char c in text)
            {
                builder.Append(c);
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '?')
                {
                    builder.Append(++count);
                }
            }
            return builder.ToString();
        }
    }
}
