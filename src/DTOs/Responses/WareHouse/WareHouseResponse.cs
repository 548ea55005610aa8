/*
 * Returns a warehouse's id, title and comment, plus the clinic, office and department it belongs
 * to, each of which may be null.
 */
namespace SyreRel.API.DTOs.Responses.WareHouse;

public class WareHouseResponse
{
    public int Id { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Comment { get; set; } = string.Empty;
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int? DepartmentId { get; set; }
}
