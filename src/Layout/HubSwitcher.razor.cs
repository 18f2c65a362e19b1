/*
 * Renders an empty div with zero font size and, once after the first render, loads a JavaScript
 * module and calls its initHubSwitcher function with AppUrl so the script can fill that div. The
 * imported module reference is cached in a field and released when the component is disposed.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Enable.Design.Layout
{
    public class HubSwitcher : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Cached module handle; null until the first GetModule call, which happens only after the
        /// first render.
        /// </summary>
        private IJSObjectReference? _module;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<div id=\"hub-switcher\" style=\"font-size: 0\"></div>");
        }

        [Parameter]
        [EditorRequired]
        public string AppUrl { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                var module = await GetModule();
                await module.InvokeVoidAsync("initHubSwitcher", AppUrl);
            }
        }

        private async Task<IJSObjectReference> GetModule()
        {
            if(_module == null)
            {
                _module = await JsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Enable.Design/Layout/HubSwitcher.razor.js");
            }

            return _module;
        }

        public async ValueTask DisposeAsync()
        {
            if (_module != null)
            {
                await _module.DisposeAsync();
            }
        }

        [Inject]
        private IJSRuntime JsRuntime { get; set; } = default!;
    }
}
