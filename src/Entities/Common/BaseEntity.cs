namespace SyreRel.API.Entities.Common;

public abstract class BaseEntity : IEntity<int>
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; } = DateTime.Now;
    public bool IsDelete { get; set; }
}

/// <summary>
/// A row owned by one integrated app (tenant).
/// </summary>
public abstract class BaseAppEntity : BaseEntity
{
    public int AppId { get; set; }
}

/// <summary>
/// A row that belongs to a clinic, an office or a department; each may be null.
/// </summary>
public abstract class BaseCenterEntity : BaseEntity
{
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int? DepartmentId { get; set; }
}

/// <summary>
/// The centre ids of a request.
/// </summary>
public class BaseCenterDto
{
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int? DepartmentId { get; set; }
}
