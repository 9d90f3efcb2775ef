/*
 * Shows and edits the paying office belonging to the location whose id comes from the URL. On
 * initialization it reads the user's roles to decide between view and edit mode, then loads the
 * paying office DTO plus all departments and persons, and passes them to a PayingOfficeWizard
 * rendered inside a cascading IsLoading value. Submitting saves through the repository and returns
 * to the previous page. Back and cancel both navigate to the previous page, turning a URL that
 * ends in "create" into the matching edit URL for this location.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Security.Claims;

namespace JALREVIO.Client.Pages.PayingOffices;

[Authorize]
[AuthorizeRoles("PayingOfficesRead", "PayingOfficesWrite")]
[Route("/payingoffices/locationedit/{LocationId:int}")]
public class PayingOfficeLocationEdit : BasePageComponent
{
    #region Injection Fields
    [Inject]
    private NavigationManager nav { get; set; } = default!;

    [Inject]
    private ILocationsRepo locRepo { get; set; } = default!;

    [Inject]
    private IPersonsRepo persRepo { get; set; } = default!;

    [Inject]
    private IIdentityRepo identRepo { get; set; } = default!;

    [Inject]
    private IPayingOfficeRepo repo { get; set; } = default!;

    [Inject]
    private AuthenticationStateProvider auth { get; set; } = default!;
    #endregion

    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox MessageBox { get; set; } = default!;

    #region Url Paramters
    [Parameter]
    public int LocationId { get; set; }
    #endregion

    #region State Fields
    /// <summary>
    /// Starts as an empty DTO so the wizard has an object before loading finishes; if loading fails
    /// it stays empty with Id 0, so a later submit would take the Create branch.
    /// </summary>
    private PayingOfficeDTO po = new PayingOfficeDTO();

    /// <summary>
    /// Defaults to true so the form stays read-only until the role check has run.
    /// </summary>
    private bool readOnly = true;

    private List<Department> allDepts = [];
    private List<Person> allPers = [];
    #endregion

    #region Init
    protected override async Task OnInitializedAsync()
    {
        try
        {
            var authstate = await auth.GetAuthenticationStateAsync();
            var user = authstate?.User;
            // Users holding only PayingOfficesRead get the "anzeigen" title and a disabled wizard;
            // only PayingOfficesWrite enables editing.
            readOnly = !user.IsInRole("PayingOfficesWrite");

            po = await repo.GetByLocationId(LocationId);

            // The loading flag is cleared once the paying office itself is loaded, before the
            // department and person lists are fetched.
            IsLoading = false;
            allDepts = await identRepo.GetAllDepartments();
            allPers = await persRepo.GetAll();

        }
        catch (Exception ex)
        {
            // Any failure in the loading sequence ends up here; IsLoading is cleared as well so
            // the page does not stay in its loading state.
            await MessageBox.Show(
            "Die Geschäftsstelle konnte nicht geladen werden.",
            "Fehler");

            IsLoading = false;
        }
    }
    #endregion

    private async Task onValidSubmit()
    {
        try
        {
            // An Id of 0 is treated as a record not stored yet and goes to Create; any other Id,
            // such as 12, goes to Update.
            if (po.Id == 0)
            {
                await repo.Create(po);
            }
            else
            {
                await repo.Update(po);
            }
            
            // Marked unmodified after a successful save and before OnBack, which stops navigation
            // when IsClean is false.
            FormComponent.Form.EditContext.MarkAsUnmodified();
            OnBack();
        }
        catch (Exception ex)
        {
            await MessageBox.Show(
            "Die Änderungen konnten nicht gespeichert werden.",
            "Fehler");
        }
    }

    protected override void OnBack()
    {
        // Unsaved changes keep the user on the page: OnNavigationCancelled is called and no
        // navigation happens.
        if (!IsClean)
        {
            OnNavigationCancelled();
            return;
        }

        var previos = PageHistory.GetPreviousPage();
        if(previos.EndsWith("create"))
        {
            // Removes the six characters of "create" and appends the edit path, e.g.
            // "/payingoffices/create" with LocationId 7 becomes "/payingoffices/edit/7".
            previos = previos.Substring(0, previos.Length - "create".Length) + $"edit/{LocationId}";
        }
        NavManager.NavigateTo(previos);
    }

    protected override void OnCancel()
    {
        // Unlike OnBack, this path has no IsClean check; ForceClean is set before navigating so
        // pending changes are dropped.
        ForceClean = true;
        var previos = PageHistory.GetPreviousPage();
        if (previos.EndsWith("create"))
        {
            previos = previos.Substring(0, previos.Length - "create".Length) + $"edit/{LocationId}";
        }
        NavManager.NavigateTo(previos);
    }


    /// <summary>
    /// Title and Disabled both follow readOnly, and the three callbacks wire the wizard's submit,
    /// cancel and back actions to this page's methods.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Microsoft.AspNetCore.Components.CascadingValue<System.Boolean>>(0);
        __builder.AddAttribute(1, "Value", IsLoading);
        __builder.AddAttribute(2, "Name", "IsLoading");
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<PayingOfficeWizard>(4);
            __builder2.AddAttribute(5, "Title", (global::System.Object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(readOnly ? "Geschäftsstelle anzeigen" : "Geschäftsstelle ändern")));
            __builder2.AddAttribute(6, "Disabled", (global::System.Object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(readOnly)));
            __builder2.AddAttribute(7, "PayingOfficeDTO", (global::System.Object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::JALREVIO.Shared.DTOs.PayingOfficeDTO>(po)));
            __builder2.AddAttribute(8, "AllDepartments", (global::System.Object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.List<JALREVIO.Shared.Entities.Department>>(allDepts)));
            __builder2.AddAttribute(9, "AllPersons", (global::System.Object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.List<JALREVIO.Shared.Entities.Person>>(allPers)));
            __builder2.AddAttribute(10, "OnValidSubmit", (global::System.Object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, onValidSubmit))));
            __builder2.AddAttribute(11, "OnCancel", (global::System.Object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnCancel))));
            __builder2.AddAttribute(12, "OnBack", (global::System.Object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnBack))));
            // Stores the wizard instance in FormComponent, which onValidSubmit uses to reach the
            // form's EditContext.
            __builder2.AddComponentReferenceCapture(13, (__value) => {
        FormComponent = (PayingOfficeWizard)__value;
    }
    );
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}
