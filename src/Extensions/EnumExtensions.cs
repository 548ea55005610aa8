using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace SyreRel.API.Extensions;

public static class EnumExtensions
{
    /// <summary>
    /// The Display name of the member, else its code name; an empty string for null.
    /// </summary>
    public static string GetDisplayName(this Enum? value)
    {
        if (value is null)
            return string.Empty;
        var name = value.ToString();
        return value.GetType().GetField(name)?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? name;
    }
}
