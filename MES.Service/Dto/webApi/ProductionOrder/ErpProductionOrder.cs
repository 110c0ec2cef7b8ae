using MES.Service.Modes.ProductionOrder;

namespace MES.Service.Dto.webApi.ProductionOrder;

/// <summary>A production order, as the ERP posts it.</summary>
public class ErpProductionOrder : MesProductionOrder
{
}
