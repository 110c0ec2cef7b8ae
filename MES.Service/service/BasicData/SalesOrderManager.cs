/*
 * Upserts an ERP sales order by its Id and replaces its lines.
 */
using MES.Service.Dto.webApi;
using MES.Service.Modes;

namespace MES.Service.service.BasicData;

public class SalesOrderManager : Repository<SalesOrder>
{
    /// <summary>Inserts or updates the order by the ERP's Id and replaces its lines.</summary>
    public bool Save(SalesOrders order)
    {
        var saved = GetById(order.Id) == null ? Insert(order) : Update(order);
        var details = new SalesOrderDetailManager();
        // Old lines go first, so a repost leaves only the posted ones; a null list leaves none.
        details.Delete(d => d.Pid == order.Id);
        foreach (var detail in order.SalesOrderDetails ?? [])
        {
            detail.Pid = order.Id;
            saved &= details.Insert(detail);
        }
        return saved;
    }

    /// <summary>
    /// Every order is saved even after a failure; an empty list gives true.
    /// </summary>
    public bool SaveList(List<SalesOrders> orders) => orders.Count(Save) == orders.Count;
}
