namespace SyreRel.API.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// Whether the text is well-formed base64.
    /// </summary>
    public static bool IsValidBase64(this string value) =>
        Convert.TryFromBase64String(value, new byte[value.Length], out _);
}
