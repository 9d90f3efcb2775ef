using System.ComponentModel;
using System.Reflection;

namespace JALREVIO.Shared.Helpers;

public static class EnumDescriptionExtension
{
    /// <summary>
    /// Gives the [Description] text of the member, or its name when it has none. A null value
    /// (nullable enum) gives "".
    /// </summary>
    public static string GetDescription(this Enum? value)
    {
        if (value is null)
            return "";
        var name = value.ToString();
        var field = value.GetType().GetField(name);
        return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? name;
    }
}
