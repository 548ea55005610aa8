/*
 * Ties one material to a code of up to 40 characters, stored together with an insurance id.
 */
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities.AccountingObjects.Materials;

public class MaterialCustomCode : BaseCenterEntity
{
    public int MaterialId { set; get; }
    public int InsuranceId { set; get; }
    [MaxLength(40)]
    public string Code { set; get; }

    public Material Material { get; set; }
}
