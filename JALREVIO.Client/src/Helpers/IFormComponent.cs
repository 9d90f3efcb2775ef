/*
 * Lets a component expose its EditForm so other code can read or replace it.
 */
using Microsoft.AspNetCore.Components.Forms;

namespace JALREVIO.Client.Helpers;

public interface IFormComponent
{
    EditForm Form { get; set; }
}
