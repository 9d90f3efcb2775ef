/*
 * Validates a paying-office DTO in FluentValidation rule sets, one for each form tab plus "All"
 * for the whole record. Each tab rule set has an effect only when DisplayStep equals its tab
 * number, while "All" repeats the tab checks with no condition. Choice-group checks go through
 * CheckChoiceGroup. Within one rule, it fills two lists: error texts for a summary message, and
 * group ids used to flag each Selected field of an unfilled group. Tab 3 and "All" also require
 * remarks on enabled properties whose RemarkType is Always, and cap those remarks at 4000
 * characters.
 */
using FluentValidation;
using FluentValidation.Results;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs;

public class PayingOfficeDTOValidator : AbstractValidator<PayingOfficeDTO> {
    public PayingOfficeDTOValidator() {
        // Because of the When condition, this rule set adds no failures unless the form is on step
        // 0, even when the caller requests it.
        RuleSet("Tab0", () => {
            RuleFor(Q => Q.Description)
                .NotEmpty()
                .MaximumLength(250)
                .WithName("Bezeichnung")
                .When(Q => Q.DisplayStep == 0);
            // Remark may be null or empty; only its length is limited.
            RuleFor(Q => Q.Remark)
                .MaximumLength(4000)
                .WithName("Bemerkung")
                .When(Q => Q.DisplayStep == 0);
        });
        RuleSet("Tab1", () => {
            RuleFor(Q => Q.Properties)
                .Custom((propList, context) => {
                    var model = context.InstanceToValidate;
                    // The lists are created fresh on each invocation, so results from one
                    // validation run never carry into the next.
                    var markModel = new List<string>();
                    var errors = new List<string>();

                    // Each call appends to errors and markModel only when the group exists, its
                    // first member is enabled and none of its members is selected.
                    CheckChoiceGroup("11", "Art der Geschäfsstelle", model, propList, markModel, errors);
                    CheckChoiceGroup("12", "Anzahl Mitarbeitende mit Blickkontakt", model, propList, markModel, errors);
                    CheckChoiceGroup("13", "Anzahl Mitarbeitende mit Blickkontakt", model, propList, markModel, errors);

                    if (errors.Count > 0) {
                        // One summary failure lists every missing group, e.g. "Auswahl fehlt: Art
                        // der Geschäfsstelle" when only group 11 is unfilled.
                        context.AddFailure("Auswahl fehlt: " + string.Join(", ", errors));
                        // Every property that belongs to a flagged group then gets an
                        // empty-message failure on its Selected path. The index matches its
                        // position in Properties, so each option of that group can be highlighted.
                        for (var i = 0; i < propList.Count; i++)
                            if (markModel.Contains(propList[i].ChoiceGroup))
                                context.AddFailure(new ValidationFailure($"Properties[{i}].Selected", ""));
                    }
                })
                .When(Q => Q.DisplayStep == 1);
        });

        RuleSet("Tab2", () => {
            RuleFor(Q => Q.Properties)
                .Custom((propList, context) => {
                    var model = context.InstanceToValidate;
                    var markModel = new List<string>();
                    var errors = new List<string>();

                    // Same pattern as Tab1, applied to groups 21 to 24.
                    CheckChoiceGroup("21", "Art der Kassensicherung", model, propList, markModel, errors);
                    CheckChoiceGroup("22", "Bedienung des Bankautomaten", model, propList, markModel, errors);
                    CheckChoiceGroup("23", "Versorgung des Automaten", model, propList, markModel, errors);
                    CheckChoiceGroup("24", "Versorgung öffentlich / nicht öffentlich", model, propList, markModel, errors);

                    if (errors.Count > 0) {
                        context.AddFailure("Auswahl fehlt: " + string.Join(", ", errors));
                        for (var i = 0; i < propList.Count; i++)
                            if (markModel.Contains(propList[i].ChoiceGroup))
                                context.AddFailure(new ValidationFailure($"Properties[{i}].Selected", ""));
                    }
                })
                .When(Q => Q.DisplayStep == 2);
        });

        RuleSet("Tab3", () => {
            RuleFor(Q => Q.Properties)
                .Custom((propList, context) => {
                    var model = context.InstanceToValidate;
                    var markModel = new List<string>();
                    var errors = new List<string>();

                    CheckChoiceGroup("315", "Ergebnis der Gefährdungsbeurteilung für Münzen", model, propList, markModel, errors);
                    CheckChoiceGroup("316", "Ergebnis der Gefährdungsbeurteilung für sonstige Zahlungsmittel", model, propList, markModel, errors);
                    CheckChoiceGroup("317", "Ergebnis der Gefährdungsbeurteilung für Wertsachen", model, propList, markModel, errors);

                    // Any number of missing remarks is reported as a single summary message, which
                    // is added after the loop.
                    var remarkMissing = false;
                    for (var i = 0; i < propList.Count; i++) {
                        var prop = propList[i];

                        // A remark is required only for Always-type properties that
                        // model.IsEnabled accepts. The failure on the Remark path carries no text
                        // of its own.
                        if (prop.RemarkType == PayingOfficePropertyRemarkTypes.Always && string.IsNullOrEmpty(prop.Remark) && model.IsEnabled(prop)) {
                            context.AddFailure(new ValidationFailure($"Properties[{i}].Remark", ""));
                            remarkMissing = true;
                        }
                        // The length limit applies whether or not the property is enabled.
                        if (prop.RemarkType == PayingOfficePropertyRemarkTypes.Always && !string.IsNullOrEmpty(prop.Remark) && prop.Remark.Length > 4000)
                            context.AddFailure(new ValidationFailure($"Properties[{i}].Remark", "Bitte beschränken Sie sich auf max. 4000 Zeichen"));
                    }

                    // The options of unselected groups 315 to 317 are flagged individually here,
                    // and no "Auswahl fehlt" summary is added for them.
                    if (errors.Count > 0)
                        for (var i = 0; i < propList.Count; i++)
                            if (markModel.Contains(propList[i].ChoiceGroup))
                                context.AddFailure(new ValidationFailure($"Properties[{i}].Selected", ""));

                    if (remarkMissing)
                        context.AddFailure("Es fehlt der Text zu einer oder mehreren Gefährdungsbeurteilungen.");
                })
                .When(Q => Q.DisplayStep == 3);
        });

        // Applies every tab's checks with no DisplayStep condition, so the complete record is
        // checked regardless of the current tab.
        RuleSet("All", () => {
            RuleFor(Q => Q.Description)
                .NotEmpty()
                .MaximumLength(250)
                .WithName("Bezeichnung");
            RuleFor(Q => Q.Remark)
                .MaximumLength(4000)
                .WithName("Bemerkung");
            // Merges the Tab1 and Tab2 group checks into one summary, so a record missing groups
            // 11 and 21 yields "Auswahl fehlt: Art der Geschäfsstelle, Art der Kassensicherung".
            RuleFor(Q => Q.Properties)
                .Custom((propList, context) => {
                    var model = context.InstanceToValidate;
                    var markModel = new List<string>();
                    var errors = new List<string>();

                    CheckChoiceGroup("11", "Art der Geschäfsstelle", model, propList, markModel, errors);
                    CheckChoiceGroup("12", "Anzahl Mitarbeitende mit Blickkontakt", model, propList, markModel, errors);
                    CheckChoiceGroup("13", "Anzahl Mitarbeitende mit Blickkontakt", model, propList, markModel, errors);

                    CheckChoiceGroup("21", "Art der Kassensicherung", model, propList, markModel, errors);
                    CheckChoiceGroup("22", "Bedienung des Bankautomaten", model, propList, markModel, errors);
                    CheckChoiceGroup("23", "Versorgung des Automaten", model, propList, markModel, errors);
                    CheckChoiceGroup("24", "Versorgung öffentlich / nicht öffentlich", model, propList, markModel, errors);

                    if (errors.Count > 0) {
                        context.AddFailure("Auswahl fehlt: " + string.Join(", ", errors));
                        for (var i = 0; i < propList.Count; i++)
                            if (markModel.Contains(propList[i].ChoiceGroup))
                                context.AddFailure(new ValidationFailure($"Properties[{i}].Selected", ""));
                    }
                });
            // A separate rule with its own lists repeats the Tab3 checks, so its flagged groups
            // stay out of the summary above.
            RuleFor(Q => Q.Properties)
                .Custom((propList, context) => {
                    var model = context.InstanceToValidate;
                    var markModel = new List<string>();
                    var errors = new List<string>();

                    CheckChoiceGroup("315", "Ergebnis der Gefährdungsbeurteilung für Münzen", model, propList, markModel, errors);
                    CheckChoiceGroup("316", "Ergebnis der Gefährdungsbeurteilung für sonstige Zahlungsmittel", model, propList, markModel, errors);
                    CheckChoiceGroup("317", "Ergebnis der Gefährdungsbeurteilung für Wertsachen", model, propList, markModel, errors);

                    var remarkMissing = false;
                    for (var i = 0; i < propList.Count; i++) {
                        var prop = propList[i];

                        if (prop.RemarkType == PayingOfficePropertyRemarkTypes.Always && string.IsNullOrEmpty(prop.Remark) && model.IsEnabled(prop)) {
                            context.AddFailure(new ValidationFailure($"Properties[{i}].Remark", ""));
                            remarkMissing = true;
                        }
                        if (prop.RemarkType == PayingOfficePropertyRemarkTypes.Always && !string.IsNullOrEmpty(prop.Remark) && prop.Remark.Length > 4000)
                            context.AddFailure(new ValidationFailure($"Properties[{i}].Remark", "Bitte beschränken Sie sich auf max. 4000 Zeichen"));
                    }

                    if (errors.Count > 0)
                        for (var i = 0; i < propList.Count; i++)
                            if (markModel.Contains(propList[i].ChoiceGroup))
                                context.AddFailure(new ValidationFailure($"Properties[{i}].Selected", ""));

                    if (remarkMissing)
                        context.AddFailure("Es fehlt der Text zu einer oder mehreren Gefährdungsbeurteilungen.");
                });
        });
    }

    /// <summary>
    /// Whether a group is checked at all depends on the first property with that ChoiceGroup; if no
    /// property carries the group, nothing is recorded. The group counts as answered once any
    /// member has Selected set to true.
    /// </summary>
    private static void CheckChoiceGroup(string group, string error, PayingOfficeDTO model, List<PayingOfficePropertyDTO> propList, List<string> markModel, List<string> errors) {
        var item = propList
            .Where(x => x.ChoiceGroup == group)
            .FirstOrDefault();

        // Example: group 22 with two enabled options, neither selected, adds its error text once
        // and adds "22" to markModel once.
        if (item != null && model.IsEnabled(item))
            if (!propList
                .Where(x => x.ChoiceGroup == group)
                .Any(x => x.Selected)) {
                errors.Add(error);
                markModel.Add(group);
            }
    }
}
