using MES.Service.util;

namespace ConsoleApp1;

/// <summary>Requests to the PLM document service.</summary>
public class WarehouseDownloadDoc
{
    /// <summary>The body that the PLM answers to <paramref name="action"/> for <paramref name="id"/>; a non-2xx answer throws.</summary>
    public Stream SendRequest(string action, string id) =>
        Http.Send(HttpMethod.Post, AppSettings.PlmUrl + action + "?id=" + Uri.EscapeDataString(id))
            .EnsureSuccessStatusCode().Content.ReadAsStream();
}
