using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Enable.Design.Forms;

/// <summary>
/// Hosts the eds-auto-fill-search custom element; searching, selecting and clearing happen in the
/// browser script and are reported back through the JSInvokable methods below.
/// </summary>
public class AutoFillSearch : ComponentBase, IAsyncDisposable
{
    private IJSObjectReference? _module;
    private ElementReference? _autofillPicker;
    private DotNetObjectReference<AutoFillSearch>? _self;

    /// <inheritdoc />
    protected override void BuildRenderTree(
        RenderTreeBuilder builder
    )
    {
        builder.OpenElement(0, "eds-auto-fill-search");
        builder.AddAttribute(1, "placeholdertext", PlaceholderText);
        builder.AddAttribute(2, "prefixtext", PrefixText);
        // Booleans are sent as "true"/"false" strings because the custom element reads them as
        // attribute text.
        builder.AddAttribute(3, "multiselect", IsMultiSelect ? "true" : "false");
        builder.AddAttribute(4, "showviewmore", ShowViewMore ? "true" : "false");
        builder.AddAttribute(5, "viewmoretext", ViewMoreText);
        builder.AddAttribute(6, "maxnumofitems", MaxNumberOfItems);
        builder.AddAttribute(7, "clearsearcharialabel", "Clear search term");
        builder.AddAttribute(8, "emptylisttext", EmptyListText);
        builder.AddAttribute(9, "appearance", Appearance);
        builder.AddAttribute(10, "disabled", Disabled ? "true" : "false");
        builder.AddAttribute(11, "id", Id);
        builder.AddElementReferenceCapture(12, __value => _autofillPicker = __value);
        builder.CloseElement();
    }

    /// <summary>
    /// The component required JS injection.
    /// </summary>
    [Inject]
    private IJSRuntime JsRuntime { get; set; } = default!;

    /// <summary>
    /// The placeholder text shown in the search input.
    /// </summary>
    [Parameter] public string PlaceholderText { get; set; } = string.Empty;

    /// <summary>
    /// The text that will display before the search input - useful for displaying instructions.
    /// </summary>
    [Parameter] public string? PrefixText { get; set; }

    /// <summary>
    /// Internal backing field for <see cref="Items"/> - used to determine whether items have changed on the client side.
    /// </summary>
    private DropdownItem[] _items = Array.Empty<DropdownItem>();

    /// <summary>
    /// Internal backing field for <see cref="SelectedItems"/> - used to determine whether items have changed on the client side.
    /// </summary>
    private DropdownItem[] _selectedItems = Array.Empty<DropdownItem>();

    /// <summary>
    /// The array of items to display in the dropdown.
    /// </summary>
    [Parameter, EditorRequired] public DropdownItem[] Items { get; set; } = default!;

    /// <summary>
    /// The default item to use - this will display orientation regarding AutoFillSearch's capability
    /// </summary>
    [Parameter] public DropdownItem? DefaultItem { get; set; }

    /// <summary>
    /// Should the view more button display.
    /// </summary>
    [Parameter] public bool ShowViewMore { get; set; }

    /// <summary>
    /// The text for the view more button.
    /// </summary>
    [Parameter] public string ViewMoreText { get; set; } = "View more";

    /// <summary>
    /// The text for when the item list is empty.
    /// </summary>
    [Parameter] public string EmptyListText { get; set; } = "No results found";

    /// <summary>
    /// The maximum number of items to display in the dropdown.
    /// </summary>
    [Parameter] public int MaxNumberOfItems { get; set; } = 5;

    /// <summary>
    /// The currently selected items.
    /// </summary>
    [Parameter] public DropdownItem[] SelectedItems { get; set; } = Array.Empty<DropdownItem>();

    /// <summary>
    /// The appearance style of the input.
    /// </summary>
    [Parameter] public string Appearance { get; set; } = "rounded";

    /// <summary>
    /// Should the input be disabled.
    /// </summary>
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// The callback to run when the fetch all button is clicked.
    /// </summary>
    [Parameter] public EventCallback ViewMoreClicked { get; set; }

    /// <summary>
    /// The callback to run when the user makes has typed enough to prompt a search.
    /// </summary>
    [Parameter, EditorRequired] public EventCallback<string> SearchTermChanged { get; set; }

    /// <summary>
    /// The callback to run when the user has selected an option.
    /// </summary>
    [Parameter] public EventCallback<DropdownItem> SingleItemSelected { get; set; }

    /// <summary>
    /// The callback to run when the user has selected options from a multi-select scenario.
    /// </summary>
    [Parameter] public EventCallback<DropdownItem[]> MultipleItemsSelected { get; set; }

    /// <summary>
    /// The callback to run when the user has cleared the selected items by clicking on a selected pill or backspace.
    /// </summary>
    [Parameter] public EventCallback ItemsCleared { get; set; }

