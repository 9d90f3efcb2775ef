/*
 * Shows a Radzen drop-down of Subdivision entries bound to a nullable id. For users in the
 * MasterdataWrite role, it adds a button that opens a SubdivisionForm dialog for creating a new
 * entry. The parent owns the selection: a pick goes through onChange to ValueChanged and then to
 * the EditContext field named by ValueFieldName. A saved entry is inserted at the head of the
 * parent's Data list and selected the same way. OnParametersSetAsync clears the shouldRender flag
 * when no parameter changed, and the handlers set it again where a change must show.
 */
using System.Linq.Expressions;
using JALREVIO.Client.Pages.MasterData;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System.ComponentModel.DataAnnotations;

namespace JALREVIO.Client.Shared;

[Authorize]
public class ExtendableSubdivisionDropDown : ComponentBase
{
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox MessageBox { get; set; } = default!;

    [CascadingParameter]
    private EditContext? FormEditContext { get; set; }

    [Parameter]
    public int? Value { get; set; }

    [Parameter]
    public EventCallback<int?> ValueChanged { get; set; }

    [Parameter]
    public List<Subdivision>? Data { get; set; }

    [Parameter]
    public string ValueFieldName { get; set; } = null!;

    [Parameter]
    public bool Disabled { get; set; }

    private Subdivision item = new Subdivision();
    private int? currValue;
    private bool currDisabled;
    private List<Subdivision>? currData;
    private bool shouldRender = true;
    private RadzenDropDown<int?> dropDown = default!;

    protected override Task OnParametersSetAsync()
    {
        // Renders again only when the parent passes a different Value, Disabled or Data, so
        // unrelated parent re-renders leave the open drop-down and its filter alone.
        shouldRender = (Value != currValue || Disabled != currDisabled || !ReferenceEquals(Data, currData));
        // Stored after the comparison so the next parameter set is measured against them; e.g.
        // Disabled going from false to true gives true. Data is compared by reference, so items
        // added to the same list do not count as a change.
        currValue = Value;
        currDisabled = Disabled;
        currData = Data;
        return base.OnParametersSetAsync();
    }

    protected override bool ShouldRender()
    {
        return shouldRender;
    }

    /// <summary>
    /// The boxed value is null after a clear, so the cast yields an int? either way. The Change
    /// callback has this component as receiver, so a re-render follows, and the flag lets it
    /// through.
    /// </summary>
    async Task onChange(object value)
    {
        shouldRender = true;
        await ValueChanged.InvokeAsync((int?)value);
        // Field builds an identifier on the EditContext's model, so ValueFieldName must name a
        // member of that model; with no name or no EditContext, nothing is notified.
        if (!string.IsNullOrEmpty(ValueFieldName))
            FormEditContext?.NotifyFieldChanged(FormEditContext.Field(ValueFieldName));
    }

    [Inject]
    DialogService dlg { get; set; } = default!;
    [Inject]
    IIdentityRepo identityRepo { get; set; } = default!;
    [Inject]
    ISubdivisionsRepo repo { get; set; } = default!;

    async Task onAddClick()
    {
        // A fresh entity per click keeps values from a cancelled or failed dialog out of the next
        // one; the form edits this instance and onValidSubmit saves it.
        item = new Subdivision();
        var result = await dlg.OpenAsync<SubdivisionForm>("Katalog erweitern",
            new Dictionary<string, object>()
            {
                {nameof(SubdivisionForm.Title), "Neue Funktion"},
                {nameof(SubdivisionForm.IsDialog), true},
                {nameof(SubdivisionForm.Subdivision), item},
                {nameof(SubdivisionForm.OnValidSubmit), onValidSubmit},
                {nameof(SubdivisionForm.OnCancel), onCancelWrapper},
                {nameof(SubdivisionForm.OnBack), onCancelWrapper},
            }, new DialogOptions { Width = "700px", Height = "530px" });
    }

    /// <summary>
    /// A property, so each read builds a new callback without a receiver, whose invocation does not
    /// itself re-render this component. The async Action cannot be awaited by its invoker, so
    /// errors are caught inside.
    /// </summary>
    EventCallback onValidSubmit => new EventCallback(null, new Action(async () =>
    {
        try
        {
            shouldRender = true;
            var created = await repo.Create(item);
            dlg.Close();
            // Goes to the top of the list the parent passed; the reference stays the same, so the
            // parameter comparison sees no Data change, which is why shouldRender is set first.
            Data!.Insert(0, created);
            Value = created.Id;
            await ValueChanged.InvokeAsync(created.Id);
            // Runs after the parent has stored the new id, as in onChange, so validation of the
            // named field sees it.
            if (!string.IsNullOrEmpty(ValueFieldName))
                FormEditContext?.NotifyFieldChanged(FormEditContext.Field(ValueFieldName));
        }
        catch (Exception)
        {
            await MessageBox.Show("Der Katalogeintrag konnte nicht gespeichert werden.", "Fehler");
            dlg.Close();
        }
    }));

    /// <summary>
    /// Turns the parameterless onCancel into an EventCallback, shared by Cancel and Back.
    /// </summary>
    EventCallback onCancelWrapper => new EventCallback(null, new Action(() =>
    {
        onCancel();
    }));

    private void onCancel()
    {
        dlg.Close();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "jalrevio-extendable-dropdown");
        builder.AddAttribute(2, "Style", "width:100%; display: flex;");

        // Refers to this component's own Value, not to the parent's model field, which is why that
        // field is notified by name.
        Expression<Func<int?>> valueExpression = () => Value;
        builder.OpenComponent<RadzenDropDown<int?>>(3);
        builder.AddComponentParameter(4, "Data", Data);
        builder.AddComponentParameter(5, "TextProperty", "Description");
        builder.AddComponentParameter(6, "ValueProperty", "Id");
        builder.AddComponentParameter(7, "AllowClear", true);
        builder.AddComponentParameter(8, "AllowFiltering", true);
        builder.AddComponentParameter(9, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
        builder.AddComponentParameter(10, "Change", EventCallback.Factory.Create<object>(this, onChange));
        builder.AddComponentParameter(11, "Style", "flex: 1;");
        builder.AddComponentParameter(12, "Disabled", Disabled);
        builder.AddComponentParameter(13, "Value", Value);
        builder.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<int?>(this, newValue => Value = newValue));
        builder.AddComponentParameter(15, "ValueExpression", valueExpression);
        builder.AddComponentReferenceCapture(16, reference => dropDown = (RadzenDropDown<int?>)reference);
        builder.CloseComponent();

        // Shown only to MasterdataWrite users by the AuthorizeView below, and hidden while
        // Disabled.
        RenderFragment<AuthenticationState> addButton = context => childBuilder =>
        {
            childBuilder.OpenComponent<RadzenButton>(21);
            childBuilder.AddComponentParameter(22, "Icon", "note_add");
            childBuilder.AddComponentParameter(23, "ButtonStyle", ButtonStyle.Light);
            childBuilder.AddComponentParameter(24, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onAddClick));
            childBuilder.AddComponentParameter(25, "Visible", !Disabled);
            childBuilder.CloseComponent();
        };

        builder.OpenComponent<AuthorizeView>(18);
        builder.AddComponentParameter(19, "Roles", "MasterdataWrite");
        builder.AddAttribute(20, "ChildContent", addButton);
        builder.CloseComponent();

        builder.CloseElement();
    }
}
