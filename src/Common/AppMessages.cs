/*
 * Keeps Persian user-facing message texts as constants; ReachingUserCreationLimit has a {0} slot
 * that needs a string.Format argument.
 */
namespace SyreRel.API.Common;

public class AppMessages
{
    public const string Create = "اطلاعات با موفقیت ثبت گردید";
    public const string Edit = "اطلاعات با موفقیت ویرایش گردید";
    public const string Delete = "اطلاعات با موفقیت حذف گردید";
    public const string ReachingUserCreationLimit = "مرکز [{0}] به حد مجاز افزودن کاربر سیستم رسیده است برای افزودن کاربران بیشتر لایسنس خود را ارتقا دهید";
}
