/*
 * Defines one grid column as a component that produces no markup of its own. On initialization it
 * registers itself with the cascaded parent grid. On each parameter set it compiles the Field
 * expression into a delegate, and it reuses that delegate when the same expression instance comes
 * back. The header and cell templates are built lazily and cached, and each time they render they
 * read this column's parameters plus the parent grid's classes, sort state, selection list and
 * callbacks. Clicking a sortable header flips this column's own SortDirection and passes field,
 * direction and column to the grid's SortByField, and ClearSortDirection resets it.
 */
using System;
using System.Linq.Expressions;
using System.Text.Json;
using ClaimsManagement.Languages;
using Enable.Design.Grids.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

#nullable enable

namespace Enable.Design.Grids.Grid;

public class Column<TGridItem> : ComponentBase
{
    ///////////////////
    /// Cascade
    ///////////////////
    [CascadingParameter]
    public Grid<TGridItem>? ParentGrid { get; set; }

    
    ////////////////
    /// Params
    ////////////////

    [Parameter]
    [EditorRequired]
    public Expression<Func<TGridItem, object>> Field { get; set; } = null!;

    /// <summary>
    /// When Title is null or HasCharacters rejects it, the header falls back to the member name
    /// taken from Field.
    /// </summary>
    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public bool HideTitle { get; set; }

    /// <summary>
    /// Used as a composite format specifier: "yyyy-MM-dd" becomes the pattern "{0:yyyy-MM-dd}"
    /// applied to the cell value. It is ignored when ChildContent is set.
    /// </summary>
    [Parameter]
    public string? DateFormat { get; set; }

    /// <summary>
    /// When set, replaces the plain text value in each cell, although the cell's title attribute
    /// still comes from the compiled Field.
    /// </summary>
    [Parameter]
    public RenderFragment<TGridItem>? ChildContent { get; set; }

    /// <summary>
    /// Add classes to the header cell, e.g. to set its width.
    /// </summary>
    [Parameter]
    public string? Width { get; set; }

    /// <summary>
    /// Add classes.
    /// </summary>
    [Parameter]
    public string? Class { get; set; }

    /// <summary>
    /// Mapped by CalculateAlignment to text-left, text-center or text-right. Any other value adds
    /// no class.
    /// </summary>
    [Parameter]
    public Alignment Alignment { get; set; }


    ////////////////
    /// Variables
    ////////////////

    protected Func<TGridItem, object> CompiledExpression = null!;

    /// <summary>
    /// Holds the exact Field instance last compiled. The comparison is by reference, so a new
    /// expression object with identical text is still compiled again.
    /// </summary>
    protected Expression LastCompiledExpression = null!;

    /// <summary>
    /// Each template is built once on first access. The lambdas read properties at render time, so
    /// later parameter changes still show without rebuilding.
    /// </summary>
    protected RenderFragment? _headerTemplate;
    protected RenderFragment<TGridItem>? _cellTemplate;

    /// <summary>
    /// Null until this column is first clicked, and again after ClearSortDirection.
    /// CalculateSortDirection treats null like Descending, so the first click sorts ascending.
    /// </summary>
    protected SortOrder? SortDirection;

    #region [ Lifecycle ]

