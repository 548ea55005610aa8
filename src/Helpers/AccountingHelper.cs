using SyreRel.API.Entities.AccountingObjects.Basics;

namespace SyreRel.API.Helpers;

public static class AccountingHelper
{
    /// <summary>
    /// Shared subsidiary accounts (null AppId), seeded by ApplicationDbContext.
    /// </summary>
    public const int InventorySubId = 1;
    public const int ConsumedMaterialsCostSubId = 2;

    /// <summary>
    /// The shared subsidiary account an automatic document posts the action to.
    /// </summary>
    public static int GetDefaultActionSubId(AccountingAction action) => action switch
    {
        AccountingAction.WareHouseReleaseDebtor or AccountingAction.WarehouseReleaseDebtor => ConsumedMaterialsCostSubId,
        AccountingAction.WareHouseReleaseCreditor or AccountingAction.WarehouseReleaseCreditor => InventorySubId,
        _ => throw new ArgumentOutOfRangeException(nameof(action))
    };
}
