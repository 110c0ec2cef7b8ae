// Replaces the SqlSugar ORM package, which is not served here: only the members this project calls.
using System.Linq.Expressions;

namespace SqlSugar;

/// <summary>The rows of one table, mapped from <typeparamref name="T"/>; a derived type is stored as T.</summary>
public class SimpleClient<T> where T : class, new()
{
    private static readonly TableMap Table = TableMap.Of(typeof(T));

    public SimpleClient(SqlSugarClient context) { Context = context; }

    public SqlSugarClient Context { get; }

    public List<T> GetList() => Query("", []);

    /// <summary>
    /// Reads every row and filters in memory, whereas SqlSugar turns the expression into a SQL
    /// WHERE clause.
    /// </summary>
    public List<T> GetList(Expression<Func<T, bool>> whereExpression) =>
        GetList().Where(whereExpression.Compile()).ToList();

    public T GetById(object id) => Query($" WHERE \"{Table.Key.Name}\" = @p0", [id]).FirstOrDefault();

    /// <summary>
    /// A nonzero identity key is stored as given. SqlSugar instead leaves identity columns out of
    /// an insert, so there a row never keeps an Id supplied by the ERP.
    /// </summary>
    public bool Insert(T insertObj) => Context.Run(InsertSql(insertObj, out var values), values,
        command => command.ExecuteNonQuery()) > 0;

    public int InsertReturnIdentity(T insertObj) => Context.Run(InsertSql(insertObj, out var values) + "; SELECT last_insert_rowid()",
        values, command => Convert.ToInt32(command.ExecuteScalar()));

    public bool Update(T updateObj)
    {
        var columns = Table.Columns.Where(c => c != Table.Key).ToList();
        var set = string.Join(", ", columns.Select((c, i) => $"\"{c.Name}\" = @p{i}"));
        var values = columns.Select(c => c.GetValue(updateObj)).Append(Table.Key.GetValue(updateObj));
        return Context.Run($"UPDATE \"{Table.Name}\" SET {set} WHERE \"{Table.Key.Name}\" = @p{columns.Count}", values,
            command => command.ExecuteNonQuery()) > 0;
    }

    public bool DeleteByIds(object[] ids)
    {
        var list = string.Join(", ", ids.Select((_, i) => "@p" + i));
        return Context.Run($"DELETE FROM \"{Table.Name}\" WHERE \"{Table.Key.Name}\" IN ({list})", ids,
            command => command.ExecuteNonQuery()) > 0;
    }

    public bool Delete(Expression<Func<T, bool>> whereExpression) =>
        DeleteByIds(GetList(whereExpression).Select(Table.Key.GetValue).ToArray());

    private List<T> Query(string where, object[] values) => Context.Run($"SELECT * FROM \"{Table.Name}\"" + where, values, command =>
    {
        var rows = new List<T>();
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            var row = new T();
            Table.Columns.ForEach(c => c.SetValue(row, TableMap.Read(reader, c)));
            rows.Add(row);
        }
        return rows;
    });

    /// <summary>An identity key that is 0 or null is left out, so the database gives one.</summary>
    private static string InsertSql(T row, out List<object> values)
    {
        var columns = Table.Columns.Where(c => c != Table.Key || !Table.IsIdentity || Convert.ToDecimal(c.GetValue(row) ?? 0) != 0).ToList();
        values = columns.Select(c => c.GetValue(row)).ToList();
        return $"INSERT INTO \"{Table.Name}\" ({string.Join(", ", columns.Select(c => $"\"{c.Name}\""))}) " +
               $"VALUES ({string.Join(", ", columns.Select((_, i) => "@p" + i))})";
    }
}
