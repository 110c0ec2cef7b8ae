using SqlSugar;

namespace MES.Service.Modes;

/// <summary>An IQC inspection, written by another part of the MES; Zhbs is its combination mark.</summary>
[SugarTable("MES_QA_ITEMS_DETECT_01")]
public class MesQaItemsDetect01
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public string ReleaseNo { get; set; }
    public string ItemNo { get; set; }
    public string Zhbs { get; set; }
}
