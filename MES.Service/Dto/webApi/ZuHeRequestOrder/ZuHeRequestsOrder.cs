namespace MES.Service.Dto.webApi.ZuHeRequestOrder;

/// <summary>The inspections (release numbers) to combine or to release from their combination.</summary>
public class ZuHeRequestsOrder
{
    public List<ComboSingleItem> ComboSingle { get; set; }
}

public class ComboSingleItem
{
    public string RELEASE_NO { get; set; }
}
