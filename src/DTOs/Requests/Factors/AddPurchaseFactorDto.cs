/*
 * Defines the request body for a purchase factor, with its warehouse, date, payment records and
 * one line per material priced by sub-unit.
 */
using SyreRel.API.Common;
using SyreRel.API.Entities;

namespace SyreRel.Api.DTOs.Requests.Factors;

/// <summary>
/// فاکتور خرید
/// </summary>
public class AddPurchaseFactorDto
{
    public string? Description { get; set; }
    public PurchaseFactorType FactorType { get; set; }
    public DateTime PurchaseDate { get; set; }
    public int WareHouseId { get; set; }
    /// <summary>
    /// This field is nullable and sits beside FactorType, whose WarehouseRotation value marks a
    /// stock-taking factor.
    /// </summary>
    public int? WarehouseRotationId { get; set; }
    public List<PurchaseFactorPayment> Payments { get; set; } = [];
    public List<PurchaseFactorDetailDto> PurchaseFactorDetails { get; set; } = [];
}

public class PurchaseFactorDetailDto
{
    public int MaterialId { get; set; }
    /// <summary>
    /// The count is decimal, so fractional sub-units are allowed, while the prices and discount
    /// below are whole long amounts.
    /// </summary>
    public decimal SubUnitCount { get; set; }
    public long SubUnitPurchasePrice { get; set; }
    public long SubUnitSalePrice { get; set; }
    public long Discount { get; set; }
    public DateTime ExpirationDate { get; set; }
}
