// Stand-in for the tax-system client library TaxCollectData.Library, which no package registry
// serves here. Only the type that this project names is declared; nothing reads its members.
namespace TaxCollectData.Library.Dto.Transfer;

/// <summary>
/// The tax system's answer to one sent packet.
/// </summary>
public class PacketResponse;
