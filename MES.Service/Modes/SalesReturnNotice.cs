/*
 * A sales return notice carries a single item and quantity with no detail lines;
 * SalesReturnNoticeManager upserts it by the Id the ERP supplies.
 */
using SqlSugar;

namespace MES.Service.Modes;

/// <summary>A sales return notice from the ERP.</summary>
[SugarTable("SALES_RETURN_NOTICE")]
public class SalesReturnNotice
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public string BillNo { get; set; }
    public string CustNo { get; set; }
    public DateTime? BillDate { get; set; }
    public string ItemNo { get; set; }
    public decimal? Qty { get; set; }
}
