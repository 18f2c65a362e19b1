/*
 * Describes one column of a Listing. It registers with the cascaded parent at initialization and
 * then gives the parent a header template and a per-row cell template to render. Cell text comes
 * from Field, compiled and cached until a different expression instance arrives, or from
 * ChildContent when that is given. A sortable header advances its own SortDirection on click and
 * asks the parent to sort. The parent then clears every other column's direction and records this
 * one as CurrentlySortedColumn. When rows are selectable, clicking a cell toggles the row in the
 * parent's SelectedItems and raises the parent's callbacks.
 */
using System;
using System.Linq;
using Enable.Design.Grids.Shared;
using Microsoft.AspNetCore.Components;

namespace Enable.Design.Grids.Listing;

public class ListingColumn<TGridItem> : ComponentBase
{
    /// <summary>
    /// Delegate compiled from Field, used by cells that have no ChildContent.
    /// </summary>
    protected Func<TGridItem, object> CompiledExpression;
    protected System.Linq.Expressions.Expression LastCompiledExpression;
    protected RenderFragment _headerTemplate;
    protected RenderFragment<TGridItem> _cellTemplate;
    /// <summary>
    /// Null means the column is unsorted or was cleared by the parent. Only CalculateSortDirection
    /// sets a value.
    /// </summary>
    protected SortOrder? SortDirection;

    [CascadingParameter] public Listing<TGridItem> ParentListing { get; set; }
    [Parameter, EditorRequired] public System.Linq.Expressions.Expression<Func<TGridItem, object>> Field { get; set; }
    [Parameter] public string Title { get; set; }
    [Parameter] public bool HideTitle { get; set; }
    [Parameter] public string DateFormat { get; set; }
    [Parameter] public RenderFragment<TGridItem> ChildContent { get; set; }
    [Parameter] public string Width { get; set; }
    [Parameter] public string Class { get; set; }
    [Parameter] public Alignment Alignment { get; set; }

    /// <summary>
    /// Needs a non-null Field and a Listing ancestor supplying ParentListing. Each column instance
    /// registers once.
    /// </summary>
    protected override void OnInitialized()
    {
        if (Field == null)
        {
            throw new ArgumentNullException(nameof(Field));
        }
        ParentListing.AddColumn(this);
    }

    protected override void OnParametersSet()
    {
        // Only recalculate the compiled expression if we haven't before or it's a different expression than before
        if (LastCompiledExpression == Field)
        {
            return;
        }
        
        // Equality above is by reference, so an equal expression built anew is compiled again.
        CompiledExpression = Field.Compile();
        LastCompiledExpression = Field;
    }

    /// <summary>
    /// The fragment is built once per column and cached. It reads Title, HideTitle, Sortable and
    /// the sort state each time it runs, so later changes still show.
    /// </summary>
    internal RenderFragment HeaderTemplate => _headerTemplate ??= __builder =>
    {
        // Without a usable Title, the member name of Field is used. For example, x => x.Name gives
        // "Name".
        var columnTitle = Title is not null && Title.HasCharacters() ? Title : GetMemberName(Field);
        if (ParentListing.Sortable)
        {
            __builder.OpenElement(0, "th");
            __builder.AddAttribute(1, "class", "sortable " + ParentListing.HeaderCellClass + " " + Width);
            // aria-sort and the button class share one value: "ascending", "descending" or "none".
            __builder.AddAttribute(2, "aria-sort", CalculateSortDirectionString());

            __builder.OpenElement(3, "button");
            __builder.AddAttribute(4, "class", CalculateSortDirectionString());

            // CalculateSortDirection runs as an argument before SortByField, so this column's
            // direction has already advanced when the parent clears the others.
            __builder.AddAttribute(5, "onclick",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                    () => ParentListing.SortByField(Field, CalculateSortDirection(), this)));

            if (!HideTitle)
            {
                __builder.AddContent(6, columnTitle);
            }
            
            __builder.CloseElement();
            __builder.CloseElement();
            return;
        }
        
        __builder.OpenElement(7, "th");
        __builder.AddAttribute(8, "class", "cursor-pointer " + ParentListing.HeaderCellClass + " " + Width);
        
        if (!HideTitle)
        {
            __builder.AddContent(9, columnTitle);
        }
        
