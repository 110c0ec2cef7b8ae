using MES.Service.Modes;

namespace MES.Service.service;

public class WomdaaManager : Repository<Womdaa>
{
    /// <summary>The debugging twin of Update.</summary>
    public bool TestUpdate(Womdaa data) => Update(data);
}
