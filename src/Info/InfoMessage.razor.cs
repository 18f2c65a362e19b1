using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Enable.Design.Info;

/// <summary>
/// Hosts the eds-info-message custom element and bridges it to .NET so the browser script can
/// report action button clicks back through ActionClick.
/// </summary>
public class InfoMessage : ComponentBase, IAsyncDisposable
{

    /// <inheritdoc />
    protected override void BuildRenderTree(
        RenderTreeBuilder builder
        )
    {
        builder.OpenElement(0, "eds-info-message");
        builder.AddAttribute(1, "status", StatusTypeToString(Status));
        builder.AddAttribute(2, "display", DisplayTypeToString(Display));
        builder.AddAttribute(3, "message", Message);
        builder.AddAttribute(4, "actionText", ActionText);
        // The captured reference is only populated after the first render, which is why the script
        // is initialised in OnAfterRenderAsync rather than earlier.
        builder.AddElementReferenceCapture(5, __value => _infoMessage = __value);
        builder.CloseElement();
    }

    /// <summary>
    /// Enum representing the type of the status of the information message.
    /// </summary>
    public enum StatusType
    {
        Info,
        Warning,
        Success,
        Error
    }

    /// <summary>
    /// Enum representing the type of the information display.
    /// </summary>
    public enum DisplayType
    {
        Inline,
        Block
    }

    private ElementReference? _infoMessage;
    private DotNetObjectReference<InfoMessage>? _self;
    private IJSObjectReference? _module;

    /// <summary>
    /// The JS Interop service.
    /// </summary>
    [Inject]
    private IJSRuntime JS { get; set; } = default!;

    /// <summary>
    /// The text component is to return to the user.
    /// </summary>
    [Parameter, EditorRequired] public string Message { get; set; } = default!;

    /// <summary>
    /// The text for action button
    /// </summary>
    [Parameter] public string ActionText { get; set; } = string.Empty;

    /// <summary>
    /// The status of the information message, AKA what kind of message that should be displayed.
    /// </summary>
    [Parameter] public StatusType Status { get; set; }

    /// <summary>
    /// Determines if the info display will be inline or a block.
    /// </summary>
    [Parameter] public DisplayType Display { get; set; }

    /// <summary>
    /// Callback that fires when the actionButton is clicked.
    /// </summary>
    [Parameter] public EventCallback ActionClick { get; set; }

    /// <inheritdoc />
    protected override void OnInitialized()
    {
        // Created once per instance and passed to the script so it can call OnActionClicked; it is
        // disposed in DisposeAsync.
        _self = DotNetObjectReference.Create(this);
    }

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Initialisation runs once; later renders only update element attributes, which the script
        // reads from the element itself.
        if (firstRender)
        {
            _module = await GetModule();

            await _module.InvokeVoidAsync(
                "initInfoMessage",
                _infoMessage,
                _self
            );
        }
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        // Releasing the reference stops the script from calling back into a disposed component.
        _self?.Dispose();

        if (_module is not null)
        {
            await _module.DisposeAsync();
        }
    }

    private async Task<IJSObjectReference> GetModule()
    {
        // Caches the imported module so repeated calls reuse one import per component instance.
        return _module ??= await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Enable.Design/Info/InfoMessage.razor.js");
    }

    /// <summary>
    /// Called from the browser script by name, so renaming this method breaks the action button.
    /// </summary>
    [JSInvokable]
    public async Task OnActionClicked() => await ActionClick.InvokeAsync();

    private static string StatusTypeToString(StatusType statusType)
    {
        // Any value not listed, including Info, falls back to "info".
        return statusType switch
        {
            StatusType.Warning => "warning",
            StatusType.Success => "success",
            StatusType.Error => "error",
            _ => "info"
        };
    }

    private static string DisplayTypeToString(DisplayType displayType)
    {
        // Only Block maps to "block"; every other value renders as "inline".
        return displayType switch
        {
            DisplayType.Block => "block",
            _ => "inline"
        };
    }
}
