using ClaimsManagement.Languages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;

using Enable.Design.Grids.Shared;

namespace Enable.Design.Grids.Grid;

/// <summary>
/// A component for displaying a grid of a certain type.
/// </summary>
/// <typeparam name="TGridItem">The data type for the grid</typeparam>
[CascadingTypeParameter(nameof(TGridItem))]
public class Grid<TGridItem> : ComponentBase
{
    private GridItemsProvider<TGridItem> _gridItemsProvider = null!;
    private int TotalItems => _gridItemsProvider?.TotalItems ?? 0;
    private bool AllItemsSelected => Items.All(x => SelectedItems.Contains(x));
    private HashSet<string> _hiddenGroups = new HashSet<string>();

    /// <summary>
    /// The current list of selected items for the grid
    /// </summary>
    [Parameter] public List<TGridItem> SelectedItems { get; set; } = new List<TGridItem>();
    
    /// <summary>
    /// Event detailing that the list of selected items in this grid has changed.
    /// </summary>
    [Parameter] public EventCallback<List<TGridItem>> SelectedItemsChanged { get; set; }
    
    /// <summary>
    /// The set of items to be displayedd within the Grid.
    /// </summary>
    [Parameter, EditorRequired] public ICollection<TGridItem> Items { get; set; } = null!;
    
    /// <summary>
    /// The column header definitions that define what the Grid will look like.
    /// </summary>
    [Parameter, EditorRequired] public RenderFragment Columns { get; set; } = null!;
    
    /// <summary>
    /// Additional information displayed when the rows are grouped. The additional row will have the same class as the
    /// header row, so the text should have the same number of cells as columns so it lines up.
    /// </summary>
    [Parameter] public RenderFragment<TGridItem>? GroupTemplate { get; set; }

    /// <summary>
    /// Optionally displayed content while the Grid component is waiting for data before rendering the Grid.
    /// </summary>
    [Parameter] public RenderFragment? Loading { get; set; }

    /// <summary>
    /// Optionally displayed content when the Grid has items selected.
    /// </summary>
    [Parameter] public RenderFragment<IReadOnlyList<TGridItem>>? BulkActions { get; set; }

    /// <summary>
    /// Optionally displayed content for the Grid
    /// </summary>
    [Parameter] public RenderFragment? Actions { get; set; }

    /// <summary>
    /// The text to display if no items are passed to the Grid.
    /// </summary>
    [Parameter] public string NoItemsText { get; set; } = ClaimsManagement.Languages.Design.Grid.NoItems;

    /// <summary>
    /// Allows custom CSS classes to be applied to the table element.
    /// </summary>
    [Parameter] public string TableClass { get; set; } = "";

    /// <summary>
    /// Yes if you want the columns sortable.
    /// </summary>
    [Parameter] public bool Sortable { get; set; } = false;

    /// <summary>
    /// True if you want to enable row selection with checkboxes.
    /// </summary>
    [Parameter] public bool SelectableRows { get; set; }

    /// <summary>
    /// Event for a row being clicked.
    /// </summary>
    [Parameter] public EventCallback<TGridItem> OnRowClick { get; set; }

    /// <summary>
    /// Function for deleting a row.
    /// </summary>
    [Parameter] public EventCallback<TGridItem> OnDelete { get; set; }

    /// <summary>
    /// Returns bool determing whether delete button is enabled.
    /// </summary>
    [Parameter] public Func<TGridItem, bool> OnDeleteCondition { get; set; } = null!;

    [Parameter] public bool DisableRowClick { get; set; } = false;
    
    /// <summary>
    /// A function that takes a grid item and determines what group it is in.
    /// </summary>
    [Parameter] public Func<TGridItem, string> GroupBy { get; set; } = null!;

    /// <summary>
    /// Indicates whether the action div for bulk actions and actions should have full width.
    /// </summary>
    [Parameter] public bool ApplyFullWidthToActionDivs { get; set; } = false;
    
    public string RowClass = "";
    public string HeaderCellClass = "";
    public string BodyCellClass = "";
    internal readonly List<Column<TGridItem>> RegisteredColumns = [];

