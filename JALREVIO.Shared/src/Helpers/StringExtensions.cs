namespace JALREVIO.Shared.Helpers;

public static class StringExtensions
{
    /// <summary>
    /// Cuts the string to at most maxLength characters; null stays null.
    /// </summary>
    public static string Truncate(this string value, int maxLength)
    {
        if (string.IsNullOrEmpty(value) || value.Length <= maxLength)
            return value;
        return value.Substring(0, maxLength);
    }
}