    /// <summary>
    /// Left empty: the column renders nothing where it is declared, and its output comes only
    /// through HeaderTemplate and CellTemplate.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
    }

    protected override void OnInitialized()
    {
        // Checked before registration, so a column without Field is never added to the grid.
        if (Field is null)
        {
            throw new ArgumentNullException(nameof(Field));
        }

        // Requires a cascading Grid. Without one, ParentGrid is null and this call throws
        // NullReferenceException.
        ParentGrid!.AddColumn(this);
    }

    protected override void OnParametersSet()
    {
        // Skips Expression.Compile, which is costly, when the parent re-renders with the same
        // expression object.
        if (ReferenceEquals(LastCompiledExpression, Field)) // Avoid repeating compilation
        {
            return;
        }

        CompiledExpression = Field.Compile();
        LastCompiledExpression = Field;
    }

    #endregion [ Lifecycle ]

    #region [ Templates ]

    internal RenderFragment HeaderTemplate
    {
        get
        {
            return _headerTemplate ??= __builder =>
            {
                // Example: Title "" with Field x => x.Name gives the header text "Name". Title
                // "Claim" is used as is.
                var columnTitle = Title is null
                    ? GetMemberName(Field)
                    : Title.HasCharacters()
                        ? Title
                        : GetMemberName(Field);

                // The sortable branch wraps the title in a button. Each branch uses its own
                // sequence numbers (0-6 and 7-9) so the diff never confuses the two shapes.
                if (ParentGrid!.Sortable)
                {
                    __builder.OpenElement(0, "th");
                    __builder.AddAttribute(1, "class", "sortable " + ParentGrid.HeaderCellClass + " " + Width);

                    // The same string ("ascending", "descending" or "none") serves as the
                    // aria-sort value and as the button's class.
                    __builder.AddAttribute(2, "aria-sort", CalculateSortDirectionString());

                    __builder.OpenElement(3, "button");
                    __builder.AddAttribute(4, "class", CalculateSortDirectionString());
                    // CalculateSortDirection runs at click time and flips SortDirection before
                    // SortByField receives it. This column is passed along so the grid can record
                    // it as the sorted column.
                    __builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ParentGrid.SortByField(Field, CalculateSortDirection(), this)));   
                    if (!HideTitle)
                    {
                        __builder.AddContent(6, columnTitle);
                    }
                    __builder.CloseElement();
                    
                    __builder.CloseElement();
                }
                else
                {
                    __builder.OpenElement(7, "th");
                    __builder.AddAttribute(8, "class", "cursor-pointer " + ParentGrid.HeaderCellClass + " " + Width);
                    if (!HideTitle)
                    {
                        __builder.AddContent(9, columnTitle);
                    }
                    __builder.CloseElement();
                }
            };
        }
    }

    private string CalculateSortDirectionString()
    {
        // Only the column the grid records as currently sorted reports a direction. Every other
        // column shows "none", even if its own SortDirection is still set.
        if (ReferenceEquals(ParentGrid!.CurrentlySortedColumn, this))
        {
            return SortDirection.GetValueOrDefault() == SortOrder.Ascending ? "ascending" : "descending";
        }

        return "none";
    }

    internal RenderFragment<TGridItem> CellTemplate
    {
        get
        {
            // The outer lambda runs once per row and captures rowData. The inner one writes that
            // row's td.
            return _cellTemplate ??= rowData =>
            {
                return __builder =>
                {
                    __builder.OpenElement(0, "td");
                    // Example: BodyCellClass "cell", Alignment Right and Class null produce "cell
                    // text-right ".
                    __builder.AddAttribute(1, "class", $"{ParentGrid!.BodyCellClass} {CalculateAlignment()} {Class}");
                    __builder.AddAttribute(1, "style", "max-width:34ch");

                    if (ParentGrid!.OnRowClick.HasDelegate)
                    {
                        __builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                        {
                            // Toggles membership: an item already in SelectedItems is removed,
                            // otherwise it is added. SelectedItemsChanged then receives the same
                            // collection.
                            if (ParentGrid.SelectableRows)
                            {
                                if(ParentGrid.SelectedItems.Contains(rowData)) {
                                    ParentGrid.SelectedItems.Remove(rowData);
                                } else {
                                    ParentGrid.SelectedItems.Add(rowData);
                                }
                                await ParentGrid.SelectedItemsChanged.InvokeAsync(ParentGrid.SelectedItems);
                            }
                            await ParentGrid.OnRowClick.InvokeAsync(rowData);
                        }));
                    } 
                    else if (ParentGrid!.SelectableRows) {
                        // Reached only when OnRowClick has no delegate, so the InvokeAsync below
                        // completes without calling anything.
                        __builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                        {
                            if(ParentGrid.SelectedItems.Contains(rowData)) {
                                ParentGrid.SelectedItems.Remove(rowData);
                            } else {
                                ParentGrid.SelectedItems.Add(rowData);
                            }
                            await ParentGrid.SelectedItemsChanged.InvokeAsync(ParentGrid.SelectedItems);
                            await ParentGrid.OnRowClick.InvokeAsync(rowData);
                        }));
                    }

                    if (ChildContent is null)
                    {                       
                        var value = CompiledExpression(rowData);
                        // A null value yields a null string, so the cell and its title stay empty.
                        var valueAsString = string.IsNullOrEmpty(DateFormat)
                            ? value?.ToString()
                            : string.Format($"{{0:{DateFormat}}}", value);

                        // The title repeats the text, so hovering shows it in full when the 34ch
                        // max-width cuts it off.
                        __builder.AddAttribute(ParentGrid.OnRowClick.HasDelegate ? 3 : 2, "title", valueAsString);
                        __builder.AddContent(ParentGrid.OnRowClick.HasDelegate ? 3 : 2, valueAsString);
                    }
                    else
                    {
                        // The title uses the raw value's ToString, so DateFormat does not apply
                        // here.
                        __builder
                            .AddAttribute(2, "title", CompiledExpression(rowData)?.ToString());
                        __builder
                            .AddContent(
                                ParentGrid.OnRowClick.HasDelegate ? 3 : 2,
                                ChildContent,
                                rowData);
                    }


                    __builder.CloseElement();
                };
            };
        }
    }

    #endregion [ Templates ]

    #region [ Helper Methods ]

    private string CalculateAlignment()
    {
        return Alignment switch
        {
            Alignment.Left => "text-left",
            Alignment.Center => "text-center",
            Alignment.Right => "text-right",
            _ => "",
        };
    }

    /// <summary>
    /// Accepts a plain member access, or a Convert wrapping one. A value-type member such as x
    /// =&gt; x.Amount is boxed to object and appears as a Convert. Anything else, such as a method
    /// call, throws NotSupportedException when the header renders without a usable Title.
    /// </summary>
    private static string GetMemberName<T>(Expression<T> expression)
    {
        return expression.Body switch
        {
            MemberExpression m => m.Member.Name,
            UnaryExpression u when u.Operand is MemberExpression m => m.Member.Name,
            _ => throw new System.NotSupportedException($"Expression of type '{expression.GetType()}' is not supported")
        };
    }

    /// <summary>
    /// After a reset, the next click on this column starts again at Ascending.
    /// </summary>
    public void ClearSortDirection()
    {
        SortDirection = null;
    }

    private SortOrder CalculateSortDirection()
    {
        // Example: Ascending becomes Descending, while Descending or null becomes Ascending.
        SortDirection = SortDirection == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;

        return SortDirection.Value;
    }    

    #endregion [ Helper Methods ]
}