    internal Column<TGridItem> CurrentlySortedColumn = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The grid cascades itself so that Column, GridRow and GroupHeader can reach it; IsFixed
        // is safe because the instance never changes for the component's lifetime.
        builder.OpenComponent<CascadingValue<Grid<TGridItem>>>(0);
        builder.AddComponentParameter(1, "IsFixed", true);
        builder.AddComponentParameter(2, "Value", this);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(childBuilder =>
        {
            // Columns render first so each Column registers itself through AddColumn before the
            // deferred table content reads RegisteredColumns.
            childBuilder.AddContent(4, Columns);
            childBuilder.AddMarkupContent(5, "\n\n    ");
            // Defer makes the table render after the Columns fragment in the same pass, so headers
            // and cells see the full RegisteredColumns list on first render.
            childBuilder.OpenComponent<Defer>(6);
            childBuilder.AddComponentParameter(7, "ChildContent", (RenderFragment)RenderGridContent);
            childBuilder.CloseComponent(); // close Defer
        }));
        builder.CloseComponent(); // close CascadingValue
    }

    private void RenderGridContent(RenderTreeBuilder builder)
    {
        if (BulkActions != null || Actions != null)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "grid-action-bar");

            if (BulkActions != null)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", $"grid-bulk-actions {(ApplyFullWidthToActionDivs ? "w-full" : "")}");
                builder.OpenElement(12, "p");
                builder.AddContent(13, string.Format(ClaimsManagement.Languages.Design.Grid.Number_ItemsSelected, SelectedItems.Count));
                builder.CloseElement(); // close p
                builder.AddMarkupContent(14, "\n                ");
                builder.AddContent(15, BulkActions(SelectedItems));
                builder.CloseElement(); // close div
            }

            if (Actions != null)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "grid-actions");
                builder.AddContent(18, Actions);
                builder.CloseElement(); // close div
            }

            builder.CloseElement(); // close div
        }

        builder.OpenElement(19, "div");
        builder.OpenElement(20, "table");
        builder.AddAttribute(21, "class", TableClass);
        // Counts the header row plus every item, as the row indexes count across pages; it is 0
        // before the items provider exists.
        builder.AddAttribute(22, "aria-rowcount", _gridItemsProvider?.TotalItems + 1 ?? 0);
        builder.OpenElement(23, "thead");
        builder.OpenElement(24, "tr");

        if (SelectableRows)
        {
            builder.OpenElement(25, "td");
            builder.AddAttribute(26, "class", "check w-6");
            builder.OpenElement(27, "input");
            builder.AddAttribute(28, "type", "checkbox");
            builder.AddAttribute(29, "aria-label", ClaimsManagement.Languages.Design.Grid.SelectAll);
            // Checked only when every item is selected, the same test the toggle below makes; no items
            // count as all selected, so the box shows checked.
            builder.AddAttribute(30, "checked", AllItemsSelected);
            builder.AddAttribute(31, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleToggledAllRows));
            builder.CloseElement(); // close input
            builder.CloseElement(); // close td
        }

        foreach (var column in RegisteredColumns)
        {
            builder.AddContent(32, column.HeaderTemplate);
        }

        if (OnDelete.HasDelegate)
        {
            builder.OpenElement(33, "td");
            builder.AddAttribute(34, "class", $"w-16 {HeaderCellClass}");
            builder.CloseElement(); // close td
        }

        builder.CloseElement(); // close tr
        builder.CloseElement(); // close thead
        builder.AddMarkupContent(35, "\n                ");
        builder.OpenElement(36, "tbody");
        // Rows get the clickable style when either row clicks or checkbox selection is enabled.
        builder.AddAttribute(37, "class", OnRowClick.HasDelegate || SelectableRows ? "clickable" : "");

        if (_gridItemsProvider != null)
        {
            for (var index = 0; index < _gridItemsProvider.Page.Count; index++)
            {
                var item = _gridItemsProvider.Page[index];

                // Group headers rely on rows with equal group keys being adjacent in the page,
                // which is why the items provider is also given GroupBy; a group split across the
                // page gets one header per run.
                if (GroupBy != null)
                {
                    var group = GroupBy(item);
                    if (index == 0 || group != GroupBy(_gridItemsProvider.Page[index - 1]))
                    {
                        builder.OpenComponent<GroupHeader<TGridItem>>(38);
                        builder.AddComponentParameter(39, "Group", group);
                        // The count covers only items on the current page, not the whole data set.
                        builder.AddComponentParameter(40, "GroupCount", GetGroupCount(group));
                        builder.AddComponentParameter(41, "FirstRow", item);
                        builder.AddComponentParameter(42, "Open", GroupOpen(group));
                        builder.AddComponentParameter(43, "OpenChanged", EventCallback.Factory.Create<bool>(this, open => SetGroupOpen(group, open)));
                        // Keyed by the group so a header keeps its component state, including
                        // its own open flag, across re-renders and paging; a null group sets no key.
                        builder.SetKey(group);
                        builder.CloseComponent(); // close GroupHeader
                    }
                }

                builder.OpenComponent<GridRow<TGridItem>>(45);
                builder.AddComponentParameter(46, "RowHasClick", OnRowClick.HasDelegate);
                builder.AddComponentParameter(47, "Item", item);
                builder.AddComponentParameter(48, "Selected", SelectedItems.Contains(item));
                // Rows in a collapsed group are still rendered and only receive the hidden class,
                // so selection and row indexes are unaffected.
                builder.AddComponentParameter(49, "HideRow", IsRowHidden(item));
                // The row index is one-based and counts across pages for aria-rowindex.
                builder.AddComponentParameter(50, "RowIndex", CalculateRowIndex(index + 1));
                // Keyed by the item and how often it came earlier on this page, so an item listed
                // twice still gets two keys.
                builder.SetKey((item, _gridItemsProvider.Page.Take(index).Count(x => Equals(x, item))));
                builder.CloseComponent(); // close GridRow
            }
        }

        builder.CloseElement(); // close tbody
        builder.CloseElement(); // close table

        // The provider is created in OnInitialized, so the loading content shows only when render
        // happens before that.
        if (_gridItemsProvider == null)
        {
            if (Loading != null)
            {
                builder.AddContent(52, Loading);
            }
            else
            {
                builder.OpenElement(53, "p");
                builder.AddContent(54, ClaimsManagement.Languages.Design.Grid.Loading);
                builder.CloseElement(); // close p
            }
        }
        else if (!_gridItemsProvider.HasItems)
        {
            builder.OpenElement(55, "p");
            builder.AddContent(56, NoItemsText);
            builder.CloseElement(); // close p
        }

        builder.CloseElement(); // close div

        if (_gridItemsProvider != null)
        {
            builder.OpenComponent<CascadingValue<GridItemsProvider<TGridItem>>>(57);
            builder.AddComponentParameter(58, "Value", _gridItemsProvider);
            builder.AddComponentParameter(59, "ChildContent", (RenderFragment)(paginatorBuilder =>
            {
                paginatorBuilder.OpenComponent<Paginator<TGridItem>>(60);
                // The paginator changes page on the shared provider and then calls back here so
                // the grid re-renders with the new page.
                paginatorBuilder.AddComponentParameter(61, "OnChange", (Action)StateHasChanged);
                paginatorBuilder.CloseComponent(); // close Paginator
            }));
            builder.CloseComponent(); // close CascadingValue
        }
    }

    protected override void OnInitialized()
    {
        _hiddenGroups = new HashSet<string>();
        // Items is required; a null value throws here. Hidden groups are reset so a reinitialised
        // grid starts with every group open.
        _gridItemsProvider = new GridItemsProvider<TGridItem>(Items.ToList(), GroupBy);
    }

    protected override void OnParametersSet()
    {
        // Every parameter update pushes a fresh copy of Items to the provider, so sorting and
        // paging state lives in the provider, not in Items.
        _gridItemsProvider?.SetItems(Items.ToList());
    }

    private void HandleToggledAllRows()
    {
        // Toggling acts on all Items, not just the visible page: if all are selected it removes
        // them all, otherwise it adds the missing ones. Union keeps the order of existing
        // selections and skips duplicates.
        SelectedItems =
            AllItemsSelected
                ? SelectedItems.Except(Items).ToList()
                : SelectedItems.Union(Items).ToList();

        if (SelectedItemsChanged.HasDelegate)
        {
            // The callback is not awaited, so the parent may update after this component
            // re-renders.
            SelectedItemsChanged.InvokeAsync(SelectedItems);
        }

        StateHasChanged();
    }

    /// <summary>
    /// Turns a one-based position within the page into a one-based position in the whole list. With
    /// page size 20 on page 3, loop index 5 gives 2 * 20 + 5 = 45.
    /// </summary>
    private int CalculateRowIndex(int loopIndex)
    {
        if (_gridItemsProvider == null)
        {
            return loopIndex;
        }

        var currentPageIndex = _gridItemsProvider.PageIndex;
        if (currentPageIndex == 1)
        {
            return loopIndex;
        }

        if (currentPageIndex > 1)
        {
            return (currentPageIndex - 1) * _gridItemsProvider.PageSize + loopIndex;
        }

        // Return the loopIndex in case we are on a page lower than 1 since it shouldn't be possible.
        return loopIndex;
    }

    /// <summary>
    /// Select a row in the grid.
    /// </summary>
    /// <param name="item"></param>
    public void AddSelectedItem(TGridItem item)
    {
        // The list is mutated in place, so the caller's list changes too, and adding an item
        // already present leaves a duplicate.
        SelectedItems.Add(item);
        SelectedItemsChanged.InvokeAsync(SelectedItems);
        StateHasChanged();
    }

    /// <summary>
    /// Unselect a row in the grid.
    /// </summary>
    /// <param name="item"></param>
    public void RemoveSelectedItem(TGridItem item)
    {
        SelectedItems.Remove(item);
        SelectedItemsChanged.InvokeAsync(SelectedItems);
        StateHasChanged();
    }

    private bool GroupOpen(string group)
    {
        return !_hiddenGroups.Contains(group);
    }
    
    /// <summary>
    /// Groups are tracked by whether they are hidden, so an unknown group counts as open by
    /// default.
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
    
    private bool IsRowHidden(TGridItem row)
    {
        return GroupBy != null && _hiddenGroups.Contains(GroupBy(row));
    }

    internal void AddColumn(Column<TGridItem> column)
    {
        RegisteredColumns.Add(column);
    }

    /// <summary>
    /// Sorting is applied to the provider; the other columns have their sort direction cleared so
    /// only one column shows a sort indicator.
    /// </summary>
    internal void SortByField(Expression<Func<TGridItem, object>> field, SortOrder sortDirection, Column<TGridItem> sortedColumn)
    {
        _gridItemsProvider?.SetOrder(field.Compile(), sortDirection);
        var notSortedColumns = RegisteredColumns.Where(x => x != sortedColumn);
        foreach (var column in notSortedColumns)
        {
            column.ClearSortDirection();
        }

        CurrentlySortedColumn = sortedColumn;
        StateHasChanged();
    }

    private int GetGroupCount(string group)
    {
        if (GroupBy != null)
        {
            // GroupBy runs once per item on the page for each header, which is quadratic in the
            // page size.
            return _gridItemsProvider.Page.Count(x => GroupBy(x) == group);
        }
        return 0;
    }
}

