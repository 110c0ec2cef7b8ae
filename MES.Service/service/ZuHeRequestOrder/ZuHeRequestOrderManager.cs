/*
 * Sets or clears one shared Zhbs mark on the inspections a request lists by release number; both
 * paths load rows through GetListed, and only combining rejects unknown numbers.
 */
using MES.Service.Dto.webApi.ZuHeRequestOrder;
using MES.Service.Modes;

namespace MES.Service.service.ZuHeRequestOrder;

/// <summary>Combines IQC inspections under one mark (Zhbs) and releases them.</summary>
public class ZuHeRequestOrderManager : Repository<MesQaItemsDetect01>
{
    /// <summary>Gives every listed inspection one new shared mark; an unknown release number changes nothing.</summary>
    public bool SaveZHBS(ZuHeRequestsOrder order)
    {
        var rows = GetListed(order);
        var missing = order.ComboSingle.Select(c => c.RELEASE_NO).Except(rows.Select(r => r.ReleaseNo)).ToList();
        // The check runs before any write, so one unknown number leaves every row unchanged.
        if (missing.Count > 0) throw new Exception("检验单不存在: " + string.Join(",", missing));
        // The timestamp runs to the millisecond, so calls made in different milliseconds get
        // different marks.
        var mark = "ZH" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
        foreach (var row in rows)
        {
            row.Zhbs = mark;
            Update(row);
        }
        return true;
    }

    public bool deleateZHBS(ZuHeRequestsOrder order)
    {
        foreach (var row in GetListed(order))
        {
            row.Zhbs = null;
            Update(row);
        }
        return true;
    }

    private List<MesQaItemsDetect01> GetListed(ZuHeRequestsOrder order)
    {
        var releaseNos = order.ComboSingle.Select(c => c.RELEASE_NO).ToList();
        // A release number listed twice still matches each row once.
        return GetList(r => releaseNos.Contains(r.ReleaseNo));
    }
}
