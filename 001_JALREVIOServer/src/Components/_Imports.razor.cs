using JALREVIO.Server;
using JALREVIO.Server.Services;
using JALREVIO.Shared.Data;
using JALREVIO.Shared.Data.Dsgvo;
using JALREVIO.Shared.Models;

namespace JALREVIO.Server.Components;

/// <summary>
/// Empty placeholder; it holds no logic.
/// </summary>
public class _Imports
{
    protected void Execute()
    {
        
    }
}
