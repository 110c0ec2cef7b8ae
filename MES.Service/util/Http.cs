using System.Text;

namespace MES.Service.util;

/// <summary>The calls this service makes to the outside servers (ERP, DingTalk, PLM).</summary>
public static class Http
{
    private static readonly HttpClient Client = new HttpClient();

    public static HttpResponseMessage Send(HttpMethod method, string url, string json = null) =>
        Client.Send(new HttpRequestMessage(method, url)
        {
            Content = json == null ? null : new StringContent(json, Encoding.UTF8, "application/json")
        });

    public static string Text(this HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;
}