/// <summary>
/// Renders one data row; selection, click and delete behaviour are all read from the cascaded
/// parent grid.
/// </summary>
public class GridRow<TGridItem> : ComponentBase
    {
        [CascadingParameter] private Grid<TGridItem> ParentGrid { get; set; } = null!;

        /// <summary>
        /// The selected style reflects the parent's current list, while the Selected parameter only
        /// feeds data-selected.
        /// </summary>
        private bool IsSelected => ParentGrid.SelectableRows && ParentGrid.SelectedItems.Contains(Item);
        [Parameter, EditorRequired] public bool RowHasClick { get; set; }
        [Parameter, EditorRequired] public TGridItem Item { get; set; } = default!;
        [Parameter, EditorRequired] public int RowIndex { get; set; }
        [Parameter] public bool HideRow { get; set; }
        [Parameter] public bool Selected { get; set; }

        private async Task HandleRowToggled(ChangeEventArgs args)
        {
            // The checkbox value arrives as "True"/"False" text; a null value makes bool.Parse
            // throw.
            if (bool.Parse(args.Value?.ToString()))
            {
                ParentGrid.AddSelectedItem(Item);
            }
            else
            {
                ParentGrid.RemoveSelectedItem(Item);
            }

            // Toggling the checkbox also raises the row click event, so row-click handlers fire
            // for selection changes as well.
            await ParentGrid.OnRowClick.InvokeAsync(Item);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (RowHasClick)
            {
                builder.OpenElement(0, "tr");
                builder.AddAttribute(1, "class", $"{ParentGrid.RowClass} {(IsSelected ? "selected" : "")}  {(HideRow ? "hidden" : "")} group");
                // Clickable rows are focusable and announced as links; the checkbox gets tabindex
                // -1 to leave a single tab stop per row.
                builder.AddAttribute(2, "role", "link");
                builder.AddAttribute(3, "data-selected", Selected.ToString());
                builder.AddAttribute(4, "tabindex", "0");
                builder.AddAttribute(5, "aria-rowindex", RowIndex);
                builder.SetKey(Item.GetHashCode());

                if (ParentGrid.SelectableRows)
                {
                    builder.OpenElement(6, "td");
                    builder.AddAttribute(7, "class", "check");
                    builder.OpenElement(8, "input");
                    builder.AddAttribute(9, "type", "checkbox");
                    builder.AddAttribute(10, "checked", IsSelected);
                    builder.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleRowToggled));
                    builder.AddAttribute(12, "aria-label", string.Format(ClaimsManagement.Languages.Design.Grid.SelectRow_RowIndex, RowIndex));
                    builder.AddAttribute(13, "aria-checked", IsSelected.ToString().ToLower());
                    builder.AddAttribute(14, "tabindex", "-1");
                    builder.CloseElement(); // close input
                    builder.CloseElement(); // close td
                }

                foreach (var column in ParentGrid.RegisteredColumns)
                {
                    builder.AddContent(15, column.CellTemplate(Item));
                }

                if (ParentGrid.OnDelete.HasDelegate)
                {
                    builder.OpenElement(16, "td");
                    builder.AddAttribute(17, "class", $"{ParentGrid.BodyCellClass}");
                    builder.OpenElement(18, "button");
                    builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await ParentGrid.OnDelete.InvokeAsync(Item)));
                    // Without a delete condition the button is always enabled; with one, it is
                    // disabled when the condition returns false.
                    builder.AddAttribute(20, "disabled",  ParentGrid.OnDeleteCondition != null && !ParentGrid.OnDeleteCondition(Item));
                    builder.AddContent(21, ClaimsManagement.Languages.General.General.Delete);
                    builder.CloseElement();
                    builder.CloseElement(); 
                }
                builder.CloseElement(); 
            }
            else // does not open href
            {
                builder.OpenElement(22, "tr");
                builder.AddAttribute(23, "class", $"{ParentGrid.RowClass} {(IsSelected ? "selected" : "")} {(HideRow ? "hidden" : "")} group");
                builder.AddAttribute(24, "data-selected", Selected.ToString()); 
                builder.AddAttribute(25, "aria-rowindex", RowIndex);
                builder.SetKey(Item.GetHashCode());

                if (ParentGrid.SelectableRows)
                {
                    builder.OpenElement(26, "td");
                    builder.AddAttribute(27, "class", "check");
                    builder.OpenElement(28, "input");
                    builder.AddAttribute(29, "type", "checkbox");
                    builder.AddAttribute(30, "checked", IsSelected);
                    builder.AddAttribute(31, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleRowToggled));
                    builder.AddAttribute(32, "aria-label", string.Format(ClaimsManagement.Languages.Design.Grid.SelectRow_RowIndex, RowIndex));
                    builder.AddAttribute(33, "aria-checked", IsSelected.ToString().ToLower());
                    builder.CloseElement(); // close input
                    builder.CloseElement(); // close td
                }

                foreach (var column in ParentGrid.RegisteredColumns)
                {
                    builder.AddContent(34, column.CellTemplate(Item));
                }

                if (ParentGrid.OnDelete.HasDelegate)
                {
                    builder.OpenElement(35, "td");
                    builder.AddAttribute(36, "class", $"{ParentGrid.BodyCellClass}");
                    builder.OpenElement(37, "button");
                    builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await ParentGrid.OnDelete.InvokeAsync(Item)));
                    builder.AddAttribute(39, "disabled",  ParentGrid.OnDeleteCondition != null && !ParentGrid.OnDeleteCondition(Item));
                    builder.AddContent(40, "Delete");
                    builder.CloseElement();
                    builder.CloseElement(); 
                }

                builder.CloseElement();
            }
        }
    }
