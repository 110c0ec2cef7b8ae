using MES.Service.util;
using SqlSugar;

namespace MES.Service.service;

/// <summary>The rows of <typeparamref name="T"/>'s table in the database that AppSettings.DataBaseConn names.</summary>
public class Repository<T> : SimpleClient<T> where T : class, new()
{
    public Repository() : base(new SqlSugarClient(new ConnectionConfig
    {
        ConnectionString = AppSettings.DataBaseConn,
        DbType = DbType.Sqlite
    }))
    {
    }
}
