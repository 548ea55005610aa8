using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
/// فاکتور
/// </summary>
public class Tax : BaseAppEntity
{
    /// <summary>
    /// شماره شمارنده مالیاتی
    /// </summary>
    public int Counter { set; get; }

    /// <summary>
    /// سیریال پیگیری داخلی نرم افزار
    /// </summary>
    [MaxLength(500)]
    public string? AppGeneratedId { set; get; }

    /// <summary>
    /// سیریال فاکتور دریافت شده از سامانه مودیان
    /// </summary>
    [MaxLength(500)]
    public string? Uid { set; get; }

    /// <summary>
    /// شماره مرجع فاکتور به جز فاکتور های اصلاحیه می‌باشد که مرجع آن‌ها فاکتور های قبل است همگی شماره و سریال استفاده شده در فاکتور خودشان را دارند.
    /// </summary>
    [MaxLength(500)]
    public string? ReferenceNumber { set; get; }

    /// <summary>
    /// دیتای ارسال شده به سامانه مودیان
    /// </summary>
    [MaxLength(2000)]
    public string? Data { set; get; }
    /// <summary>
    /// آیدی صورتحساب مالیاتی مربوط به این فاکتور
    /// </summary>
    [MaxLength(1000)]
    public string? TaxId { set; get; }
}
