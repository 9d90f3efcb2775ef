using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace JALREVIO.Client.Pages.MasterData;

/// <summary>
/// Page for creating a new person
/// </summary>
[Authorize]
[Authorize(Roles = "MasterdataWrite")]
[Route("/persons/create")]
public class PersonCreate : BasePageComponent
{
  /// <summary>
  /// Messagebox
  /// </summary>
  [CascadingParameter(Name = "MessageBox")]
  protected IMessageBox MessageBox { get; set; } = null!;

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
  /// Injected Interface for direct access to the backend identity repository
  /// </summary>
  [Inject]
  IIdentityRepo identRepo { get; set; } = null!;

  /// <summary>
  /// Injected Interface for direct access to the backend member roles repository
  /// </summary>
  [Inject]
  IMemberRolesRepo rolesRepo { get; set; } = null!;

  /// <summary>
  /// Person to be added
  /// </summary>
  private Person pers = new Person();
  /// <summary>
  /// Start empty so the form receives non-null lists before loading finishes.
  /// </summary>
  List<Department> allDepts = new();
  List<MemberRole> allRoles = new();

  /// <summary>
  /// Loads all necessary data
  /// </summary>
  protected override async Task OnInitializedAsync()
  {
    try
    {
      pers = new Person();
      // Loaded one after another. If the roles call fails, departments already loaded stay and
      // roles stay empty.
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
  /// Handles the PersonForm's OnValidSubmit by saving the new person
  /// </summary>
  private async Task onValidSubmit()
  {
    try
    {
      await repo.Create(pers);
      // Marked unmodified only after Create succeeded, so the edit context no longer reports
      // changes when OnBack leaves. On failure the edits stay marked.
      FormComponent.Form.EditContext!.MarkAsUnmodified();
      OnBack();
    }
    catch (Exception)
    {
      await MessageBox.Show("Die Person konnte nicht gespeichert werden.", "Fehler");
    }
  }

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
      formBuilder.AddComponentParameter(5, "Title", "Neue Person");
      // The form edits this same instance, which onValidSubmit then sends to Create.
      formBuilder.AddComponentParameter(6, "Person", pers);
      formBuilder.AddComponentParameter(7, "AllDepartments", (IEnumerable<Department>)allDepts);
      formBuilder.AddComponentParameter(8, "AllMemberRoles", allRoles);
      formBuilder.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create(this, onValidSubmit));
      formBuilder.AddComponentParameter(10, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
      formBuilder.AddComponentParameter(11, "OnBack", EventCallback.Factory.Create(this, OnBack));
      // Captured so onValidSubmit can reach the form's EditContext.
      formBuilder.AddComponentReferenceCapture(12, value => FormComponent = (PersonForm)value);
      formBuilder.CloseComponent();
    }));
    builder.CloseComponent();
  }
}
