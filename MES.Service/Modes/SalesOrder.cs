/*
 * Sales order header that SalesOrderManager upserts by Id; its lines point back to it through
 * SalesOrderDetail.Pid.
 */
using SqlSugar;

namespace MES.Service.Modes;

/// <summary>A sales order from the ERP.</summary>
[SugarTable("SALES_ORDER")]
public class SalesOrder
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public string BillNo { get; set; }
    public string CustNo { get; set; }
    public DateTime? BillDate { get; set; }
}
