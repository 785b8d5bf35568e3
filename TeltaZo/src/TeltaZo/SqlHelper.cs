/*
 * Abstract contract for database-specific helpers: given a DbConnection, implementations build
 * parameters and data adapters, quote identifiers, write a DateTime as SQL text and list table
 * names, with no behavior defined here.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace TeltaZo
{
    public abstract class SqlHelper
    {
        public abstract Type type { get; }
        public abstract DbParameter GetParameter(System.Data.DataColumn Column, object Value, DbConnection connection);
        public abstract DbParameter GetParameter(string name, DbConnection connection);
        public abstract DbDataAdapter GetAdapter(string command, DbConnection connection);
        public abstract string Enclose(string name);
        public abstract string ToSql(DateTime dateTime, DbConnection connection);
        public abstract IEnumerable<string> Tables(DbConnection connection);
    }
}
