/*
 * Asks for a material's price within the centre given by the inherited clinic, office and
 * department ids.
 */
using SyreRel.API.Entities.Common;

namespace SyreRel.Api.DTOs.Requests.Material;

public class GetMaterialPriceDto : BaseCenterDto
{
    public int MaterialId { get; set; }
}
