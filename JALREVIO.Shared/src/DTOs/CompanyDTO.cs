/*
 * Carries a company record for editing, with address parts, responsible person, department,
 * categories, included areas and file entries, and validates it. All rules sit in the "All" rule
 * set, so they run only when that set is requested.
 */
using System.Text.Json.Serialization;
using FluentValidation;
using JALREVIO.Shared.Entities;

/// <summary>
/// Represents the Dtos for Companies
/// </summary>

namespace JALREVIO.Shared.DTOs
{
  /// <summary>
  /// Represents the DTO for viewing a Company record
  /// </summary>
  public class CompanyDTO : IId, IDepartment
  {
    #region "public properties"
    public int Id { get; set; }
    public string? Description { get; set; }
    public string? StreetAddress { get; set; }
    public string? ZipAddress { get; set; }
    public string? CityAddress { get; set; }
    /// <summary>
    /// Address is a separate field with no rule; nothing here builds it from the street, zip and
    /// city parts.
    /// </summary>
    public string? Address { get; set; }
    public int? ResponsibleId { get; set; }
    public Person? Responsible { get; set; }
    public string? ResponsibleDescription { get; set; }
    public int? DepartmentId { get; set; }
    public Department? Department { get; set; }
    public string? DepartmentDescription { get; set; }
    public DateTime? LastCheck { get; set; }
    public string? Remark { get; set; }
    /// <summary>
    /// Excluded from JSON and not read by the validator below.
    /// </summary>
    [JsonIgnore]
    public int? DisplayStep { get; set; }
    public List<CompaniesCategories> CompaniesCategories { get; set; } = new();
    public List<IncludedAreaDTO> IncludedAreas { get; set; } = new();
    public List<CompaniesFileEntries> CompaniesFileEntries { get; set; } = new();

    #endregion
  }
  public class CompanyDTOValidator : AbstractValidator<CompanyDTO>
  {
    public CompanyDTOValidator()
    {
    RuleSet("All", () =>
      {
        // Description must be non-empty and at most 250 characters; the other fields only have
        // length limits, such as 20 for the zip code, so they may be empty.
        RuleFor(Q => Q.Description).NotEmpty().MaximumLength(250).WithName("Bezeichnung");
        RuleFor(Q => Q.StreetAddress).MaximumLength(250).WithName("Straße, Hausnr.");
        RuleFor(Q => Q.ZipAddress).MaximumLength(20).WithName("PLZ");
        RuleFor(Q => Q.CityAddress).MaximumLength(250).WithName("Ort");
        RuleFor(Q => Q.Remark).MaximumLength(4000).WithName("Bemerkung");
        });
    }
  }
}
