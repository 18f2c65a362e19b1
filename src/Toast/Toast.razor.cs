/*
 * Renders an eds-toast element whose status attribute is the lower-cased Status name and whose
 * headline is the name as written; for example Warning gives status warning and headline Warning.
 * After the first render it imports a JavaScript module and passes it the element and a .NET
 * object reference. The script calls OnDismissButtonClicked, which closes the Blazored toast
 * cascaded in as ToastInstance.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Enable.Design.Toast
{
    public class Toast : ComponentBase, IAsyncDisposable
    {
        private IJSObjectReference? _module;
        private ElementReference? _toast;
        private DotNetObjectReference<Toast>? _self;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "eds-toast");
            __builder.AddAttribute(1, "status", Status.ToString().ToLowerInvariant());
            // These two attributes are constant; only status, message and headline vary with the
            // parameters.
            __builder.AddAttribute(2, "display", "block");
            __builder.AddAttribute(3, "message", Message);
            __builder.AddAttribute(4, "displaytimer", "0");
            __builder.AddAttribute(5, "headline", Status.ToString());
            __builder.AddElementReferenceCapture(6, (__value) => {
                _toast = __value;
            });
            __builder.CloseElement();
        }

        /// <summary>
        /// Cascaded from an enclosing Blazored toast; Dismiss calls Close on it to remove this
        /// toast.
        /// </summary>
        [CascadingParameter]
        public global::Blazored.Toast.BlazoredToast? ToastInstance { get; set; }

        [Microsoft.AspNetCore.Components.Parameter]
        [Microsoft.AspNetCore.Components.EditorRequired]
        public ToastStatus Status { get; set; }

        [Microsoft.AspNetCore.Components.Parameter]
        [Microsoft.AspNetCore.Components.EditorRequired]
        public string Message { get; set; } = string.Empty;

        public enum ToastStatus
        {
            Info,
            Warning,
            Success,
            Error
        }

        protected override void OnInitialized()
        {
            // Created before the first render so it is ready when OnAfterRenderAsync passes it to
            // the script.
            _self = DotNetObjectReference.Create(this);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                var module = await GetModule();
                await module.InvokeVoidAsync("initToastComponent", _toast, _self);
            }
        }

        public async ValueTask DisposeAsync()
        {
            // Disposing the object reference stops further script calls into this instance before
            // the module is released.
            _self?.Dispose();
            if (_module != null)
            {
                await _module.DisposeAsync();
            }
        }

        [JSInvokable]
        public void OnDismissButtonClicked()
        {
            Dismiss();
        }

        private void Dismiss()
        {
            ToastInstance!.Close();
        }

        private async Task<IJSObjectReference> GetModule()
        {
            if(_module is null)
            {
                _module = await JsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Enable.Design/Toast/Toast.razor.js");
            }
            return _module;
        }

        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IJSRuntime JsRuntime { get; set; } = default!;
    }
}
