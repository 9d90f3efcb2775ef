using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace JALREVIO.Client.Pages.MasterData;

/// <summary>
/// Page for editing a person
/// </summary>
[Authorize]
[Authorize(Roles = "MasterdataWrite")]
[Route("/persons/edit/{PersId:int}")]
public class PersonEdit : BasePageComponent
{
  /// <summary>
  /// Injected NavigationManager
  /// </summary>
  [Inject]
  private NavigationManager nav { get; set; } = null!;

  /// <summary>
  /// Injected Interface for direct access to the backend persons repository
  /// </summary>
  [Inject]
  IPersonsRepo repo { get; set; } = null!;

  /// <summary>
  /// Supplies the department list offered in the form.
  /// </summary>
  [Inject]
  IIdentityRepo identRepo { get; set; } = null!;

  /// <summary>
  /// Injected Interface for direct access to the backend member roles repository
  /// </summary>
  [Inject]
  IMemberRolesRepo rolesRepo { get; set; } = null!;

  /// <summary>
  /// Person to be edited
  /// </summary>
  private Person pers = new Person();
  private List<Department> allDepts = new List<Department>();
  private List<MemberRole> allRoles = new List<MemberRole>();

  /// <summary>
  /// Loads all necessary data
  /// </summary>
  protected override async Task OnInitializedAsync()
  {
    try
    {
      // PersId comes from the route, and the :int constraint means only integer segments reach
      // this page. The person loads first, so if that call fails no lists are fetched.
      pers = await repo.GetById(PersId);
      allDepts = await identRepo.GetAllDepartments();
      allRoles = await rolesRepo.GetAll();

      // Cleared on both paths so the cascaded loading state ends even after an error.
      IsLoading = false;
    }
    catch (Exception)
    {
      await MessageBox.Show("Die Person konnte nicht erstellt werden.", "Fehler");
      IsLoading = false;
    }
  }

  /// <summary>
  /// Handles the PersonForm's OnValidSubmit by saving the changed person
  /// </summary>
  private async Task onValidSubmit()
  {
    try
    {
      await repo.Update(pers);
      // Marked unmodified only after Update succeeded, so the edit context no longer reports
      // changes when OnBack leaves.
      FormComponent.Form.EditContext!.MarkAsUnmodified();
      OnBack();
    }
    catch (Exception)
    {
      await MessageBox.Show("Die Person konnte nicht gespeichert werden.", "Fehler");
    }
  }

  /// <summary>
  /// Messagebox
  /// </summary>
  [CascadingParameter(Name = "MessageBox")]
  protected IMessageBox MessageBox { get; set; } = null!;

  /// <summary>
  /// Passed in the URL to identify the person to edit
  /// </summary>
  [Parameter] public int PersId { get; set; }

  /// <summary>
  /// Builds the page: the person form inside a cascading loading state
  /// </summary>
  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenComponent<CascadingValue<bool>>(0);
    builder.AddComponentParameter(1, "Value", IsLoading);
    // The form must take this cascade by the name IsLoading.
    builder.AddComponentParameter(2, "Name", "IsLoading");
    builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(formBuilder =>
    {
      formBuilder.OpenComponent<PersonForm>(4);
      formBuilder.AddComponentParameter(5, "Title", "Person ändern");
      // The instance from GetById is edited in place by the form and sent to Update as is.
      formBuilder.AddComponentParameter(6, "Person", pers);
      formBuilder.AddComponentParameter(7, "AllDepartments", (IEnumerable<Department>)allDepts);
      formBuilder.AddComponentParameter(8, "AllMemberRoles", allRoles);
      formBuilder.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create(this, onValidSubmit));
      formBuilder.AddComponentParameter(10, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
      formBuilder.AddComponentParameter(11, "OnBack", EventCallback.Factory.Create(this, OnBack));
      formBuilder.AddComponentReferenceCapture(12, value => FormComponent = (PersonForm)value);
      formBuilder.CloseComponent();
    }));
    builder.CloseComponent();
  }
}
