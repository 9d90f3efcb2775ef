/*
 * Kinds of paying-office property; Fixed, value 0, is what an unset Type holds.
 */
namespace JALREVIO.Shared.Entities;
    public enum PayingOfficePropertyTypes
    {
        Fixed, // default
        Choice,
        Option,
        Subitem,
        Text,
        Headline
    }
