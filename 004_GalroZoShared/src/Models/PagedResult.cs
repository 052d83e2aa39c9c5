using System.Collections.Generic;

namespace GalroZo.Shared.Models;

/// <summary>
/// One page of a larger result. TotalRecords counts every matching row, not only this page's
/// Items, which start empty so that readers can add to them.
/// </summary>
public class PagedResult<T>
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int TotalRecords { get; set; }
    public List<T> Items { get; set; } = new List<T>();
}
