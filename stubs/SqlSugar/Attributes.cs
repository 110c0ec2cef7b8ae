// Replaces the SqlSugar ORM package, which is not served here: only the members this project calls.
namespace SqlSugar;

/// <summary>The table an entity is stored in.</summary>
[AttributeUsage(AttributeTargets.Class)]
public class SugarTable : Attribute
{
    public SugarTable(string tableName) { TableName = tableName; }

    public string TableName { get; }
}

/// <summary>How a property is stored: as the key, as an identity, or not at all.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class SugarColumn : Attribute
{
    public bool IsPrimaryKey { get; set; }
    public bool IsIdentity { get; set; }
    public bool IsIgnore { get; set; }
}

public enum DbType
{
    Sqlite
}

public class ConnectionConfig
{
    public string ConnectionString { get; set; }
    public DbType DbType { get; set; }
}
