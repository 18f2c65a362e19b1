using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace Enable.Design.Forms;

/// <summary>
/// On/off switch that renders an eds-toggle-switch custom element and mirrors its checked state
/// between JavaScript and the Checked parameter.
/// </summary>
public class ToggleSwitch : ComponentBase, IAsyncDisposable
{
    private ElementReference? _toggleWrapper;
    private DotNetObjectReference<ToggleSwitch> _self = null!;
    private IJSObjectReference _module = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// If the ToggleSwitch is checked.
    /// </summary>
    [Parameter]
    public bool Checked { get; set; }

    /// <summary>
    /// If the ToggleSwitch gets (un)checked.
    /// </summary>
    [Parameter]
    public EventCallback<bool> CheckedChanged { get; set; }

    /// <summary>
    /// The label of the Toggle.
    /// </summary>
    [Parameter]
    public string? Label { get; set; }

    /// <summary>
    /// The text that will be displayed when toggled on. This is also used for AssistiveText.
    /// </summary>
    [Parameter]
    public string? DescriptionOn { get; set; }

    /// <summary>
    /// The text that will be displayed when toggled off. This is also used for AssistiveText.
    /// </summary>
    [Parameter]
    public string? DescriptionOff { get; set; }

    private string? _name;

    /// <summary>
    /// If the ToggleSwitch should be disabled.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddElementReferenceCapture(1, element => _toggleWrapper = element);
        builder.OpenElement(2, "eds-toggle-switch");
        builder.AddAttribute(3, "name", _name);
        builder.AddAttribute(4, "label", Label);
        builder.AddAttribute(5, "descriptionon", DescriptionOn);
        builder.AddAttribute(6, "descriptionoff", DescriptionOff);
        // Passed as a bool, whereas disabled is passed as the string "true" or "false".
        builder.AddAttribute(7, "checked", Checked);
        builder.AddAttribute(8, "disabled", Disabled ? "true" : "false");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// JsInvokable method for JavaScript, is triggered when the ToggleState changes.
    /// </summary>
    /// <param name="toggleState"></param>
    [JSInvokable]
    public async Task OnToggleChanged(bool toggleState)
    {
        // Updates the local value before notifying the parent, so Checked matches the switch even
        // if the parent does not write it back.
        Checked = toggleState;

        await CheckedChanged.InvokeAsync(Checked);
    }

    /// <inheritdoc />
    protected override void OnInitialized()
    {
        _name = Guid.NewGuid().ToString();
        _self = DotNetObjectReference.Create(this);
    }

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        // _module is null until the first render has finished, so parameter changes made before
        // then are not sent. The initToggle call carries the initial Checked value instead.
        if(_module is not null)
            await _module.InvokeVoidAsync("setToggle", _toggleWrapper, Checked);


        await base.OnParametersSetAsync();
    }

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Enable.Design/Forms/ToggleSwitch.razor.js");
            // Sends the Checked value as it stands after the first render; later changes go
            // through setToggle.
            await _module.InvokeVoidAsync("initToggle", _toggleWrapper, _self, Checked);
        }
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        // The object reference is released before the module, after which JavaScript can no longer
        // call back into this instance.
        _self?.Dispose();
        
        if (_module is not null)
            await _module.DisposeAsync();
    }
}
