/*
 * Stores each outgoing HTTP call with its answer text. Send sets Result and DealWith to the same
 * value, and ResetUpdate or SetError can later change them.
 */
using SqlSugar;

namespace MES.Service.Modes;

/// <summary>The log of every ERP call and ERP push; Result 1 success, DealWith 1 dealt with.</summary>
[SugarTable("MESSAGE_CENTER")]
public class MessageCenter
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public decimal Id { get; set; }
    /// <summary>
    /// Set only on a resend, to the Id of the message that is sent again.
    /// </summary>
    public decimal? Pid { get; set; }
    public string TableName { get; set; }
    public string Url { get; set; }
    public string Method { get; set; }
    public string Data { get; set; }
    public short? Status { get; set; }
    public short? Result { get; set; }
    public short? DealWith { get; set; }
    public string ResultData { get; set; }
    public string CreateBy { get; set; }
    public DateTime? CreateDate { get; set; }

    /// <summary>
    /// These are paging inputs for GetPushFailedPage and are never stored.
    /// </summary>
    [SugarColumn(IsIgnore = true)]
    public int PageIndex { get; set; }
    [SugarColumn(IsIgnore = true)]
    public int Limit { get; set; }
}
