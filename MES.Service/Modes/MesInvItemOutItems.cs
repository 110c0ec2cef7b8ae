using SqlSugar;

namespace MES.Service.Modes;

/// <summary>A line of an issue slip: Quantity to issue, ScanQty scanned so far.</summary>
[SugarTable("MES_INV_ITEM_OUT_ITEMS")]
public class MesInvItemOutItems
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public int? ItemOutId { get; set; }
    public string ItemNo { get; set; }
    public decimal? Quantity { get; set; }
    public decimal? ScanQty { get; set; }
}
