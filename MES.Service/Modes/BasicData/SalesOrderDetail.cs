using SqlSugar;

namespace MES.Service.Modes.BasicData;

/// <summary>A line of a sales order; Pid is the order's Id.</summary>
[SugarTable("SALES_ORDER_DETAIL")]
public class SalesOrderDetail
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public int? Pid { get; set; }
    public string ItemNo { get; set; }
    public decimal? Qty { get; set; }
}
