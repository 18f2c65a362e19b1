/*
 * Renders an eds-filter dropdown that lists Options, keeps one chosen option in _selectedOption
 * and shows its name as the filter's value. Clicking an option toggles it and asks the script
 * module to close the dropdown. The selection reaches the parent through FilterClosed, raised from
 * OnFilterClosed, from Reset with null, and once at initialization when a valid
 * InitiallySelectedItem is given. The script, set up after the first render with a .NET reference,
 * also forwards open events and search text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Enable.Design.Filters;

public partial class SingleSelectFilter : ComponentBase, IAsyncDisposable
{
    private FilterRecord? _selectedOption;
    private IJSObjectReference? _module;
    private ElementReference? _singleSelectFilter;
    private DotNetObjectReference<SingleSelectFilter>? _self;
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "eds-filter");
        __builder.AddAttribute(1, "label", Label);
        __builder.AddAttribute(2, "value", ValueString);
        // A bool attribute renders as present when true and is omitted when false.
        __builder.AddAttribute(3, "include-search", IncludeSearch);
        __builder.AddAttribute(4, "include-secondary-list", IncludeClearPanel);
        __builder.AddElementReferenceCapture(5, __val 
            => _singleSelectFilter = __val);
        
        __builder.OpenElement(6, "ul");
        __builder.AddAttribute(7, "slot", "main-list");
        // Label is lower-cased into a class name, so "Status" gives "status-options", and a label
        // with spaces yields several classes.
        __builder.AddAttribute(8, "class", "eds-filter-dropdown__listing " 
            + Label.ToLower() + "-options");
        foreach (var option in Options)
        {
            __builder.OpenElement(9, "li");
            __builder.AddAttribute(10, "tabindex", "0");
            __builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(
                this, () => HandleOptionClick(option)));
            // Matching is by Id only, not by record equality, so a record with the same Id but
            // another Name still shows as selected.
            __builder.AddAttribute(12, "class", _selectedOption?.Id == option.Id ? "selected" : "");
            __builder.AddContent(13, option.Name);
            __builder.CloseElement();
        }
        __builder.CloseElement();

        if (IncludeClearPanel)
        {
            __builder.OpenElement(14, "ul");
            __builder.AddAttribute(15, "slot", "secondary-list");
            __builder.AddAttribute(16, "class", "eds-filter-dropdown__listing");
            __builder.OpenElement(17, "li");
            __builder.AddAttribute(18, "tabindex", "0");
            __builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(
                this, Reset));
            __builder.AddContent(20, "Clear selection");
            __builder.CloseElement();
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }
    
    [Parameter, EditorRequired] public required string Label { get; set; }
    [Parameter, EditorRequired] public required FilterRecord[] Options { get; set; }
    [Parameter] public FilterRecord? InitiallySelectedItem { get; set; }
    [Parameter] public bool IncludeSearch { get; set; } = false;
    [Parameter] public bool IncludeClearPanel { get; set; } = false;
    [Parameter] public EventCallback FilterOpened { get; set; }
    [Parameter] public EventCallback<FilterRecord?> FilterClosed { get; set; }
    [Parameter] public EventCallback<string> SearchTermChanged { get; set; }
    
    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;

    public async Task Reset()
    {
        _selectedOption = null;
        // Here FilterClosed receives null directly rather than through the script's close event.
        await FilterClosed.InvokeAsync(null);
        await CloseDropdown();
    }
    
    private string ValueString => GetValueString();

    protected override async Task OnInitializedAsync()
    {
        _self = DotNetObjectReference.Create(this);

        // Initialization runs once, so later changes to InitiallySelectedItem are not applied.
        if (InitiallySelectedItem is not null) await SelectOption(InitiallySelectedItem);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            var module = await GetModule();
            await module.InvokeVoidAsync("initSingleSelectFilter", _singleSelectFilter, _self);
        }
    }

    public async Task HandleOptionClick(FilterRecord option)
    {
        // Clicking the selected option again clears it, and any other option replaces it.
        _selectedOption = _selectedOption?.Id == option.Id ? null : option;

        await CloseDropdown();
    }

    [JSInvokable]
    public async Task OnFilterOpened()
    {
        await FilterOpened.InvokeAsync();
    }

    [JSInvokable]
    public async Task OnFilterClosed()
    {
        await FilterClosed.InvokeAsync(_selectedOption);
    }

    [JSInvokable]
    public async Task OnSearchTermChanged(string searchTerm)
    {
        await SearchTermChanged.InvokeAsync(searchTerm);
    }

    private string GetValueString()
    {
        if (_selectedOption is null) return "";
        return _selectedOption.Name;
    }

    private async Task<IJSObjectReference> GetModule()
    {
        return _module ??= await JsRuntime.InvokeAsync<IJSObjectReference>("import",
            "./_content/Enable.Design/Filters/SingleSelectFilter.razor.js");
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        _self?.Dispose();
        if (_module is not null)
            await _module.DisposeAsync();
    }

    private async Task CloseDropdown()
    {
        // This does nothing until the first-render import has set _module.
        if (_module is not null)
            await _module.InvokeVoidAsync("closeDropdown", _singleSelectFilter);
    }

    private async Task SelectOption(FilterRecord selectedOption)
    {
        // An InitiallySelectedItem whose Id is not among Options is ignored. When it matches, the
        // passed record itself is kept, so its own Name is what the filter shows, and FilterClosed
        // fires during initialization.
        var isValidOption = Options.Any(o => o.Id == selectedOption.Id);

        if (isValidOption)
        {
            _selectedOption = selectedOption;
            await OnFilterClosed();
        }
    }

    public record FilterRecord(string Id, string Name);
}
