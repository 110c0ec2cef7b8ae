using MES.Service.Modes;

namespace MES.Service.Dto.service;

/// <summary>An issue slip with its lines.</summary>
public class OutItemDto
{
    public MesInvItemOuts ItemOut { get; set; }
    public List<MesInvItemOutItems> Items { get; set; }
}
