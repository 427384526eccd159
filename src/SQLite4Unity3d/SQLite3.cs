/*
 * Exception types for SQLite errors. SQLiteException carries the SQLite3.Result code with its
 * message, and NotNullConstraintViolationException adds the columns that break a not-null rule.
 * Constructors are protected, so instances come from the static New overloads.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.ComponentModel.DataAnnotations;


using NotNullAttribute = System.ComponentModel.DataAnnotations.RequiredAttribute;

#pragma warning disable 649
#pragma warning disable 169
namespace SQLite4Unity3d
{
    public class SQLiteException : Exception
    {
        protected SQLiteException(SQLite3.Result r, string message) : base(message)
        {
            Result = r;
        }

        public SQLite3.Result Result { get; private set; }

        public static SQLiteException New(SQLite3.Result r, string message)
        {
            return new SQLiteException(r, message);
        }
    }

    /// <summary>
    /// An exception that is thrown when we try to insert a null value into a non null constraint column.
    /// </summary>
    public class NotNullConstraintViolationException : SQLiteException
    {
        protected NotNullConstraintViolationException(SQLite3.Result r, string message)
            : this(r, message, null, null)
        {
        }

        protected NotNullConstraintViolationException(SQLite3.Result r, string message, TableMapping mapping, object obj)
            : base(r, message)
        {
            if (mapping != null && obj != null)
            {
                // Picks the mapped non-nullable columns whose value on obj is null; Where is
                // deferred, so the values are read when Columns is enumerated, not here. With no
                // mapping or no object, Columns stays null.
                this.Columns = mapping.Columns.Where(c => !c.IsNullable && c.GetValue(obj) == null);
            }
        }

        public IEnumerable<TableMapping.Column> Columns { get; protected set; }

        /// <summary>
        /// new hides SQLiteException.New, so calling New on this type returns the derived
        /// exception.
        /// </summary>
        public static new NotNullConstraintViolationException New(SQLite3.Result r, string message)
        {
            return new NotNullConstraintViolationException(r, message);
        }

        public static NotNullConstraintViolationException New(SQLite3.Result r, string message, TableMapping mapping, object obj)
        {
            return new NotNullConstraintViolationException(r, message, mapping, obj);
        }

        /// <summary>
        /// Wraps an existing SQLiteException, keeping its Result and message and adding the column
        /// details.
        /// </summary>
        public static NotNullConstraintViolationException New(SQLiteException exception, TableMapping mapping, object obj)
        {
            return new NotNullConstraintViolationException(exception.Result, exception.Message, mapping, obj);
        }

    }
}
#pragma warning restore 169
#pragma warning restore 649
