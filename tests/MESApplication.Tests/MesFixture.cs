/*
 * Starts the outside host on a free loopback port and the program in memory through
 * WebApplicationFactory. Its settings point the database, the outside services and the image
 * folder into one temp folder. xUnit creates one fixture for the "mes" collection and disposes it
 * when those tests end. The helpers build on each other. Post sends JSON, Answer asserts a 2xx and
 * parses the ResponseResult, Data then requires status 0 and returns tbBillList, and Refused
 * requires status 1.
 */
using System.Text;
using MES.Service.util;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OutsideHosts;
using Xunit;

namespace MESApplication.Tests;

/// <summary>
/// The program on a fresh SQLite file, with the ERP, DingTalk and PLM stand-in started on a free port,
/// shared by every test; requests go through HTTP.
/// </summary>
public class MesFixture : IDisposable
{
    /// <summary>
    /// Every file the tests write, including the SQLite database, lives under this folder. Dispose
    /// deletes it with everything inside.
    /// </summary>
    public readonly string Folder = Directory.CreateTempSubdirectory("mes-tests").FullName;
    public readonly string OutsideUrl;
    private readonly WebApplication outside;
    private readonly WebApplicationFactory<Program> factory;
    public readonly HttpClient Client;

    public MesFixture()
    {
        // The PLM folder is created before its path is handed to the outside host.
        Directory.CreateDirectory(PlmFiles);
        // Port 0 makes the OS pick a free port. The real address can only be read from Urls once
        // StartAsync has finished.
        outside = OutsideHost.Build("http://127.0.0.1:0", "--PlmFiles=" + PlmFiles);
        outside.StartAsync().Wait();
        // The trailing slash lets callers append "erp/", "plm/" and the like directly.
        OutsideUrl = outside.Urls.First() + "/";
        // UseSetting overrides these AppSettings keys before the program's host is built. The
        // program therefore uses this run's database file and calls the local outside host.
        factory = new WebApplicationFactory<Program>().WithWebHostBuilder(web => web
            .UseSetting("AppSettings:DataBaseConn", "Data Source=" + Path.Combine(Folder, "mes.db"))
            .UseSetting("AppSettings:ErpUrl", OutsideUrl + "erp/")
            .UseSetting("AppSettings:DingTalkUrl", OutsideUrl + "dingtalk/")
            .UseSetting("AppSettings:PlmUrl", OutsideUrl + "plm/")
            .UseSetting("AppSettings:IqcImageDirectory", IqcImages));
        Client = factory.CreateClient();
    }

    public string PlmFiles => Path.Combine(Folder, "plm");
    public string IqcImages => Path.Combine(Folder, "iqc") + Path.DirectorySeparatorChar;

    /// <summary>
    /// A null body is sent as {}, so every request carries a JSON object.
    /// </summary>
    public Task<HttpResponseMessage> Post(string path, object body = null) =>
        Client.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body ?? new { }), Encoding.UTF8, "application/json"));

    /// <summary>The ResponseResult that <paramref name="path"/> answers.</summary>
    public async Task<JObject> Answer(string path, object body = null)
    {
        var response = await Post(path, body);
        Assert.True(response.IsSuccessStatusCode, path + ": " + response.StatusCode);
        return JObject.Parse(await response.Content.ReadAsStringAsync());
    }

    /// <summary>The tbBillList of a successful answer.</summary>
    public async Task<JToken> Data(string path, object body = null)
    {
        var answer = await Answer(path, body);
        // Status 0 is success. The message goes into the failure text so a refused call shows its
        // reason.
        Assert.True((int)answer["status"] == 0, path + ": " + answer["message"]);
        return answer["data"]["tbBillList"];
    }

    /// <summary>The message of an answer with status 1.</summary>
    public async Task<string> Refused(string path, object body = null)
    {
        var answer = await Answer(path, body);
        Assert.Equal(1, (int)answer["status"]);
        return (string)answer["message"];
    }

    /// <summary>Points the ERP setting at a port where nothing listens, for the length of <paramref name="run"/>.</summary>
    public async Task WithErpDown(Func<Task> run)
    {
        // Changes the static AppSettings.ErpUrl, which the running program reads, for every
        // request made while run is in progress. The finally block restores it even when run
        // throws.
        var erpUrl = AppSettings.ErpUrl;
        AppSettings.ErpUrl = NothingListens + "erp/";
        try { await run(); }
        finally { AppSettings.ErpUrl = erpUrl; }
    }

    public static string NothingListens
    {
        get
        {
            // Binding port 0 and stopping at once frees a port the OS just chose, so a URL on it
            // is very likely unanswered. Every read of the property picks a new port.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}/";
        }
    }

    /// <summary>
    /// Tears down in reverse order of use: client, program, outside host, and then the folder with
    /// the database.
    /// </summary>
    public void Dispose()
    {
        Client.Dispose();
        factory.Dispose();
        outside.StopAsync().Wait();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// Test classes marked [Collection("mes")] share the one MesFixture, and xUnit does not run them in
/// parallel with each other.
/// </summary>
[CollectionDefinition("mes")]
public class MesCollection : ICollectionFixture<MesFixture>
{
}
