/*
 * Renders an eds-drawer custom element with body and control-region slots and keeps a reference to
 * that element. The script module is imported after the first render, when the element exists.
 * Open, Close and Toggle then pass the captured element to the module's functions of the same
 * names. Until that import finishes, these three methods return without doing anything.
 * DisposeAsync releases the object reference and the module.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Enable.Design.Drawer;

public class Drawer : ComponentBase, IAsyncDisposable
{
    [Parameter] public bool FullScreen { get; set; }
    [Parameter] public bool UseControlRegion { get; set; } = true;
    [Parameter] public RenderFragment BodyContent { get; set; }
    [Parameter] public RenderFragment ControlRegionContent { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; }
    private IJSObjectReference _module;
    private ElementReference? _drawer;
    private DotNetObjectReference<Drawer> _self;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "eds-drawer");
        // Bool values are passed as they are, so Blazor renders each attribute when true and omits
        // it when false.
        builder.AddAttribute(1, "use-control-region", UseControlRegion);
        builder.AddAttribute(2, "full-screen", FullScreen);
        // The capture runs when the element is rendered, so _drawer stays null before the first
        // render.
        builder.AddElementReferenceCapture(3, value => _drawer = value);
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "slot", "content");
        builder.AddContent(6, BodyContent);
        builder.CloseElement();
        builder.AddMarkupContent(7, "\n    ");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "slot", "control-region");
        builder.AddContent(10, ControlRegionContent);
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        // Created but never passed to script; released in DisposeAsync.
        _self = DotNetObjectReference.Create(this);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _module = await JsRuntime.InvokeAsync<IJSObjectReference>("import",
                "./_content/Enable.Design/Drawer/Drawer.razor.js");
        }
    }

    public async Task Open()
    {
        if (_module != null)
        {
            await _module.InvokeVoidAsync("open", _drawer);
        }
    }

    public async Task Close()
    {
        if (_module != null)
        {
            await _module.InvokeVoidAsync("close", _drawer);
        }
    }

    public async Task Toggle()
    {
        if (_module != null)
        {
            await _module.InvokeVoidAsync("toggle", _drawer);
        }
    }

    public async ValueTask DisposeAsync()
    {
        _self?.Dispose();
        // The module is null if the component is removed before the first-render import completes,
        // so disposal skips it in that case.
        if (_module != null)
        {
            await _module.DisposeAsync();
        }
    }
}
