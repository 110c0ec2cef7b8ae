/*
 * Maps a sales delivery notice header, posted by the ERP, to SALES_DELIVERY_NOTICE.
 */
using SqlSugar;

namespace MES.Service.Modes;

/// <summary>A sales delivery notice from the ERP.</summary>
[SugarTable("SALES_DELIVERY_NOTICE")]
public class SalesDeliveryNotice
{
    /// <summary>
    /// InitTables creates this key as INTEGER PRIMARY KEY AUTOINCREMENT.
    /// </summary>
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public string BillNo { get; set; }
    public string CustNo { get; set; }
    public DateTime? BillDate { get; set; }
}
