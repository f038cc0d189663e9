// Stand-in for the MvvmCross 3 Community SQLite plugin (Cirrious.MvvmCross.Community.Plugins.Sqlite): the
// connection and its factory, mapping the models by their attributes and handing the SQL on to
// Microsoft.Data.Sqlite. Values always go in as parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;
using Microsoft.Data.Sqlite;

namespace Cirrious.MvvmCross.Community.Plugins.Sqlite
{
    public interface ISQLiteConnection : IDisposable
    {
        void CreateTable<T>();
        IEnumerable<T> Table<T>() where T : new();
        T Find<T>(object primaryKey) where T : new();
        int Insert(object obj);
        int InsertAll(IEnumerable objects);
        int InsertOrReplace(object obj);
        int Delete<T>(object primaryKey);
        int DeleteAll<T>();
        List<T> Query<T>(string sql, params object[] args) where T : new();
    }

    public interface ISQLiteConnectionFactory
    {
        ISQLiteConnection Create(string address);
    }

    /// <summary>
    /// Loading the plugin registers its connection factory.
    /// </summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded()
        {
            Mvx.RegisterSingleton<ISQLiteConnectionFactory>(new SQLiteConnectionFactory());
        }
    }

    public class SQLiteConnectionFactory : ISQLiteConnectionFactory
    {
        /// <summary>
        /// A plain file name opens the database in the current folder.
        /// </summary>
        public ISQLiteConnection Create(string address)
        {
            return new SQLiteConnection(Path.GetFullPath(address));
        }
    }

    public sealed class SQLiteConnection : ISQLiteConnection
    {
        private readonly SqliteConnection _connection;

        public SQLiteConnection(string databasePath)
        {
            _connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = databasePath, Pooling = false }.ToString());
            _connection.Open();
        }

        public void CreateTable<T>()
        {
            var map = TableMap.Of(typeof(T));
            // Only creates a missing table. Unlike the CreateTable of sqlite-net, an existing
            // table gains no columns for properties added later.
            Execute("CREATE TABLE IF NOT EXISTS " + Quote(map.Name) + " (" + string.Join(", ", map.Columns.Select(map.Declaration)) + ")");
            foreach (var column in map.Columns.Where(c => c.IsDefined(typeof(IndexedAttribute))))
                Execute("CREATE INDEX IF NOT EXISTS " + Quote(map.Name + "_" + column.Name) + " ON " + Quote(map.Name) + " (" + Quote(column.Name) + ")");
        }

        public IEnumerable<T> Table<T>() where T : new()
        {
            // Runs the query at once and reads every row. In sqlite-net, Table returns a query
            // that runs only when enumerated and can still be filtered in SQL.
            return Query<T>("SELECT * FROM " + Quote(TableMap.Of(typeof(T)).Name));
        }

        public T Find<T>(object primaryKey) where T : new()
        {
            var map = TableMap.Of(typeof(T));
            return Query<T>("SELECT * FROM " + Quote(map.Name) + " WHERE " + Quote(map.Key.Name) + " = ?", primaryKey).FirstOrDefault();
        }

        public int Insert(object obj)
        {
            return Insert(obj, "INSERT");
        }

        public int InsertAll(IEnumerable objects)
        {
            // Each row is inserted on its own, while the InsertAll of sqlite-net wraps them all in
            // one transaction.
            return objects.Cast<object>().Sum(obj => Insert(obj));
        }

        public int InsertOrReplace(object obj)
        {
            return Insert(obj, "INSERT OR REPLACE");
        }

        public int Delete<T>(object primaryKey)
        {
            var map = TableMap.Of(typeof(T));
            // In this stub, a type without [PrimaryKey] fails on the null key, while sqlite-net
            // throws NotSupportedException for it.
            return Execute("DELETE FROM " + Quote(map.Name) + " WHERE " + Quote(map.Key.Name) + " = ?", primaryKey);
        }

        public int DeleteAll<T>()
        {
            return Execute("DELETE FROM " + Quote(TableMap.Of(typeof(T)).Name));
        }

        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            var map = TableMap.Of(typeof(T));
            var result = new List<T>();
            using (var command = Command(sql, args))
            using (var reader = command.ExecuteReader())
            {
                var columns = Enumerable.Range(0, reader.FieldCount)
                    .Select(i => map.Columns.FirstOrDefault(c => c.Name.Equals(reader.GetName(i), StringComparison.OrdinalIgnoreCase))).ToArray();
                while (reader.Read())
                {
                    var row = new T();
                    for (var i = 0; i < columns.Length; i++)
                    {
                        var setter = columns[i] == null ? null : columns[i].GetSetMethod(true);
                        if (setter != null) setter.Invoke(row, new[] { FromDatabase(reader.GetValue(i), columns[i].PropertyType) });
                    }
                    result.Add(row);
                }
            }
            return result;
        }

        public void Dispose()
        {
            _connection.Dispose();
        }

        private int Insert(object obj, string verb)
        {
            var map = TableMap.Of(obj.GetType());
            // The auto-increment key is left out for InsertOrReplace too, so that call always adds
            // a new row. The InsertOrReplace of sqlite-net writes the key and replaces the row
            // that has it.
            var columns = map.Columns.Where(c => !(c == map.Key && map.AutoIncrement)).ToList();
            var count = Execute(verb + " INTO " + Quote(map.Name) + " (" + string.Join(", ", columns.Select(c => Quote(c.Name))) +
                ") VALUES (" + string.Join(", ", columns.Select(c => "?")) + ")", columns.Select(c => c.GetValue(obj)).ToArray());
            if (map.AutoIncrement)
            {
                using (var command = Command("SELECT last_insert_rowid()"))
                    map.Key.GetSetMethod(true).Invoke(obj, new[] { FromDatabase(command.ExecuteScalar(), map.Key.PropertyType) });
            }
            return count;
        }

        private int Execute(string sql, params object[] args)
        {
            using (var command = Command(sql, args)) return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Each "?" becomes a numbered parameter that carries its argument.
        /// </summary>
        private SqliteCommand Command(string sql, params object[] args)
        {
            var command = _connection.CreateCommand();
            var parts = sql.Split('?');
            command.CommandText = parts[0];
            for (var i = 1; i < parts.Length; i++)
            {
                command.CommandText += "$p" + i + parts[i];
                command.Parameters.AddWithValue("$p" + i, ToDatabase(args[i - 1]));
            }
            return command;
        }

        private static object ToDatabase(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is Enum || value is uint) return Convert.ToInt64(value);
            if (value is decimal) return ((decimal)value).ToString(CultureInfo.InvariantCulture);
            if (value is DateTime) return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            return value;
        }

        private static object FromDatabase(object value, Type type)
        {
            if (value == null || value is DBNull) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(value));
            if (type == typeof(bool)) return Convert.ToInt64(value) != 0;
            if (type == typeof(DateTime)) return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }

        /// <summary>
        /// Table name from [Table], else the class name; columns are the public readable properties without
        /// [Ignore]; [PrimaryKey] marks the key.
        /// </summary>
        private sealed class TableMap
        {
            private static readonly Dictionary<Type, TableMap> _maps = new Dictionary<Type, TableMap>();

            public string Name;
            public PropertyInfo[] Columns;
            public PropertyInfo Key;
            public bool AutoIncrement;

            public static TableMap Of(Type type)
            {
                lock (_maps)
                {
                    TableMap map;
                    if (!_maps.TryGetValue(type, out map))
                    {
                        var table = type.GetCustomAttribute<TableAttribute>();
                        map = new TableMap { Name = table != null ? table.Name : type.Name };
                        map.Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                            .Where(p => p.GetGetMethod() != null && !p.IsDefined(typeof(IgnoreAttribute))).ToArray();
                        map.Key = map.Columns.FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute)));
                        map.AutoIncrement = map.Key != null && map.Key.IsDefined(typeof(AutoIncrementAttribute));
                        _maps[type] = map;
                    }
                    return map;
                }
            }

            public string Declaration(PropertyInfo column)
            {
                var type = column.PropertyType;
                // decimal is declared TEXT here and stored as invariant text, while sqlite-net
                // declares it float and stores it as a double.
                var sqlType = type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) ? "TEXT"
                    : type == typeof(float) || type == typeof(double) ? "REAL" : "INTEGER";
                var declaration = Quote(column.Name) + " " + sqlType;
                if (column == Key) declaration += AutoIncrement ? " PRIMARY KEY AUTOINCREMENT" : " PRIMARY KEY";
                return declaration;
            }
        }
    }
}
