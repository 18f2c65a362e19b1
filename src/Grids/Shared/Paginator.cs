/*
 * Blazor component logic that changes the page size or page index on the cascaded grid items
 * provider, then invokes OnChange so the page change is reported.
 */
using ClaimsManagement.Languages;
using Microsoft.AspNetCore.Components;

namespace Enable.Design.Grids.Shared;

public partial class Paginator<TGridItem> : ComponentBase
{
    [CascadingParameter] GridItemsProvider<TGridItem> ItemsProvider { get; set; } = null!;
    [Parameter][EditorRequired] public System.Action? OnChange { get; set; }
    [Parameter] public string? Class { get; set; }

    private void SetPageSize(ChangeEventArgs args)
    {
        // int.Parse throws if the selected value is null or not an integer string.
        var pageSize = int.Parse(args.Value?.ToString()!);
        ItemsProvider.PageSize = pageSize;
        OnChange?.Invoke();
    }

    private void LoadNextPage()
    {
        ItemsProvider.PageIndex++;
        OnChange?.Invoke();
    }

    private void LoadPreviousPage()
    {
        ItemsProvider.PageIndex--;
        OnChange?.Invoke();
    }
}
