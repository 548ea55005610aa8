namespace SyreRel.API.Extensions;

public static class MoneyExtensions
{
    /// <summary>
    /// Money is whole: the nearest whole number, halves away from zero (307.5 gives 308).
    /// </summary>
    public static long ToRoundMoney(this decimal value) =>
        (long)Math.Round(value, MidpointRounding.AwayFromZero);
}
