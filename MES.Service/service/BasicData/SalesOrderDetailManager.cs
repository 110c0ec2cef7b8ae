/*
 * Plain repository for sales order lines, which SalesOrderManager replaces order by order.
 */
using MES.Service.Modes.BasicData;

namespace MES.Service.service.BasicData;

public class SalesOrderDetailManager : Repository<SalesOrderDetail>
{
}
