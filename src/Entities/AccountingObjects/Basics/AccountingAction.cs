namespace SyreRel.API.Entities.AccountingObjects.Basics;

/// <summary>
/// The actions that post automatic documents to the shared accounts (see AccountingHelper).
/// </summary>
public enum AccountingAction
{
    WareHouseReleaseDebtor = 1,
    WareHouseReleaseCreditor = 2,
    WarehouseReleaseDebtor = 3,
    WarehouseReleaseCreditor = 4
}
