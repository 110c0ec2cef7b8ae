/*
 * One row per barcode that ScanCode books onto an issue slip; ItemOutId is the slip's Id, and
 * Quantity is the barcode's whole stock quantity.
 */
using SqlSugar;

namespace MES.Service.Modes;

/// <summary>A barcode scanned onto an issue slip.</summary>
[SugarTable("MES_INV_ITEM_OUT_C_DETAILS")]
public class MesInvItemOutCDetails
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public int? ItemOutId { get; set; }
    public string ItemBarcode { get; set; }
    public string ItemNo { get; set; }
    public decimal? Quantity { get; set; }
}
