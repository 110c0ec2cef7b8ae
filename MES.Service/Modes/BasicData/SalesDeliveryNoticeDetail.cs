using SqlSugar;

namespace MES.Service.Modes.BasicData;

/// <summary>A line of a sales delivery notice; Pid is the notice's Id.</summary>
[SugarTable("SALES_DELIVERY_NOTICE_DETAIL")]
public class SalesDeliveryNoticeDetail
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public int? Pid { get; set; }
    public string ItemNo { get; set; }
    public decimal? Qty { get; set; }
}
