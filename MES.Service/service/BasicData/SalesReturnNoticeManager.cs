/*
 * Upserts ERP sales return notices by their Id.
 */
using MES.Service.Dto.webApi;
using MES.Service.Modes;

namespace MES.Service.service.BasicData;

public class SalesReturnNoticeManager : Repository<SalesReturnNotice>
{
    /// <summary>Inserts or updates by the ERP's Id.</summary>
    public bool Save(SaleReturnNotice notice) => GetById(notice.Id) == null ? Insert(notice) : Update(notice);

    /// <summary>
    /// Each notice is saved even after a failure; the result is true only when all were saved.
    /// </summary>
    public bool SaveList(List<SaleReturnNotice> notices) => notices.Count(Save) == notices.Count;
}