    /// <summary>
    /// Does the picker support multiple item selection, and does it need the required callback.
    /// </summary>
    [Parameter, EditorRequired] public bool IsMultiSelect { get; set; }

    /// <summary>
    /// The HTML ID of the component.
    /// </summary>
    [Parameter] public string? Id { get; set; }

    /// <summary>
    /// Clears selected items from the picker and resets the component.
    /// </summary>
    public async Task Reset()
    {
        // Clears the selection in the browser only; SelectedItems and _selectedItems are left
        // unchanged here.
        await (await GetModule()).InvokeVoidAsync("clearSelectedItems", _autofillPicker);
    }

    /// <inheritdoc />
    protected override void OnInitialized()
    {
        // We must have at least one callback so we know what item was selected
        if (!SingleItemSelected.HasDelegate && !MultipleItemsSelected.HasDelegate)
        {
            // Checked at initialisation only, so a callback removed later is not detected.
            throw new InvalidOperationException("AutoFillSearch requires a callback for SingleItemSelected or MultipleItemsSelected");
        }

        // If multiple select is true, we must have a multi-select callback, so we know when a user has selected one or more options at the same time.
        if (IsMultiSelect && !MultipleItemsSelected.HasDelegate)
        {
            throw new InvalidOperationException(
                "AutoFillSearch requires a MultipleItemsSelected callback for multi-select pickers.");
        }

        // If multi-select is false, we must have a single-select callback, so we know when a user has selected a single option.
        if (!IsMultiSelect && !SingleItemSelected.HasDelegate)
        {
            throw new InvalidOperationException(
                "AutoFillSearch requires  a SingleItemSelected callback for single-select pickers.");
        }

        // Created after the callback checks so an invalid configuration throws before any JS
        // reference exists.
        _self = DotNetObjectReference.Create(this);
    }

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // NOTE: This will not get new items if the user views and performs a query by clicking the view more button.
        if (firstRender)
        {
            // DefaultItem is sent only on first render; changing it later has no effect on the
            // picker.
            await (await GetModule()).InvokeVoidAsync("initAutoFillSearch", _autofillPicker, _self, DefaultItem);
            // Items and SelectedItems given before the element existed are sent now.
            await OnParametersSetAsync();
        }
    }

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        // If the dropdown items are different from the ones provided. Before the first render has
        // imported the module there is no element to send them to, so nothing is sent or stored.
        if (_module is not null && !Items.SequenceEqual(_items))
        {
            // Stores the same array reference, so mutating the caller's array in place after this
            // point would not be detected as a change on the next comparison.
            _items = Items;
            await (await GetModule()).InvokeVoidAsync("updateDropdownItems", _autofillPicker, Items);
        }

        // If the selected items are different from the ones provided.
        if (_module is not null && !SelectedItems.SequenceEqual(_selectedItems))
        {
            // SequenceEqual compares DropdownItem records by value, so a new array holding equal
            // items does not trigger an update.
            _selectedItems = SelectedItems;
            await (await GetModule()).InvokeVoidAsync("updateSelectedItems", _autofillPicker, SelectedItems);
        }
    }

    [JSInvokable]
    public async Task OnViewMoreClicked() => await ViewMoreClicked.InvokeAsync();

    [JSInvokable]
    public async Task OnSearchTermChanged(string searchTerm) =>
        await SearchTermChanged.InvokeAsync(searchTerm);

    /// <summary>
    /// Ignored in multi-select mode so only the callback matching IsMultiSelect fires.
    /// </summary>
    [JSInvokable]
    public async Task OnSingleItemSelected(DropdownItem item)
    {
        if (!IsMultiSelect) await SingleItemSelected.InvokeAsync(item);
    }

    /// <summary>
    /// Ignored in single-select mode for the same reason as OnSingleItemSelected.
    /// </summary>
    [JSInvokable]
    public async Task OnMultipleItemsSelected(DropdownItem[] items)
    {
        if (IsMultiSelect) await MultipleItemsSelected.InvokeAsync(items);
    }

    [JSInvokable]
    public async Task OnItemsCleared() => await ItemsCleared.InvokeAsync();

    /// <summary>
    /// Helper method to get the JS module for the current component.
    /// </summary>
    /// <returns>
    /// An instance of <see cref="IJSObjectReference"/>. If the instance already exists, the existing one is returned, otherwise a new instance is created.
    /// </returns>
    private async Task<IJSObjectReference> GetModule()
    {
        // Lazily imported on first use, at the first render; later calls reuse the cached module.
        _module ??= await JsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Enable.Design/Forms/AutoFillSearch.razor.js");
        return _module;
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        _self?.Dispose();
        if (_module is not null)
        {
            await _module.DisposeAsync();
        }
    }

    /// <summary>
    /// The main item interface for autofill elements.
    /// </summary>
    /// <param name="Id">The unique identifier for the dropdown item.</param>
    /// <param name="Name">The display name of the dropdown item.</param>
    public record DropdownItem(string Id, string Name);
}
