/*
 * Wraps an eds-modal custom element, passing parameters through as attributes and placing
 * BodyContent and ControlRegionContent in its body and control-region slots. After the first
 * render it imports a JavaScript module and hands it the captured element and a .NET object
 * reference, through which the script calls OnModalOpened and OnModalClosed. Closing raises
 * ModalClosed and then reports Open as false via OpenChanged.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Enable.Design.Modal
{
    public class Modal : ComponentBase, IAsyncDisposable
    {
        private IJSObjectReference? _module;
        /// <summary>
        /// Set by the element reference capture during rendering, so it is valid only from
        /// OnAfterRenderAsync onward.
        /// </summary>
        private ElementReference? _modal;
        /// <summary>
        /// Created in OnInitialized, before the first render, so it exists when OnAfterRenderAsync
        /// passes it to the script.
        /// </summary>
        private DotNetObjectReference<Modal>? _self;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "eds-modal");
            __builder.AddAttribute(1, "open", Open);
            __builder.AddAttribute(2, "size", Size);
            __builder.AddAttribute(3, "usecontrolregion", UseControlRegion);
            __builder.AddAttribute(4, "controlregionstyle", ControlRegionStyle);
            __builder.AddAttribute(5, "disableclickoutside", DisableClickOutside);
            __builder.AddElementReferenceCapture(6, (__value) => {
                _modal = __value;
            });
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "slot", "body");
            __builder.AddContent(9, BodyContent);
            __builder.CloseElement();
            __builder.AddMarkupContent(10, "\n\n    ");
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "slot", "control-region");
            __builder.AddContent(13, ControlRegionContent);
            __builder.CloseElement();
            __builder.CloseElement();
        }

        [Parameter]
        public string? Size { get; set; }
        
        [Parameter]
        public bool Open { get; set; }

        [Parameter]
        public EventCallback<bool> OpenChanged { get; set; }

        [Parameter]
        public bool UseControlRegion { get; set; }

        [Parameter]
        public string? ControlRegionStyle { get; set; }

        [Parameter]
        public bool DisableClickOutside { get; set; }

        [Parameter]
        public RenderFragment? BodyContent { get; set; }

        [Parameter]
        public RenderFragment? ControlRegionContent { get; set; }

        [Parameter]
        public EventCallback ModalClosed { get; set; }

        [Parameter]
        public EventCallback ModalOpened { get; set; }

        protected override void OnInitialized()
        {
            _self = DotNetObjectReference.Create(this);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                var module = await GetModule();
                // Runs once; the script receives the element and the callback target, and later
                // invokes the JSInvokable methods below by name.
                await module.InvokeVoidAsync("initEdsModal", _modal, _self);
            }
        }

        [JSInvokable]
        public async Task OnModalOpened()
        {
            await ModalOpened.InvokeAsync();
        }

        /// <summary>
        /// Called by name from the JS module when the modal closes; a parent bound to Open hears
        /// it closed too.
        /// </summary>
        [JSInvokable]
        public async Task OnModalClosed()
        {
            // ModalClosed is awaited first, so its handler finishes before the parent's bound Open
            // is set to false.
            await ModalClosed.InvokeAsync();
            await OpenChanged.InvokeAsync(false);
        }

        public async ValueTask DisposeAsync()
        {
            // The object reference is disposed first so the script can no longer call into this
            // instance; the module is disposed only if it was ever imported.
            _self?.Dispose();
            if (_module != null)
            {
                await _module.DisposeAsync();
            }
        }

        private async Task<IJSObjectReference> GetModule()
        {
            if(_module == null)
            {
                _module = await JsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Enable.Design/EdsModal/EdsModal.razor.js");
            }

            return _module;
        }

        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IJSRuntime JsRuntime { get; set; } = default!;
    }
}
