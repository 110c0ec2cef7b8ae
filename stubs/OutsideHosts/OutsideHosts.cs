// Stand-in for the outside servers this MES talks to, none of which can be had here: the ERP (/erp/),
// the DingTalk workflow service (/dingtalk/) and the PLM document service (/plm/, files from the folder
// of the setting PlmFiles, default plm-files).
namespace OutsideHosts;

public static class OutsideHost
{
    public static void Main(string[] args) => Build("http://localhost:10055", args).Run();

    /// <summary>The stand-in, listening on <paramref name="url"/>.</summary>
    public static WebApplication Build(string url, params string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseUrls(url);
        builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
        var app = builder.Build();
        var files = app.Configuration["PlmFiles"] ?? "plm-files";

        app.MapPost("/erp/{**path}", () => new { status = 0, message = "OK" });
        app.MapPost("/dingtalk/processInstances", () => new { InstanceId = Guid.NewGuid().ToString("N") });
        app.Map("/plm/RetrieveDrawings", (string id) => Directory.Exists(files)
            ? Directory.GetFiles(files, id + "*").Select(Path.GetFileName).Select(name => new { FileId = name, FileName = name })
            : []);
        app.Map("/plm/Download", (string id) =>
        {
            var path = Path.Combine(files, Path.GetFileName(id));
            return File.Exists(path) ? Results.Bytes(File.ReadAllBytes(path), "application/octet-stream") : Results.NotFound();
        });
        return app;
    }
}
