using SqlSugar;

namespace MES.Service.Modes.ProductionOrder;

/// <summary>A production order from the ERP; Status 1 means its picking is approved.</summary>
[SugarTable("MES_PRODUCTION_ORDER")]
public class MesProductionOrder
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public string TaskNo { get; set; }
    public string ItemNo { get; set; }
    public decimal? TaskQty { get; set; }
    public int? Status { get; set; }
}
