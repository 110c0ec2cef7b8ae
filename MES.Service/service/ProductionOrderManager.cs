using MES.Service.Dto.webApi.ProductionOrder;
using MES.Service.Modes.ProductionOrder;
using MES.Service.util;

namespace MES.Service.service;

/// <summary>The production orders that the ERP posts.</summary>
public class ProductionOrderManager : Repository<MesProductionOrder>
{
    /// <summary>Inserts or updates by the ERP's Id.</summary>
    public bool Save(ErpProductionOrder order) => GetById(order.Id) == null ? Insert(order) : Update(order);

    public bool SaveList(List<ErpProductionOrder> orders) => orders.Count(Save) == orders.Count;

    /// <summary>The text that <paramref name="imageUrl"/> answers to a GET.</summary>
    public string GetProductionDetail(string imageUrl) => Http.Send(HttpMethod.Get, imageUrl).Text();
}
