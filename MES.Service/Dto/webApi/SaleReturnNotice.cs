using MES.Service.Modes;

namespace MES.Service.Dto.webApi;

/// <summary>A sales return notice, as the ERP posts it.</summary>
public class SaleReturnNotice : SalesReturnNotice
{
}
