/*
 * Plain repository for delivery notice lines; SalesDeliveryNoticeManager replaces them notice by
 * notice.
 */
using MES.Service.Modes.BasicData;

namespace MES.Service.service.BasicData;

public class SalesDeliveryNoticeDetailManager : Repository<SalesDeliveryNoticeDetail>
{
}
