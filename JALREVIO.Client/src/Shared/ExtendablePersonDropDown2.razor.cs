using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace JALREVIO.Client.Shared;

/// <summary>
/// Person drop-down with add button for an int person id (e.g. checklist members).
/// </summary>
[Authorize]
public partial class ExtendablePersonDropDown2
{
    [Parameter]
    public int Value { get; set; }

    [Parameter]
    public EventCallback<int> ValueChanged { get; set; }

    [Parameter]
    public List<Person>? Data { get; set; }

    [Parameter]
    public string ValueFieldName { get; set; } = null!;

    [Parameter]
    public bool Disabled { get; set; }
}
