using SqlSugar;

namespace MES.Service.Modes;

/// <summary>A work order: Daa001 order no, Daa002 item no, Daa003 quantity.</summary>
[SugarTable("WOMDAA")]
public class Womdaa
{
    [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
    public int Id { get; set; }
    public string Daa001 { get; set; }
    public string Daa002 { get; set; }
    public decimal? Daa003 { get; set; }
}