        __builder.CloseElement();
    };

    private string CalculateSortDirectionString()
    {
        // If this column is currently sorted, return the appropriate direction based on the direction of the column we're currently sorting.
        if (ParentListing.CurrentlySortedColumn == this)
        {
            return SortDirection.GetValueOrDefault() == SortOrder.Ascending ? "ascending" : "descending";
        }
        
        return "none";
    }

    /// <summary>
    /// One cached fragment per column, called once per row with that row's data.
    /// </summary>
    internal RenderFragment<TGridItem> CellTemplate => _cellTemplate ??= (TGridItem rowData) => builder =>
    {
        builder.OpenElement(0, "td");
        builder.AddAttribute(1, "class", $"{ParentListing.BodyCellClass} {CalculateAlignment()} {Class}");
        builder.AddAttribute(1, "style",  "max-width:34ch");
        
        // With a row click handler, a selectable listing toggles the row first and then runs the
        // handler.
        if (ParentListing.OnRowClick.HasDelegate)
        {
            builder.AddAttribute(2, "onclick",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async () =>
                {
                    // If we are selectable, then add this item to the selected list
                    if (ParentListing.SelectableRows)
                    {
                        // Toggles membership directly in the parent's list, then reports the same
                        // list.
                        if (ParentListing.SelectedItems.Contains(rowData))
                        {
                            ParentListing.SelectedItems.Remove(rowData);
                        }
                        else
                        {
                            ParentListing.SelectedItems.Add(rowData);
                        }
                        
                        await ParentListing.SelectedItemsChanged.InvokeAsync(ParentListing.SelectedItems);
                    }

                    // Now process the OnRowClick delegate
                    await ParentListing.OnRowClick.InvokeAsync(rowData);
                }));
        }
        else if (ParentListing.SelectableRows)
        {
            builder.AddAttribute(2, "onclick",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async () =>
                {
                    // If we are selectable, then add this item to the selected list
                    if (ParentListing.SelectedItems.Contains(rowData))
                    {
                        ParentListing.SelectedItems.Remove(rowData);
                    }
                    else
                    {
                        ParentListing.SelectedItems.Add(rowData);
                    }

                    await ParentListing.SelectedItemsChanged.InvokeAsync(ParentListing.SelectedItems);
                    await ParentListing.OnRowClick.InvokeAsync(rowData);
                }));
        }
        
        if (ChildContent is null)
        {
            var result = CompiledExpression(rowData);
            // Example: DateFormat "dd/MM/yyyy" builds the format "{0:dd/MM/yyyy}". A null value
            // gives null text without DateFormat and empty text with it.
            string text = string.IsNullOrEmpty(DateFormat) ? result?.ToString() : string.Format("{0:" + DateFormat + "}", result);
            builder.AddContent(ParentListing.OnRowClick.HasDelegate ? 3 : 2, text);
        }
        else
        {
            builder.AddContent(ParentListing.OnRowClick.HasDelegate ? 3 : 2, ChildContent, rowData);
        }

        builder.CloseElement();
    };

    /// <summary>
    /// Values not listed give no alignment class.
    /// </summary>
    private string CalculateAlignment()
    {
        return Alignment switch
        {
            Alignment.Left => "text-left",
            Alignment.Center => "text-center",
            Alignment.Right => "text-right",
            _ => ""
        };
    }
    
    /// <summary>
    /// Accepts a plain member access such as x =&gt; x.Name, or a conversion of one such as x =&gt;
    /// (object)x.Count. Any other body, such as a method call, throws.
    /// </summary>
    private static string GetMemberName<T>(
        System.Linq.Expressions.Expression<T> expression)
    {
        return expression.Body switch
        {
            System.Linq.Expressions.MemberExpression m => m.Member.Name,
            System.Linq.Expressions.UnaryExpression u when u.Operand is System.Linq.Expressions.MemberExpression m =>
                m.Member.Name,
            _ => throw new NotSupportedException("Expression of type '" + expression.GetType() + "' is not supported")
        };
    }

    /// <summary>
    /// Called by the parent on every other column when one column sorts.
    /// </summary>
    public void ClearSortDirection()
    {
        SortDirection = null;
    }
    
    /// <summary>
    /// Null or Descending becomes Ascending, and Ascending becomes Descending, so clicks from
    /// unsorted give ascending, descending, ascending. The new direction is stored and returned.
    /// </summary>
    private SortOrder CalculateSortDirection()
    {
        return (SortDirection = SortDirection is null or SortOrder.Descending ? SortOrder.Ascending : SortOrder.Descending).Value;
    }
}
