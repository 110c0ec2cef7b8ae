using MES.Service.Modes;
using MES.Service.Modes.BasicData;

namespace MES.Service.Dto.webApi;

/// <summary>A sales delivery notice with its lines, as the ERP posts it.</summary>
public class SaleDeliveryNotice : SalesDeliveryNotice
{
    public List<SalesDeliveryNoticeDetail> SalesDeliveryNoticeDetails { get; set; }
}
