using MES.Service.Modes;
using MES.Service.Modes.BasicData;

namespace MES.Service.Dto.webApi;

/// <summary>A sales order with its lines, as the ERP posts it.</summary>
public class SalesOrders : SalesOrder
{
    public List<SalesOrderDetail> SalesOrderDetails { get; set; }
}
