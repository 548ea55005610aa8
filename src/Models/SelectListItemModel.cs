namespace SyreRel.API.Models;

/// <summary>
/// A pair of an id and a display title.
/// </summary>
public class SelectListItemModel
{
    public int Id { get; set; }
    public string Title { get; set; } = string.Empty;
}
