using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Enable.Design.Filters;

/// <summary>
/// Dropdown that lets the user pick several options. It keeps the selection in .NET and reports it
/// when the dropdown closes or is cleared.
/// </summary>
public class MultiSelectFilter : ComponentBase, IAsyncDisposable
{
    private IJSObjectReference _module = null!;
    private ElementReference? _multiSelectFilter;
    private DotNetObjectReference<MultiSelectFilter> _self = null!;

    // Private list to store selected options
    private readonly List<FilterRecord> _selectedOptions = new();

    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;
    
    /// <summary>
    /// The filter to be displayed.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public string Label { get; set; } = null!;
    
    /// <summary>
    /// The options to be displayed within the filter.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public FilterRecord[] Options { get; set; } = null!;
    
    /// <summary>
    /// Should include Search Field.
    /// </summary>
    [Parameter]
    public bool IncludeSearch { get; set; }
    
    /// <summary>
    /// Should include Clear selection Panel.
    /// </summary>
    [Parameter]
    public bool IncludeClearPanel { get; set; }
    
    /// <summary>
    /// The event callback when the filter is opened
    /// </summary>
    [Parameter]
    public EventCallback FilterOpened { get; set; }

    /// <summary>
    /// The event callback when the filter is closed. Returns all selected options.
    /// </summary>
    [Parameter]
    public EventCallback<FilterRecord[]> FilterClosed { get; set; }
    
    /// <summary>
    /// The event callback when the search string is changed. Returns the searched string.
    /// </summary>
    [Parameter]
    public EventCallback<string> SearchTermChanged { get; set; }

    /// <summary>
    /// The format of the string that is shown, when multiple options are selected.
    /// If two filters are selected at once the text on the Input Field will look like 'Name and 1 more'.
    /// In this example the format would be: '{0} and {1} more'
    /// </summary>
    [Parameter]
    [EditorRequired]
    public string MultipleValueString { get; set; } = null!;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "eds-filter");
        builder.AddAttribute(1, "label", Label);
        // Summary text for the closed filter, built from the current selection by GetValueString.
        builder.AddAttribute(2, "value", ValueString);
        builder.AddAttribute(3, "include-search", IncludeSearch);
        builder.AddAttribute(4, "include-secondary-list", IncludeClearPanel);
        builder.AddElementReferenceCapture(5, element => _multiSelectFilter = element);

        builder.OpenElement(6, "ul");
        builder.AddAttribute(7, "slot", "main-list");
        builder.AddAttribute(8, "class", "eds-filter-dropdown__listing");
        // Each option closes over its own record, so a click toggles exactly that record.
        foreach (var option in Options)
        {
            builder.OpenElement(9, "li");
            builder.AddAttribute(10, "tabindex", "0");
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleOptionClick(option)));
            // Uses record value equality, so an option with the same Id and Name counts as
            // selected even if it is a different instance.
            builder.AddAttribute(12, "class", _selectedOptions.Contains(option) ? "selected" : "");
            builder.AddContent(13, option.Name);
            builder.CloseElement();
        }
        builder.CloseElement();

        if (IncludeClearPanel)
        {
            builder.OpenElement(14, "ul");
            builder.AddAttribute(15, "slot", "secondary-list");
            builder.AddAttribute(16, "class", "eds-filter-dropdown__listing");
            builder.OpenElement(17, "li");
            builder.AddAttribute(18, "tabindex", "0");
            // Clearing reports an empty array through FilterClosed right away, without waiting for
            // the dropdown to close.
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Reset));
            builder.AddContent(20, "Clear selection");
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Method to Reset all the selected filters.
    /// </summary>
    public async Task Reset()
    {
        // Clears the list itself, so the array passed next is a fresh empty snapshot.
        _selectedOptions.Clear();
      await  FilterClosed.InvokeAsync(_selectedOptions.ToArray());
    }

    private string ValueString => GetValueString();

    /// <inheritdoc />
    protected override void OnInitialized()
    {
        _self = DotNetObjectReference.Create(this);
    }

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
         // Runs once; this component does not send later changes to Options or Label to
         // JavaScript.
         await (await GetModule()).InvokeVoidAsync("initMultiSelectFilter", _multiSelectFilter, _self);
        }
    }
    /// <summary>
    /// This method is triggered, when clicking on a filter within the component.
    /// This will add / remove the element from the selected items.
    /// </summary>
    /// <param name="option"></param>
    public void HandleOptionClick(FilterRecord option)
    {
        // Toggles the option. Duplicates cannot build up, because an option that is already
        // present is removed instead of added again.
        if (_selectedOptions.Contains(option))
        {
            _selectedOptions.Remove(option);
        }
        else
        {
            _selectedOptions.Add(option);
        }
    }

    /// <summary>
    /// JsInvokable method, triggered, when the dropdown is opened.
    /// </summary>
    [JSInvokable]
    public async Task OnFilterOpened()
    {
        await FilterOpened.InvokeAsync();
    }

    /// <summary>
    /// JsInvokable method, triggered, when the dropdown gets closed.
    /// </summary>
    [JSInvokable]
    public async Task OnFilterClosed()
    {
        // Sends a copy of the selection, so handlers cannot change the internal list.
        await FilterClosed.InvokeAsync(_selectedOptions.ToArray());
    }

    /// <summary>
    /// JsInvokable method, triggered, when the search string gets changed.
    /// </summary>
    /// <param name="searchTerm"></param>
    [JSInvokable]
    public async Task OnSearchTermChanged(string searchTerm)
    {
        await SearchTermChanged.InvokeAsync(searchTerm);
    }


    private string GetValueString()
    {
        // The first option the user selected is shown by name. For example, with three selected
        // and the format "{0} and {1} more", the text is "A and 2 more". A format containing
        // indexes other than {0} and {1} throws FormatException.
        return _selectedOptions.Count switch
        {
            0 => string.Empty,
            1 => _selectedOptions.First().Name,
            _ => string.Format(MultipleValueString, _selectedOptions.First().Name, _selectedOptions.Count - 1)
        };
    }
    
    private async Task<IJSObjectReference> GetModule()
    {
        _module ??= await JsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Enable.Design/Filters/MultiSelectFilter.razor.js");
        return _module;
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        _self?.Dispose();
        if (_module is not null)
            await _module.DisposeAsync();
    }

    /// <summary>
    /// FilterRecord with a displayed Name that can be associated by an Id.
    /// </summary>
    /// <param name="Id">A unique id for the record.</param>
    /// <param name="Name">The displayed name of the record.</param>
    public record FilterRecord(string Id, string Name);
}
