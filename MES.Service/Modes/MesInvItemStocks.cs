using SqlSugar;

namespace MES.Service.Modes;

/// <summary>A barcode in stock, written by the receiving side of the MES.</summary>
[SugarTable("MES_INV_ITEM_STOCKS")]
public class MesInvItemStocks
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public string ItemBarcode { get; set; }
    public string ItemNo { get; set; }
    public decimal? Quantity { get; set; }
}
