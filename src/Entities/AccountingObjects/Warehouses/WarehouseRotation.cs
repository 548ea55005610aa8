using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities.AccountingObjects.Warehouses;

/// <summary>
/// Stock count of one warehouse; the two totals below are derived from its material lines.
/// </summary>
public class WarehouseRotation: BaseCenterEntity
{
    public int WarehouseId { set; get; }
    public int UserId { get; set; }
    public DateTime Date { get; set; }

    [MaxLength(1000)]
    public string? Description { set; get; }
    public Warehouse Warehouse { set; get; } = null!;
    /// <summary>
    /// Both derived counts sum this list, so they read 0 when it is empty or not loaded.
    /// </summary>
    public List<WarehouseRotationMaterial> Materials { get; set; } = [];

    /// <summary>
    /// تعداد کسری ها 
    /// کسری انبار عبارتست از تعداد کالا های عاملی که با انبار تحویلی مغایرت داشته باشد.
    /// </summary>
    public decimal DeductionCount => Materials.Sum(x => x.DeductionCount);

    /// <summary>
    /// تعداد اضافه ها
    /// اضافی انبار عبارتست از تعداد کالاهایی که با تعداد عاملی همخوانی نداشته باشد و به نسبت بیشتر باشد.
    /// </summary>
    public decimal AdditionCount => Materials.Sum(x => x.AdditionCount);
}
