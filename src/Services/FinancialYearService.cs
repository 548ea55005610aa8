/*
 * Returns the id of the app's active financial year. If none exists, it creates and saves a new
 * active year covering the current Persian calendar year. The start and end are built as Persian
 * date strings and then converted to Gregorian dates.
 */
using DNTPersianUtils.Core;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace SyreRel.API.Services;

public class FinancialYearService : IFinancialYearService
{
    private readonly IRepository<AccountingFinancialYear> repo;

    public FinancialYearService(IRepository<AccountingFinancialYear> repo)
    {
        this.repo = repo;
    }

    public async ValueTask<int> GetCurrentFinancialYear(int appId)
    {
        // If several active years exist, an arbitrary one is taken, because the query has no
        // ordering.
        var fyear = await repo.QueryAsNoTracking.Where(x => x.AppId == appId && x.IsActive)
            .FirstOrDefaultAsync();

        if (fyear is not null)
            return fyear.Id;

        var financialYear = DNTPersianUtils.Core.PersianCulture.GetPersianYear(DateTime.Now.Date, true);
        var startDateShamsi = $"{financialYear}/01/01";
        var endDateShamsi = $"{financialYear}/12/29";
        // When the library's leap-year check on today's date is true, the year ends on day 30 of
        // month 12 instead of day 29.
        if (DNTPersianUtils.Core.DateTimeUtils.IsLeapYear(DateTime.Now))
        {
            endDateShamsi = $"{financialYear}/12/30";
        }

        var startDate = PersianDateTimeUtils.ToGregorianDateTime(startDateShamsi);
        var endDate = PersianDateTimeUtils.ToGregorianDateTime(endDateShamsi);

        // The converted dates are nullable, and .Value throws if a conversion failed.
        fyear = new AccountingFinancialYear()
        {
            AppId = appId,
            Title = $"سال {financialYear}",
            StartDate = startDate.Value,
            EndDate = endDate.Value,
            IsActive = true,
        };

        // Saves immediately so the returned Id is the one assigned on save.
        await repo.AddAsync(fyear, saveNow: true);
        return fyear.Id;
    }
}
