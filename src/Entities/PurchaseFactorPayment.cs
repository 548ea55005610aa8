/*
 * One payment toward a purchase factor, made through a bank.
 */
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities;

public class PurchaseFactorPayment : BaseEntity
{
    public int BankId { set; get; }
    public int Amount { set; get; }
    /// <summary>
    /// Several payments can share this id, appearing together in the factor's Payments collection.
    /// </summary>
    public int PurchaseFactorId { set; get; }

    public PurchaseFactor PurchaseFactor { get; set; } = null!;
    public Bank Bank { set; get; } = null!;
}
