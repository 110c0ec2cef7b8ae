namespace MES.Service.Dto.webApi.QcIssueResult;

/// <summary>An IQC issue to start a DingTalk approval for; the front end sends the strings URL-encoded.</summary>
public class GetQcIssueResultDetail
{
    public string ReleaseNo { get; set; }
    public string ItemNo { get; set; }
    public string IssueDesc { get; set; }
}
