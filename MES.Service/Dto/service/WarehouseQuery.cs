namespace MES.Service.Dto.service;

/// <summary>What the warehouse actions are asked with; Id is an issue slip's Id.</summary>
public class WarehouseQuery
{
    public int? Id { get; set; }
    public string ItemOutNo { get; set; }
    public string TaskNo { get; set; }
    public string Barcode { get; set; }
    public int? Status { get; set; }
    public int? NFlag { get; set; }
    public string UserName { get; set; }
    public int PageIndex { get; set; }
    public int Limit { get; set; }
}
