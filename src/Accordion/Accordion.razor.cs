/*
 * Renders an eds-accordion custom element whose header and content slots hold the HeaderContent
 * and ChildContent fragments. Open, disabled and heading size are passed to it as text attributes.
 * Each time parameters are set, the component makes sure a script module has been imported, and it
 * imports it only on the first pass. Keydown events on the element go through
 * HandleAccordionNavigation, which forwards arrow keys to that module. DisposeAsync releases the
 * module once the component is removed.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Enable.Design.Accordion;

public class Accordion : ComponentBase, IAsyncDisposable
{
    public enum AccordionHeadingSize
    {
        Large,
        Medium,
        Small,
    }

    [Parameter, EditorRequired] public bool Open { get; set; }
    [Parameter] public bool Disabled { get; set; } = false;
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter] public RenderFragment HeaderContent { get; set; }
    [Parameter] public AccordionHeadingSize HeadingSize { get; set; } = AccordionHeadingSize.Medium;
    [Inject] IJSRuntime JsRuntime { get; set; }
    private IJSObjectReference _module;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "eds-accordion");
        builder.AddAttribute(1, "id", "eds-accordion-web-default");
        builder.AddAttribute(2, "headingsize", GetHeadingSize());
        // Written as the strings "true" or "false" so the attribute is always present; a plain
        // bool would make Blazor drop the attribute when false.
        builder.AddAttribute(3, "open", Open ? "true" : "false");
        builder.AddAttribute(4, "disabled", Disabled ? "true" : "false");
        builder.AddAttribute(5, "onkeydown",
            EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleAccordionNavigation));
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "slot", "header");
        builder.AddContent(8, HeaderContent);
        builder.CloseElement();
        builder.AddMarkupContent(9, "\n    ");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "slot", "content");
        builder.AddContent(12, ChildContent);
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnParametersSetAsync()
    {
        await GetModule();
    }
    
    /// <summary>
    /// The empty-string fallback only comes from a value outside the three declared members, such
    /// as a cast integer.
    /// </summary>
    private string GetHeadingSize() =>
        HeadingSize switch
        {
            AccordionHeadingSize.Large => "large",
            AccordionHeadingSize.Medium => "medium",
            AccordionHeadingSize.Small => "small",
            _ => string.Empty
        };
    private async Task GetModule()
    {
        // OnParametersSetAsync runs on every parameter change, so this null check keeps the import
        // to a single call per component.
        if (_module == null)
        {
            _module = await JsRuntime.InvokeAsync<IJSObjectReference>("import",
                "./_content/Enable.Design/Accordion/Accordion.razor.js");
        }
    }

    private async Task HandleAccordionNavigation(KeyboardEventArgs args)
    {
        // A key that arrives before the import completes is ignored.
        if (args.Key is "ArrowDown" or "ArrowUp" && _module is not null)
        {
            await _module.InvokeVoidAsync("handleAccordionNavigation", args.Key);
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (_module is not null)
        {
            await _module.DisposeAsync();
        }
    }
}
