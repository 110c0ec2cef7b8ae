namespace MES.Service.util;

/// <summary>The AppSettings section of appsettings.json, filled by the start.</summary>
public static class AppSettings
{
    public static string DataBaseConn { get; set; }
    public static string ErpUrl { get; set; }
    public static string DingTalkUrl { get; set; }
    public static string PlmUrl { get; set; }
    public static string IqcImageDirectory { get; set; }
}
