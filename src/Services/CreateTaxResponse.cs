/*
 * Carries a tax packet response together with a unique code and serial.
 */
namespace SyreRel.API.Services;

public record CreateTaxResponse(TaxCollectData.Library.Dto.Transfer.PacketResponse TaxResponse, string UniqueCode, int Serial);
