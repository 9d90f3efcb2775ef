using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace JALREVIO.Client.Shared;

/// <summary>
/// Password input for @bind-Value on a string; ValueExpression is passed on, so the enclosing
/// form's validation sees the field.
/// </summary>
[Authorize]
public partial class EditPassword
{
    [Parameter]
    public string? Value { get; set; }

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public Expression<Func<string>>? ValueExpression { get; set; }

    [Parameter]
    public string? Style { get; set; }
}
