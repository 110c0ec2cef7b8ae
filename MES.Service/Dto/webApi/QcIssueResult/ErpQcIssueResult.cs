using MES.Service.Modes.QcIssueResult;

namespace MES.Service.Dto.webApi.QcIssueResult;

/// <summary>The ERP's decision on an IQC issue.</summary>
public class ErpQcIssueResult : MesQcIssueResult
{
}
