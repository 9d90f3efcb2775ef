/*
 * Empty placeholder class carrying the component namespace's using directives.
 */
using JALREVIO.Server;
using JALREVIO.Server.Services;

namespace JALREVIO.Server.Components;

public class _Imports
{
    protected void Execute()
    {
        
    }
}
