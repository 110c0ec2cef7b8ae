using MES.Service.Dto.webApi.QcIssueResult;
using MES.Service.Modes.QcIssueResult;
using MES.Service.util;
using Newtonsoft.Json;

namespace MES.Service.service.QcIssueResult;

/// <summary>The outcome of each IQC issue: its DingTalk approval and the ERP's decision.</summary>
public class QcIssueResultManager : Repository<MesQcIssueResult>
{
    /// <summary>Starts a DingTalk approval of the issue; answers the provider's text, which holds its InstanceId.</summary>
    public string GetProcessNo(GetQcIssueResultDetail detail)
    {
        var form = new
        {
            FormComponentValues = new[]
            {
                new { Name = "检验单号", Value = detail.ReleaseNo },
                new { Name = "物料编码", Value = detail.ItemNo },
                new { Name = "问题描述", Value = detail.IssueDesc }
            }
        };
        return Http.Send(HttpMethod.Post, AppSettings.DingTalkUrl + "processInstances", JsonConvert.SerializeObject(form))
            .EnsureSuccessStatusCode().Text();
    }

    public bool SaveProcessNo(string releaseNo, string instanceId)
    {
        var row = GetByReleaseNo(releaseNo);
        if (row == null) return Insert(new MesQcIssueResult { ReleaseNo = releaseNo, ProcessNo = instanceId });
        row.ProcessNo = instanceId;
        return Update(row);
    }

    /// <summary>Upsert by ReleaseNo: a stored row keeps its Id and ProcessNo and takes the ERP's Result.</summary>
    public bool Save(ErpQcIssueResult result)
    {
        var row = GetByReleaseNo(result.ReleaseNo);
        if (row == null) return Insert(result);
        row.Result = result.Result;
        return Update(row);
    }

    private MesQcIssueResult GetByReleaseNo(string releaseNo) => GetList(r => r.ReleaseNo == releaseNo).FirstOrDefault();
}
