/*
 * Carries one building between the create/edit wizard and the server, together with its validator.
 * The validator has three rule sets that the caller picks: Tab0 for the general-data step, an
 * empty Tab1, and All before saving. Tab0 rules run only when DisplayStep is 0. DisplayStep is
 * never written to or read from JSON, so each side has to set it itself before validating by step.
 */
using System.Text.Json.Serialization;
using FluentValidation;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs;

/// <summary>
/// Building (Gebäude) for the create/edit wizard; mirrors the Location scalars so the maps work
/// both ways.
/// </summary>
public class LocationDTO : IId, IDepartment
{
    public int Id { get; set; }
    public string? Version { get; set; }
    public string? Description { get; set; }
    public string? StreetAddress { get; set; }
    public string? ZipAddress { get; set; }
    public string? CityAddress { get; set; }

    public int? ResponsibleId { get; set; }
    public Person? Responsible { get; set; }

    public int? DepartmentId { get; set; }
    public Department? Department { get; set; }

    public DateTime? LastCheck { get; set; }
    public int? LastChecklistId { get; set; }
    public string? Remark { get; set; }

    public bool HasCashCenter { get; set; }
    public bool HasPayingOffice { get; set; }
    public bool IsPayingOfficeValid { get; set; }
    public DateTime? PayingOfficeLastCheck { get; set; }
    public int? PayingOfficeLastChecklistId { get; set; }

    /// <summary>
    /// A deserialised object has null here, so every Tab0 rule is skipped until the receiving side
    /// sets a value.
    /// </summary>
    [JsonIgnore]
    public int? DisplayStep { get; set; }

    /// <summary>
    /// Both link lists start empty rather than null.
    /// </summary>
    public List<LocationsCategories> LocationsCategories { get; set; } = new();
    public List<LocationsFileEntries> LocationsFileEntries { get; set; } = new();
}

/// <summary>
/// "Tab0" checks the first step (general data) only while it is shown; "Tab1" (paying office step)
/// has no field rules. "All" checks everything before saving.
/// </summary>
public class LocationDTOValidator : AbstractValidator<LocationDTO>
{
    public LocationDTOValidator()
    {
        RuleSet("Tab0", () =>
        {
            // NotEmpty also fails on whitespace-only text, so "  " is rejected; WithName sets the
            // German label used in the messages.
            RuleFor(Q => Q.Description).NotEmpty().MaximumLength(250).WithName("Bezeichnung").When(Q => Q.DisplayStep == 0);
            RuleFor(Q => Q.StreetAddress).MaximumLength(250).WithName("Straße, Hausnr.").When(Q => Q.DisplayStep == 0);
            RuleFor(Q => Q.ZipAddress).MaximumLength(20).WithName("PLZ").When(Q => Q.DisplayStep == 0);
            RuleFor(Q => Q.CityAddress).MaximumLength(250).WithName("Ort").When(Q => Q.DisplayStep == 0);
            RuleFor(Q => Q.Remark).MaximumLength(4000).WithName("Bemerkung").When(Q => Q.DisplayStep == 0);
        });
        // Holds no rules, so validating with Tab1 alone always succeeds.
        RuleSet("Tab1", () => { });
        // Same limits as Tab0 but without the DisplayStep condition; change both sets together.
        RuleSet("All", () =>
        {
            RuleFor(Q => Q.Description).NotEmpty().MaximumLength(250).WithName("Bezeichnung");
            RuleFor(Q => Q.StreetAddress).MaximumLength(250).WithName("Straße, Hausnr.");
            RuleFor(Q => Q.ZipAddress).MaximumLength(20).WithName("PLZ");
            RuleFor(Q => Q.CityAddress).MaximumLength(250).WithName("Ort");
            RuleFor(Q => Q.Remark).MaximumLength(4000).WithName("Bemerkung");
        });
    }
}
