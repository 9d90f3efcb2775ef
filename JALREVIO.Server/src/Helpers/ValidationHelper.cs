/*
 * Runs a FluentValidation validator with the "All" rule set plus every rule outside a rule set,
 * returning the validity and the failures.
 */
using FluentValidation;
using FluentValidation.Results;

namespace JALREVIO.Server.Helpers;

public static class ValidationHelper
{
    public static bool TryValidate<T>(IValidator<T> validator, T item, out List<ValidationFailure> errors)
    {
        var ctx = ValidationContext<T>.CreateWithOptions(item, (x) => x.IncludeRuleSets("All").IncludeRulesNotInRuleSet());
        var result = validator.Validate(ctx);
        if (!result.IsValid)
        {
            errors = result.Errors;
        }
        else
        {
            // A valid item hands back a new empty list, so callers can enumerate errors without a
            // null check.
            errors = new List<ValidationFailure>();
        }
        return result.IsValid;
    }
}
