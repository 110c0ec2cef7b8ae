using ConsoleApp1;
using Newtonsoft.Json.Linq;

namespace MES.Service.service.PLM;

/// <summary>The drawings of the PLM document service.</summary>
public class PLMManager
{
    /// <summary>The drawings of an item, as the PLM lists them.</summary>
    public JArray RetrieveDrawings(string itemNo)
    {
        using var reader = new StreamReader(new WarehouseDownloadDoc().SendRequest("RetrieveDrawings", itemNo));
        return JArray.Parse(reader.ReadToEnd());
    }
}
