/*
 * Declares an empty class marked with Authorize whose Execute method does nothing.
 */
using Microsoft.AspNetCore.Authorization;

namespace JALREVIO.Client;


[Authorize()]
public class _Imports
{
    protected void Execute()
    {
    }
}
