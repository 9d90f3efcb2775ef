/*
 * Renders one step of the location wizard: a title row with a paying-office button, then two
 * switches bound directly to the cascaded LocationDTO. The paying-office switch writes
 * HasPayingOffice. The cash-center switch writes HasCashCenter and is only usable while a paying
 * office is set. Every switch change also raises OnStepDataChange. The button either shows the
 * paying office or submits and switches, depending on Disabled, through two separate callbacks
 * supplied by the parent.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace JALREVIO.Client.Pages.Location
{
    [Authorize]
    public class LocationWizardDetails : ComponentBase
    {
        /// <summary>
        /// Scoped-CSS attribute name added, with no value, to every element this component renders.
        /// Without it, the component's isolated style rules would not match these elements.
        /// </summary>
        private const string CssScope = "b-4178c5vy4p";

        [Parameter] public string Title { get; set; }
        [Parameter] public EventCallback OnStepDataChange { get; set; }
        [Parameter] public EventCallback OnSubmitAndSwitch { get; set; }
        [Parameter] public EventCallback OnShowPayingOffice { get; set; }
        /// <summary>
        /// When true, the step is read-only: both switches are locked and the button offers viewing
        /// instead of editing.
        /// </summary>
        [Parameter] public bool Disabled { get; set; }

        /// <summary>
        /// Must be supplied by an ancestor; rendering dereferences it directly.
        /// </summary>
        [CascadingParameter(Name = "LocationDTO")] public LocationDTO LocationDTO { get; set; }

        private List<PayingOfficePropertyDTO> stepProperties = new();


        protected override void OnParametersSet()
        {
        }

        /// <summary>
        /// The switch value is ignored here. The DTO is updated by the switch's ValueChanged
        /// handler, so this only tells the parent that step data changed.
        /// </summary>
        private void onSwitch(bool? value)
        {
            OnStepDataChange.InvokeAsync();
        }

        /// <summary>
        /// Read-only mode only displays the paying office. Editable mode lets the parent submit the
        /// current step and switch to the paying-office step.
        /// </summary>
        private void onEditClick()
        {
            if (Disabled)
            {
                OnShowPayingOffice.InvokeAsync();
            }
            else
            {
                OnSubmitAndSwitch.InvokeAsync();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Title with button for the paying office
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-sm-12 mb-3 d-flex justify-content-between align-items-center this-step-title");
            builder.AddAttribute(5, CssScope);
            builder.AddContent(6, Title);
            builder.OpenComponent<RadzenButton>(8);
            // The label follows the same Disabled test as onEditClick, so the text matches the
            // action taken.
            builder.AddComponentParameter(9, "Text", Disabled ? "GS anzeigen" : "GS Bearbeiten");
            builder.AddComponentParameter(10, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(11, "ButtonStyle", ButtonStyle.Secondary);
            // The button is unusable until the location has a paying office, whatever the value of
            // Disabled.
            builder.AddComponentParameter(12, "Disabled", !LocationDTO.HasPayingOffice);
            builder.AddComponentParameter(13, "class", "ms-2");
            builder.AddComponentParameter(14, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onEditClick));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Paying office switch
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "row");
            builder.AddAttribute(18, CssScope);
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "col-sm-auto ms-2 d-flex");
            builder.AddAttribute(21, CssScope);
            builder.OpenComponent<RadzenSwitch>(22);
            builder.AddComponentParameter(23, "Disabled", Disabled);
            // Change and ValueChanged are both wired. ValueChanged stores the new value in the DTO
            // and Change notifies the parent.
            builder.AddComponentParameter(24, "Change", EventCallback.Factory.Create<bool>(this, (bool args) => onSwitch(args)));
            builder.AddComponentParameter(25, "Value", LocationDTO.HasPayingOffice);
            // Writes straight into the shared cascaded DTO, so the parent sees the change without
            // copying.
            builder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { LocationDTO.HasPayingOffice = value; }));
            builder.AddComponentParameter(27, "ValueExpression", (Expression<Func<bool>>)(() => LocationDTO.HasPayingOffice));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "col");
            builder.AddAttribute(31, CssScope);
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "d-flex justify-content-between");
            builder.AddAttribute(34, CssScope);
            builder.OpenComponent<TextWithGlossary>(35);
            builder.AddComponentParameter(36, "Text", "Geschäftsstelle mit Bargeldverkehr");
            builder.CloseComponent();
            builder.OpenElement(38, "div");
            // The incomplete-data note is hidden unless a paying office is set and its data is
            // invalid. For example, HasPayingOffice true with IsPayingOfficeValid false shows the
            // italic note, while HasPayingOffice false hides it regardless of validity.
            builder.AddAttribute(39, "class", "col " + (!LocationDTO.HasPayingOffice || LocationDTO.IsPayingOfficeValid ? "d-none" : "fst-italic"));
            builder.AddAttribute(40, CssScope);
            builder.AddMarkupContent(41, " - die Daten zur Geschäftsstelle sind noch unvollständig");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Cash center switch
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "row");
            builder.AddAttribute(45, CssScope);
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "col-sm-auto ms-2 d-flex");
            builder.AddAttribute(48, CssScope);
            builder.OpenComponent<RadzenSwitch>(49);
            // The cash center can only be toggled while a paying office exists. Switching the
            // paying office off leaves HasCashCenter as it is here; the switch just becomes
            // locked.
            builder.AddComponentParameter(50, "Disabled", Disabled || !LocationDTO.HasPayingOffice);
            builder.AddComponentParameter(51, "Change", EventCallback.Factory.Create<bool>(this, (bool args) => onSwitch(args)));
            builder.AddComponentParameter(52, "Value", LocationDTO.HasCashCenter);
            builder.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { LocationDTO.HasCashCenter = value; }));
            builder.AddComponentParameter(54, "ValueExpression", (Expression<Func<bool>>)(() => LocationDTO.HasCashCenter));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "col");
            builder.AddAttribute(58, CssScope);
            builder.OpenComponent<TextWithGlossary>(59);
            builder.AddComponentParameter(60, "Text", "Hauptkasse / Cash Center vorhanden");
            // Greys out the cash-center label under the same condition that locks its switch
            // through HasPayingOffice.
            builder.AddComponentParameter(61, "Class", !LocationDTO.HasPayingOffice ? "this-disabled" : "");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
