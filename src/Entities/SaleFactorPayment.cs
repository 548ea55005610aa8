/*
 * One bank payment toward a sale factor; the bank is carried only as an id, with no Bank
 * navigation.
 */
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities;

public class SaleFactorPayment : BaseEntity
{
    public int BankId { set; get; }
    public int Amount { set; get; }
    public int SaleFactorId { set; get; }

    public SaleFactor SaleFactor { get; set; } = null!;
}
