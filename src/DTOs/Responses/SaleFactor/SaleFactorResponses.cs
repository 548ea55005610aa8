/*
 * Declares sale-factor response types, including the overviews by customer, material and profit
 * and loss, that carry no members.
 */
namespace SyreRel.API.DTOs.Responses.SaleFactor;

public class SingleSaleFactorResponse;

public class SaleFactorResponse;

public class SaleFactorDetailResponse;

public class CalculateFactorDetailsResponse;

public class SalesOverviewByCustomerResponse;

public class SalesOverviewByMaterialResponse;

public class SaleOverviewByProfitAndLossResponse;
