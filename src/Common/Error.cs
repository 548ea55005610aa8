/*
 * Immutable error record holding only a message, plus one shared None instance.
 */
namespace SyreRel.API.Common;

public sealed record Error(string Message)
{
    public static readonly Error None = new(string.Empty);
}
