// Replaces the SqlSugar ORM package, which is not served here: only the members this project calls,
// backed by SQLite through Microsoft.Data.Sqlite. Every value goes into SQL as a parameter.
using System.Globalization;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace SqlSugar;

public class SqlSugarClient
{
    public SqlSugarClient(ConnectionConfig config)
    {
        Config = config;
        CodeFirst = new CodeFirstProvider(this);
    }

    public ConnectionConfig Config { get; }
    public CodeFirstProvider CodeFirst { get; }

    /// <summary>Runs <paramref name="sql"/> with the values as @p0, @p1, ... on a connection of its own.</summary>
    internal TResult Run<TResult>(string sql, IEnumerable<object> values, Func<SqliteCommand, TResult> run)
    {
        using var connection = new SqliteConnection(Config.ConnectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var value in values)
            command.Parameters.AddWithValue("@p" + command.Parameters.Count, value ?? DBNull.Value);
        return run(command);
    }
}

public class CodeFirstProvider
{
    private readonly SqlSugarClient client;

    internal CodeFirstProvider(SqlSugarClient client) { this.client = client; }

    /// <summary>Creates the table of each entity type that does not have one yet.</summary>
    public void InitTables(params Type[] entityTypes)
    {
        foreach (var table in entityTypes.Select(TableMap.Of))
        {
            var columns = table.Columns.Select(c => $"\"{c.Name}\" " + (c != table.Key ? SqlType(c.PropertyType)
                : table.IsIdentity ? "INTEGER PRIMARY KEY AUTOINCREMENT" : SqlType(c.PropertyType) + " PRIMARY KEY"));
            client.Run($"CREATE TABLE IF NOT EXISTS \"{table.Name}\" ({string.Join(", ", columns)})", [],
                command => command.ExecuteNonQuery());
        }
    }

    private static string SqlType(Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(int) || type == typeof(long) || type == typeof(short)) return "INTEGER";
        return type == typeof(decimal) || type == typeof(double) ? "NUMERIC" : "TEXT";
    }
}

/// <summary>An entity type's table: its name, its columns and its key.</summary>
internal class TableMap
{
    public string Name;
    public List<PropertyInfo> Columns;
    public PropertyInfo Key;
    public bool IsIdentity;

    public static TableMap Of(Type type)
    {
        var columns = type.GetProperties().Where(p => p.CanWrite && p.GetCustomAttribute<SugarColumn>()?.IsIgnore != true).ToList();
        var key = columns.First(p => p.GetCustomAttribute<SugarColumn>()?.IsPrimaryKey == true);
        return new TableMap
        {
            Name = type.GetCustomAttribute<SugarTable>()?.TableName ?? type.Name,
            Columns = columns,
            Key = key,
            IsIdentity = key.GetCustomAttribute<SugarColumn>().IsIdentity
        };
    }

    public static object Read(SqliteDataReader reader, PropertyInfo column)
    {
        var value = reader[column.Name];
        if (value is DBNull) return null;
        var type = Nullable.GetUnderlyingType(column.PropertyType) ?? column.PropertyType;
        return type == typeof(DateTime)
            ? DateTime.Parse((string)value, CultureInfo.InvariantCulture)
            : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
