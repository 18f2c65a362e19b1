/*
 * Renders a data table with an action bar, an optional search box, row selection, grouping,
 * sorting and paging. The listing cascades itself to its Columns content, where ListingColumn
 * components register through AddColumn and later supply header and cell templates and call
 * SortByField when clicked. Items are copied into a GridItemsProvider at initialization and again
 * on every parameter set. Only the provider's current Page is rendered, so paging, ordering and
 * row counts come from the provider. Selection lives in the SelectedItems list, which this class
 * and the column cells either change in place or replace, and then report through
 * SelectedItemsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enable.Design.Grids.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ClaimsManagement.Languages;

namespace Enable.Design.Grids.Listing;

// Throughout this component, the term "row" is used to mean a row of data (i.e., an item within the Items collection),
// as opposed to a row in the DOM. We don't just use "item" because this is a *listing* component, not just a
// general-purpose items renderer.

[CascadingTypeParameter(nameof(TGridItem))]
public class Listing<TGridItem> : ComponentBase
{
    /// <summary>
    /// Keys of the groups whose rows are collapsed. A group absent from the set counts as open, so
    /// every group starts open.
    /// </summary>
    private HashSet<string> _hiddenGroups = [];

    public string RowClass = "";
    /// <summary>
    /// Appended to each column's header cell class and to the delete header cell.
    /// </summary>
    public string HeaderCellClass = "";
    /// <summary>
    /// Read by each column's cell template when it builds a body cell.
    /// </summary>
    public string BodyCellClass = "";

    /// <summary>
    /// Filled in the order the columns initialize. Header cells render in that order, and nothing
    /// here removes entries.
    /// </summary>
    internal readonly List<ListingColumn<TGridItem>> RegisteredColumns = [];

    [Parameter, EditorRequired] public ICollection<TGridItem> Items { get; set; } = new List<TGridItem>();
    
    /// <summary>
    /// This may be the caller's own list. AddSelectedItem, RemoveSelectedItem and column cell
    /// clicks change it in place, while select-all and single selection assign a new list.
    /// </summary>
    [Parameter] public List<TGridItem> SelectedItems { get; set; } = [];
    [Parameter] public EventCallback<List<TGridItem>> SelectedItemsChanged { get; set; }
    
    [Parameter] public string SearchTerm { get; set; }
    [Parameter] public EventCallback<string> SearchTermChanged { get; set; }
    
    [Parameter, EditorRequired] public RenderFragment Columns { get; set; }
    [Parameter] public RenderFragment<TGridItem> GroupTemplate { get; set; }
    [Parameter] public string NoItemsText { get; set; } = ClaimsManagement.Languages.Design.Grid.NoItems;
    [Parameter] public RenderFragment Loading { get; set; }
    [Parameter] public RenderFragment<IReadOnlyList<TGridItem>> BulkActions { get; set; }
    [Parameter] public RenderFragment Actions { get; set; } // This is a standard, non-bulk action (e.g. Add)

    [Parameter] public string TableClass { get; set; } = "";
    [Parameter] public string DivContainingTableClass { get; set; } = "";
    [Parameter] public bool Sortable { get; set; }
    [Parameter] public bool SelectableRows { get; set; }
    [Parameter] public bool SingleSelectRow { get; set; }
    [Parameter] public EventCallback<TGridItem> OnRowClick { get; set; }
    [Parameter] public EventCallback<TGridItem> OnDelete { get; set; }
    [Parameter] public Func<TGridItem, bool> OnDeleteCondition { get; set; }
    [Parameter] public bool DisableRowClick { get; set; }
    [Parameter] public bool LeftAlignSelectedCount { get; set; }
    [Parameter] public Func<TGridItem, string> GroupBy { get; set; }

    private GridItemsProvider<TGridItem> _gridItemsProvider;
    /// <summary>
    /// Set by SortByField. Each column compares it by reference to decide whether it reports a sort
    /// direction.
    /// </summary>
    internal ListingColumn<TGridItem> CurrentlySortedColumn;
    
    private int TotalItems => _gridItemsProvider?.TotalItems ?? 0;
    /// <summary>
    /// Items.All is true for an empty collection, so with no items this reports everything as
    /// selected and the header box shows ticked.
    /// </summary>
    private bool AllItemsSelected => Items.All(x => SelectedItems.Contains(x));

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // IsFixed tells Blazor the cascaded value never changes, so descendants read the listing
        // once and are not re-rendered through the cascade.
        builder.OpenComponent<CascadingValue<Listing<TGridItem>>>(0);
        builder.AddComponentParameter(1, "IsFixed", true);
        builder.AddComponentParameter(2, "Value", this);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            // Columns come first so that their ListingColumn components receive this listing as
            // ParentListing and register through AddColumn. The grid itself is wrapped in Defer.
            content.AddContent(4, Columns);
            content.OpenComponent<Defer>(6);
            content.AddComponentParameter(7, "ChildContent", (RenderFragment)RenderGrid);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderGrid(RenderTreeBuilder builder)
    {
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "grid-action-bar");

        builder.OpenElement(10, "div");
        // When LeftAlignSelectedCount is set, the wrapper gets an empty class instead of
        // grid-bulk-actions.
        builder.AddAttribute(11, "class", LeftAlignSelectedCount ? string.Empty : "grid-bulk-actions");
        // Bulk actions receive the current selection and are left out in single-select mode.
        if (BulkActions != null && !SingleSelectRow)
        {
            builder.AddContent(12, BulkActions(SelectedItems));
        }
        if (SelectableRows)
        {
            builder.OpenElement(13, "p");
            builder.AddContent(14, string.Format(ClaimsManagement.Languages.Design.Grid.Number_ItemsSelected, SelectedItems.Count));
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "grid-actions");
        // The search box appears only when a caller listens to SearchTermChanged.
        if (SearchTermChanged.HasDelegate)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "eds-form-group");
            builder.OpenComponent<InputText>(20);
            builder.AddComponentParameter(21, "type", "search");
            // oninput fires on each keystroke, so the term and paging update while the user types
            // rather than when the box loses focus.
            builder.AddComponentParameter(22, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnSearchTermChanged));
            builder.AddComponentParameter(23, "class", "eds-input rounded-full");
            builder.AddComponentParameter(24, "placeholder", ClaimsManagement.Languages.Design.Grid.Search);
            builder.AddComponentParameter(25, "Value", SearchTerm);
            builder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { SearchTerm = value; }));
            // InputText needs a ValueExpression alongside Value, and here it points at SearchTerm.
            builder.AddComponentParameter(27, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => SearchTerm));
            builder.CloseComponent();

            // The clear button shows only while a term is entered.
            if (!string.IsNullOrEmpty(SearchTerm))
            {
                builder.OpenElement(28, "button");
                builder.AddAttribute(29, "class", "clear-search");
                builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSearch));
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        if (Actions != null)
        {
            builder.AddContent(31, Actions);
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", DivContainingTableClass);

        builder.OpenElement(35, "table");
        builder.AddAttribute(36, "class", TableClass);
        // The count is every item plus one for the header row, as the row indexes count across
        // pages, and zero while no provider exists.
        builder.AddAttribute(37, "aria-rowcount", _gridItemsProvider == null ? 0 : _gridItemsProvider.TotalItems + 1);

        builder.OpenElement(38, "thead");
        builder.OpenElement(39, "tr");
        // The leading cell lines the header up with the selection column of the rows. In
        // single-select mode it stays empty, because select-all applies only to multi-select.
        if (SelectableRows || SingleSelectRow)
        {
            builder.OpenElement(40, "td");
            builder.AddAttribute(41, "class", "check w-6");
            if (SelectableRows && !SingleSelectRow)
            {
                builder.OpenElement(42, "input");
                builder.AddAttribute(43, "type", "checkbox");
                builder.AddAttribute(44, "aria-label", ClaimsManagement.Languages.Design.Grid.SelectAll);
                // Ticked only when every item is selected, on every page, the same test the toggle makes.
                builder.AddAttribute(45, "checked", AllItemsSelected);
                builder.AddAttribute(46, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleToggledAllRows));
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        foreach (var column in RegisteredColumns)
        {
            builder.AddContent(47, column.HeaderTemplate);
        }
        // Adds an empty header cell above the delete column, and only when OnDelete has a
        // listener.
        if (OnDelete.HasDelegate)
        {
            builder.OpenElement(48, "td");
            builder.AddAttribute(49, "class", "w-16 " + HeaderCellClass);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(51, "tbody");
        // The body is marked clickable when a click does something: a row click handler or either
        // selection mode.
        builder.AddAttribute(52, "class", OnRowClick.HasDelegate || SelectableRows || SingleSelectRow ? "clickable" : "");
        if (_gridItemsProvider != null)
        {
            for (var index = 0; index < _gridItemsProvider.Page.Count; index++)
            {
                var row = _gridItemsProvider.Page[index];
                if (GroupBy != null)
                {
                    var group = GroupBy(row);
                    // A header is emitted at the start of each run of equal group keys on the
                    // page, so rows of one group that are not adjacent get more than one header.
                    // For example, keys A, A, B, A produce headers before rows 0, 2 and 3.
                    if (index == 0 || group != GroupBy(_gridItemsProvider.Page[index - 1]))
                    {
                        builder.OpenComponent<ListingGroupHeader<TGridItem>>(53);
                        builder.AddComponentParameter(54, "Group", group);
                        // The count covers only rows of this group on the current page.
                        builder.AddComponentParameter(55, "GroupCount", GetGroupCount(group));
                        builder.AddComponentParameter(56, "FirstRow", row);
                        builder.AddComponentParameter(57, "Open", GroupOpen(group));
                        // The group is captured per header, so toggling one header opens or
                        // collapses only that group.
                        builder.AddComponentParameter(58, "OpenChanged", EventCallback.Factory.Create<bool>(this, open => SetGroupOpen(group, open)));
                        // Keyed by the group itself; a null group sets no key.
                        builder.SetKey(group);
                        builder.CloseComponent();
                    }
                }

                builder.OpenComponent<ListingRow<TGridItem>>(60);
                builder.AddComponentParameter(61, "RowHasClick", OnRowClick.HasDelegate);
                builder.AddComponentParameter(62, "Item", row);
                builder.AddComponentParameter(63, "Selected", SelectedItems.Contains(row));
                // Rows in a collapsed group are still rendered and told to hide, so their
                // components are kept.
                builder.AddComponentParameter(64, "HideRow", IsRowHidden(row));
                // The loop index is shifted by one so that data rows are numbered from 1 across
                // pages.
                builder.AddComponentParameter(65, "RowIndex", CalculateRowIndex(index + 1));
                // Keyed by the row and how often it came earlier on this page, so an item listed
                // twice still gets two keys.
                builder.SetKey((row, _gridItemsProvider.Page.Take(index).Count(x => Equals(x, row))));
                builder.CloseComponent();
            }
        }
        builder.CloseElement();
        builder.CloseElement();

        // With no provider, the Loading fragment or the default loading text is shown. With a
        // provider that has no items, NoItemsText is shown.
        if (_gridItemsProvider == null)
        {
            if (Loading != null)
            {
                builder.AddContent(67, Loading);
            }
            else
            {
                builder.OpenElement(68, "p");
                builder.AddContent(69, ClaimsManagement.Languages.Design.Grid.Loading);
                builder.CloseElement();
            }
        }
        else if (!_gridItemsProvider.HasItems)
        {
            builder.OpenElement(70, "p");
            builder.AddAttribute(71, "class", "no-items-message");
            builder.AddContent(72, NoItemsText);
            builder.CloseElement();
        }
        builder.CloseElement();

        if (_gridItemsProvider != null)
        {
            // Paginator reads the provider from the cascade and calls StateHasChanged through
            // OnChange, so the listing re-renders the new page.
            builder.OpenComponent<CascadingValue<GridItemsProvider<TGridItem>>>(73);
            builder.AddComponentParameter(74, "Value", _gridItemsProvider);
            builder.AddComponentParameter(75, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Paginator<TGridItem>>(76);
                content.AddComponentParameter(77, "OnChange", (Action)StateHasChanged);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// OnInitialized runs before the first OnParametersSet, so on first render Items reaches the
    /// provider twice: once through the constructor and once through SetItems.
    /// </summary>
    protected override void OnInitialized()
    {
        _hiddenGroups = [];
        _gridItemsProvider = new GridItemsProvider<TGridItem>(Items.ToList(), GroupBy);
    }

    /// <summary>
    /// Items is copied with ToList on every parameter set, so the provider holds a snapshot.
    /// Changes to the caller's collection show only after the next parameter set.
    /// </summary>
    protected override void OnParametersSet() => _gridItemsProvider?.SetItems(Items.ToList());

    private void SelectAllToggle()
    {
        if (!SingleSelectRow)
        {
            SelectedItems = AllItemsSelected
                ? SelectedItems.Except(Items).ToList()
                : SelectedItems.Union(Items).ToList();
            if (SelectedItemsChanged.HasDelegate)
            {
                SelectedItemsChanged.InvokeAsync(SelectedItems);
            }
            StateHasChanged();
        }
    }

    private void OnSearchTermChanged(ChangeEventArgs e)
    {
        SearchTerm = e.Value?.ToString();
  
        if (SearchTermChanged.HasDelegate)
        {
            SearchTermChanged.InvokeAsync(SearchTerm);
            // Sends the listing back to the first page for the new term. This happens only when a
            // listener exists, which is the same case that shows the search box.
            _gridItemsProvider.PageIndex = 1;
        }

        StateHasChanged();
    }

    /// <summary>
    /// Empties the term and reports it. The page index is left as it is.
    /// </summary>
    private void ClearSearch()
    {
        SearchTerm = string.Empty;
        
        if (SearchTermChanged.HasDelegate)
        {
            SearchTermChanged.InvokeAsync(SearchTerm);
        }
        
        StateHasChanged();
    }

    /// <summary>
    /// Handles the header checkbox. Except and Union also drop duplicates. Example: Items {a,b,c}
    /// with selection {a,d} becomes {a,d,b,c}. Toggling again removes a, b and c, leaving {d}.
    /// Single-select mode ignores the toggle.
    /// </summary>
    private void HandleToggledAllRows()
    {
        if (!SingleSelectRow)
        {
            SelectedItems = AllItemsSelected
                ? SelectedItems.Except(Items).ToList() 
                : SelectedItems.Union(Items).ToList();
            if (SelectedItemsChanged.HasDelegate)
            {
                SelectedItemsChanged.InvokeAsync(SelectedItems);
            }
            StateHasChanged();
        }
    }

    /// <summary>
    /// Turns the 1-based position on the page into an absolute row number. For example, page 3 with
    /// page size 10 and loop index 4 gives (3-1)*10+4 = 24. Page 1, a page index below 1, or no
    /// provider returns the loop index unchanged.
    /// </summary>
    private int CalculateRowIndex(int loopIndex)
    {
        if (_gridItemsProvider == null)
        {
            return loopIndex;
        }
        
        return _gridItemsProvider.PageIndex switch
        {
            1 => loopIndex,
            > 1 => ((_gridItemsProvider.PageIndex - 1) * _gridItemsProvider.PageSize) + loopIndex,
            _ => loopIndex
        };
    }

    /// <summary>
    /// In single-select mode the selection is replaced by a new one-item list. Otherwise the item
    /// is appended with no duplicate check, so adding it twice lists it twice.
    /// </summary>
    public void AddSelectedItem(TGridItem item)
    {
        if (SingleSelectRow)
        {
            SelectedItems = [item];
        }
        else
        {
            SelectedItems.Add(item);
        }
        
        if (SelectedItemsChanged.HasDelegate)
        {
            SelectedItemsChanged.InvokeAsync(SelectedItems);
        }
        
        StateHasChanged();
    }

    /// <summary>
    /// List.Remove drops only the first match and does nothing if the item is absent. The change is
    /// still reported and the listing re-rendered.
    /// </summary>
    public void RemoveSelectedItem(TGridItem item)
    {
        SelectedItems.Remove(item);
        if (SelectedItemsChanged.HasDelegate)
        {
            SelectedItemsChanged.InvokeAsync(SelectedItems);
        }
        StateHasChanged();
    }

    private bool GroupOpen(string group) => !_hiddenGroups.Contains(group);

    /// <summary>
    /// HashSet ignores a duplicate add and a remove of a missing key, so repeated toggles leave the
    /// set consistent.
    /// </summary>
    private void SetGroupOpen(string group, bool open)
    {
        if (!open)
        {
            _hiddenGroups.Add(group);
        }
        else
        {
            _hiddenGroups.Remove(group);
        }

        StateHasChanged();
    }

    /// <summary>
    /// Always false without GroupBy.
    /// </summary>
    private bool IsRowHidden(TGridItem row)
    {
        return GroupBy != null && _hiddenGroups.Contains(GroupBy(row));
    }

    internal void AddColumn(ListingColumn<TGridItem> column)
    {
        RegisteredColumns.Add(column);
    }

    /// <summary>
    /// The field is compiled on each call. The clicked column has already stored its new direction
    /// before this runs. Every other registered column is cleared, so only the sorted column
    /// reports a direction.
    /// </summary>
    internal void SortByField(System.Linq.Expressions.Expression<Func<TGridItem, object>> field, SortOrder sortDirection, ListingColumn<TGridItem> sortedColumn)
    {
        _gridItemsProvider?.SetOrder(field.Compile(), sortDirection);
        
        foreach (var columnNotSorted in RegisteredColumns.Where(x => x != sortedColumn))
        {
            columnNotSorted.ClearSortDirection();
        }

        CurrentlySortedColumn = sortedColumn;
        StateHasChanged();
    }

    /// <summary>
    /// Counts matching rows on the current page only, so a group split across pages shows a partial
    /// count. Returns 0 without GroupBy.
    /// </summary>
    private int GetGroupCount(string group)
    {
        if (GroupBy != null)
        {
            return _gridItemsProvider.Page.Count(x => GroupBy(x) == group);
        }
        
        return 0;
    }
}
