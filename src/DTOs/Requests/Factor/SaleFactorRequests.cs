/*
 * Declares sale-factor request types that carry no members.
 */
namespace SyreRel.API.DTOs.Requests.Factor;

public class AddSaleFactorDto;

public class EditSaleFactorDto;

public class SearchFactorParams;

public class CalculateFactorDetailsDto;

public class SalesOverviewRequest;
