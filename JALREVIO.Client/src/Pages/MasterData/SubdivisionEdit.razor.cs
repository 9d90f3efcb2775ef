/*
 * Page for changing an existing subdivision: the route supplies SubdivisionId, OnInitializedAsync
 * loads that entry from the subdivisions repository, and SubdivisionForm edits it in place. A
 * valid submit sends the same object to Update, clears the form's modified state through the
 * captured FormComponent and goes back through the inherited OnBack. IsLoading is cascaded to the
 * form tree under the name IsLoading, and cancel and back are passed on to the inherited handlers.
 */
using JALREVIO.Client.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Pages.MasterData
{
    /// <summary>
    /// Both attributes apply, so the user must be signed in and hold the MasterdataWrite role.
    /// </summary>
    [Authorize]
    [Authorize(Roles = "MasterdataWrite")]
    [Route("/subdivisions/edit/{SubdivisionId:int}")]
    public class SubdivisionEdit : BasePageComponent
    {
        #region ... Component Parameter ................................................

        [CascadingParameter(Name = "MessageBox")]
        protected IMessageBox MessageBox {  get; set; }

        /// <summary>
        /// Bound from the route; the int constraint means only URLs with an integer segment match
        /// this page, for example subdivisions/edit/7 sets it to 7.
        /// </summary>
        [Parameter]
        public int SubdivisionId { get; set; }

        #endregion

        #region ... Interface Blazor-Lifecycle-Methods ...................................

        /// <summary>
        /// Loads the entry for the route id once; while the call runs, the form shows the empty
        /// Subdivision from the field initializer.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // If this throws, subdivision stays the empty instance, the catch shows a message
                // and clears IsLoading, and the form then shows that empty entry.
                subdivision = await repo.GetById( SubdivisionId );
                IsLoading = false;
            }
            catch (Exception ex)
            {
                await MessageBox.Show("Der Eintrag konnte nicht erstellt werden.", "Fehler");
                IsLoading = false;
            }
        }

        #endregion

        #region ... Injected components ..................................................

        [Inject] private NavigationManager nav { get; set; }
        [Inject] private ISubdivisionsRepo repo { get; set; }

        #endregion

        #region ... privates Members .....................................................

        /// <summary>
        /// Initialized so the form has a non-null model on the render before the load finishes.
        /// </summary>
        private Subdivision subdivision = new Subdivision();

        #endregion

        #region ... Event handling .......................................................

        /// <summary>
        /// Runs only after the form's validation passes; the form edited this same object, so
        /// Update sends the user's changes.
        /// </summary>
        private async Task onValidSubmit()
        {
            try
            {
                await repo.Update(subdivision);
                // Clearing the modified state after the update means the edit context no longer
                // reports the saved values as changed when OnBack leaves the page.
                FormComponent.Form.EditContext.MarkAsUnmodified();
                OnBack();
            }
            catch (Exception ex)
            {
                // A failed update skips the later steps, so the page and the user's edits remain.
                await MessageBox.Show("Der Eintrag konnte nicht gespeichert werden.", "Fehler");
            }
        }

        #endregion

        #region ... Rendering ............................................................

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Passes the current IsLoading value down as a cascade named IsLoading.
            builder.OpenComponent<CascadingValue<bool>>(0);
            builder.AddComponentParameter(1, "Value", IsLoading);
            builder.AddComponentParameter(2, "Name", "IsLoading");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SubdivisionForm>(4);
                content.AddComponentParameter(5, "Title", "Eintrag für Teilbegehung ändern");
                content.AddComponentParameter(6, "Subdivision", subdivision);
                content.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create(this, onValidSubmit));
                content.AddComponentParameter(8, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
                content.AddComponentParameter(9, "OnBack", EventCallback.Factory.Create(this, OnBack));
                // Captures the rendered form so onValidSubmit can reach its EditContext.
                content.AddComponentReferenceCapture(10, value => FormComponent = (SubdivisionForm)value);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion
    }
}
