/*
 * Upserts an ERP delivery notice by its Id and replaces its lines.
 */
using MES.Service.Dto.webApi;
using MES.Service.Modes;

namespace MES.Service.service.BasicData;

public class SalesDeliveryNoticeManager : Repository<SalesDeliveryNotice>
{
    /// <summary>Inserts or updates the notice by the ERP's Id and replaces its lines.</summary>
    public bool Save(SaleDeliveryNotice notice)
    {
        var saved = GetById(notice.Id) == null ? Insert(notice) : Update(notice);
        var details = new SalesDeliveryNoticeDetailManager();
        // Deleting first means a repost leaves only the posted lines; a null list leaves none.
        details.Delete(d => d.Pid == notice.Id);
        foreach (var detail in notice.SalesDeliveryNoticeDetails ?? [])
        {
            detail.Pid = notice.Id;
            saved &= details.Insert(detail);
        }
        return saved;
    }

    /// <summary>
    /// Every notice is saved even after one fails; the result is true only when all were saved.
    /// </summary>
    public bool SaveList(List<SaleDeliveryNotice> notices) => notices.Count(Save) == notices.Count;
}
