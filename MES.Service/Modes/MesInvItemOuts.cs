using SqlSugar;

namespace MES.Service.Modes;

/// <summary>A warehouse issue slip: Status 0 new, 1 audited; NFlag 1 once pushed to the ERP.</summary>
[SugarTable("MES_INV_ITEM_OUTS")]
public class MesInvItemOuts
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public string ItemOutNo { get; set; }
    public string TaskNo { get; set; }
    public int? Status { get; set; }
    public int? NFlag { get; set; }
    public string CreateBy { get; set; }
}
