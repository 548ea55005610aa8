/*
 * Request body of nullable integer id arrays, one per category of party, bank or administrative
 * cost; any array may be null.
 */
namespace SyreRel.API.DTOs.Requests;

public class AddReceptionAccountingObjectDto
{
    public int[]? PatientIds { get; set; }
    public int[]? DoctorIds { get; set; }
    public int[]? AssistantIds { get; set; }
    public int[]? InsuranceIds { get; set; }
    public int[]? SecretaryIds { get; set; }
    public int[]? SupplementInsuranceIds { get; set; }
    public int[]? Banks { get; set; }
    public int[]? AdministrativeCosts { get; set; }
}
