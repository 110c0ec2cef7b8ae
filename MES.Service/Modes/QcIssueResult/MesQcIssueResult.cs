using SqlSugar;

namespace MES.Service.Modes.QcIssueResult;

/// <summary>The outcome of an IQC issue: ProcessNo is the DingTalk approval, Result the ERP's decision.</summary>
[SugarTable("MES_QCISSUE_RESULT")]
public class MesQcIssueResult
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public string ReleaseNo { get; set; }
    public string ProcessNo { get; set; }
    public string Result { get; set; }
}
