namespace Enable.Design.Grids.Shared;

/// <summary>
/// Holds the items of a Grid or Listing and serves them one page at a time: rows of one group
/// together (groups in key order), and within that in the order of the last SetOrder.
/// </summary>
public class GridItemsProvider<TGridItem>
{
    private readonly Func<TGridItem, string>? _groupBy;
    private List<TGridItem> _items;
    private Func<TGridItem, object>? _orderKey;
    private SortOrder _direction;
    private int _pageIndex = 1;
    private int _pageSize = 10;
    private List<TGridItem>? _page;

    public GridItemsProvider(List<TGridItem> items, Func<TGridItem, string>? groupBy)
    {
        _items = items;
        _groupBy = groupBy;
    }

    /// <summary>
    /// One-based.
    /// </summary>
    public int PageIndex
    {
        get => _pageIndex;
        set { _pageIndex = value; _page = null; }
    }

    /// <summary>
    /// A new page size goes back to the first page.
    /// </summary>
    public int PageSize
    {
        get => _pageSize;
        set { _pageSize = value; PageIndex = 1; }
    }

    public int TotalItems => _items.Count;

    public bool HasItems => _items.Count > 0;

    public int TotalPages => Math.Max(1, (TotalItems + PageSize - 1) / PageSize);

    public List<TGridItem> Page => _page ??= Arrange().Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();

    public void SetItems(List<TGridItem> items)
    {
        _items = items;
        _page = null;
    }

    public void SetOrder(Func<TGridItem, object> key, SortOrder direction)
    {
        _orderKey = key;
        _direction = direction;
        _page = null;
    }

    private IEnumerable<TGridItem> Arrange()
    {
        if (_groupBy == null && _orderKey == null)
        {
            return _items;
        }

        // Without groups, OrderBy(_ => 0) keeps the items' own order for ThenBy to sort.
        var ordered = _groupBy != null ? _items.OrderBy(_groupBy) : _items.OrderBy(_ => 0);
        if (_orderKey == null)
        {
            return ordered;
        }

        return _direction == SortOrder.Ascending ? ordered.ThenBy(_orderKey) : ordered.ThenByDescending(_orderKey);
    }
}
