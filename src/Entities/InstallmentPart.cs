/*
 * One dated portion of an installment, holding its amount and an optional accounting document.
 */
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities
{
    public class InstallmentPart : BaseEntity//قسط
    {
        public int InstallmentId { get; set; }
        public int? AccountDocumentId { get; set; }
        public DateTime DueDate { get; set; }
        public long Amount { get; set; }
        /// <summary>
        /// Nullable; a part with no PaidDate has no payment date recorded.
        /// </summary>
        public DateTime? PaidDate { get; set; }
        public AccountDocument? AccountDocument { get; set; }
        public Installment Installment { get; set; } = null!;
    }
}
