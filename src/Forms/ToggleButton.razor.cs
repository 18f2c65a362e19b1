using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Enable.Design.Forms;
/// <summary>
/// Multi-state toggle that renders an eds-toggle-button custom element and pushes its States to a
/// JavaScript module, which calls back through OnSelectedStateChanged.
/// </summary>
public class ToggleButton: ComponentBase, IAsyncDisposable
{
    private ElementReference? _toggleWrapper;
    private DotNetObjectReference<ToggleButton> _self = null!;
    private IJSObjectReference _module = null!;
    /// <summary>
    /// Last States array sent to JavaScript; starting empty means any non-empty States differs on
    /// the first parameter set.
    /// </summary>
    private EdsToggleButtonState[] _states = Array.Empty<EdsToggleButtonState>();

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// The ToggleButton States that get displayed in the Toggle.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public EdsToggleButtonState[] States { get; set; } = null!;

    /// <summary>
    /// If the ToggleButton gets selected.
    /// </summary>
    [Parameter]
    public EventCallback<string> SelectedStateChanged { get; set; }

    /// <summary>
    /// The currently selected StateID. This selects one of the items in the States property to be active on load.
    /// </summary>
    [Parameter]
    public string SelectedState { get; set; } = "0";

    /// <summary>
    /// Set once per instance to a new Guid so that several toggles on one page get distinct names.
    /// </summary>
    private string? _name;

    /// <summary>
    /// The name of the current active state. This is handled by the component internally.
    /// </summary>
    [Parameter]
    public string? CurrentState { get; set; } = null;

    /// <summary>
    /// If the ToggleButton should be disabled.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The wrapper div, not the custom element, is what gets passed to the JavaScript module,
        // so the script has to look inside it.
        builder.AddElementReferenceCapture(1, element => _toggleWrapper = element);
        builder.OpenElement(2, "eds-toggle-button");
        builder.AddAttribute(3, "name", _name);
        builder.AddAttribute(4, "currentstate", CurrentState);
        builder.AddAttribute(5, "disabled", Disabled ? "true" : "false");
        // This is only a string attribute naming the callback; the JavaScript side reaches the
        // .NET method through the object reference passed at init.
        builder.AddAttribute(6, "SelectedStateChanged", "OnSelectedStateChanged");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// JsInvokable method for JavaScript, is triggered when the SelectedState changes.
    /// </summary>
    /// <param name="selectedState"></param>
    [JSInvokable]
    public async Task OnSelectedStateChanged(string selectedState)
    {
        await SelectedStateChanged.InvokeAsync(selectedState);
    }

    /// <inheritdoc />
    protected override void OnInitialized()
    {
        _name = Guid.NewGuid().ToString();
        _self = DotNetObjectReference.Create(this);

        // Copies SelectedState once at initialization; later changes to SelectedState are not
        // copied to CurrentState by this method.
        CurrentState = SelectedState;

    }

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Imported only after the first render because the element reference is not filled in
            // before then.
            _module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Enable.Design/Forms/ToggleButton.razor.js");
            await _module.InvokeVoidAsync("initToggle", _toggleWrapper, _self, States);
        }
    }

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        // Compares records by value, element by element and in order, so a new array with equal Id
        // and Label pairs does not trigger a resend. Before the first render has imported the
        // module there is no element yet, and initToggle carries the States instead.
        if (_module is not null && !States.SequenceEqual(_states))
        {
            _states = States;
            await (await GetModule()).InvokeVoidAsync("onStatesChanged", _toggleWrapper, _self, States);
        }
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        _self?.Dispose();
        if(_module is not null)
            await _module.DisposeAsync();
    }

    /// <summary>
    /// Imports the module on first use and reuses it afterwards, no matter which lifecycle method
    /// reaches it first.
    /// </summary>
    private async Task<IJSObjectReference> GetModule()
    {
        if (_module is null)
        {
            _module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Enable.Design/Forms/ToggleButton.razor.js");
        }
        return _module;
    }

    /// <summary>
    /// The EDS ToggleButton State.
    /// </summary>
    /// <param name="Id">The id of the state. This value must be unique.</param>
    /// <param name="Label">The label that will be displayed in the ToggleButton.</param>
    public record EdsToggleButtonState(string Id, string Label);
}
