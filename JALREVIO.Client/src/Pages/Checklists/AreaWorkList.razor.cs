/*
 * Code-behind for an authorized-only component that receives a checkpoint collection and a
 * parameterless callback from its parent.
 */
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;

namespace JALREVIO.Client.Pages.Checklists;

[Authorize]
public partial class AreaWorkList
{
    [Parameter] public ICollection<Checkpoint> ItemList { get; set; }
    [Parameter] public EventCallback OnSwitchAreaItem { get; set; }
}
