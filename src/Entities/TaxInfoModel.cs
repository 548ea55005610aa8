/*
 * Holds tax settings for a material: economy code, memory id, private key and certificate text.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace SyreRel.API.Entities;

public class TaxInfoModel
{
    public string EconomyCode { get; set; } = string.Empty;
    public string MemoryId { get; set; } = string.Empty;
    public string PrivateKey { get; set; } = string.Empty;
    public string Certificate { get; set; } = string.Empty;

    /// <summary>
    /// NotMapped: the two path properties are kept out of database mapping and live only on the
    /// object.
    /// </summary>
    [NotMapped]
    public string PrivateKeyPath { get; set; } = string.Empty;

    [NotMapped]
    public string CertificatePath { get; set; } = string.Empty;
}
