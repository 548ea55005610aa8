using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.DTOs.Requests
{
    /// <summary>
    /// درخواست پایه پاسخ با صفحه بندی
    /// </summary>
    public record BaseSyreRelPagingRequest : BaseSyreRelRequest
    {
        /// <summary>
        /// شماره صفحه
        /// </summary>
        public int? PageNumber { get; set; } = 1;
        /// <summary>
        /// تعداد رکورد در هر صفحه
        /// </summary>
        public int? PageSize { get; set; } = 50;
    }
}
