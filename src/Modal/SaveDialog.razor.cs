/*
 * Shows a modal with caller content, rendered only while Enabled is true, and adds Save and Cancel
 * buttons only when the parent supplies an OnSave handler. Save sets a busy flag that disables the
 * button and switches its label from the Save text to the Saving text until OnSave completes, then
 * closes. Backdrop clicks, Save and Cancel each set Enabled to false and report it through
 * EnabledChanged before re-rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Enable.Design.Modal
{
    public class SaveDialog : ComponentBase
    {
        /// <summary>
        /// True only while OnSave is awaited; read by SaveDisabled and SaveMessage.
        /// </summary>
        private bool _isSaving;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Enabled)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleClickOutsideEvent));
                __builder.AddAttribute(2, "class", "eds-modal eds-modal--shadow");
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "id", "eds-modal");
                __builder.AddAttribute(5, "class", "eds-modal-body flex flex-col " + ModalClass);
                // Keeps clicks inside the body from reaching the backdrop div and closing the
                // dialog.
                __builder.AddEventStopPropagationAttribute(6, "onclick", true);
                __builder.OpenElement(7, "div");
                __builder.AddAttribute(8, "class", "max-h-full grow");
                __builder.AddContent(9, ChildContent);
                __builder.CloseElement();
                __builder.AddMarkupContent(10, "\n            ");
                // This wrapper div is always rendered; without OnSave it stays empty and there are
                // no buttons, so the dialog closes only by a backdrop click, when allowed, or by
                // the parent changing Enabled.
                __builder.OpenElement(11, "div");
                if (OnSave.HasDelegate)
                {
                    __builder.OpenElement(12, "div");
                    __builder.AddAttribute(13, "class", "eds-control-region py-2 px-4");
                    __builder.OpenElement(14, "button");
                    __builder.AddAttribute(15, "class", "eds-button eds-button--prominent");
                    __builder.AddAttribute(16, "id", "modal-save");
                    __builder.AddAttribute(17, "disabled", SaveDisabled);
                    __builder.AddAttribute(18, "type", "button");
                    __builder.AddAttribute(19, "aria-label", SaveMessage);
                    __builder.AddAttribute(20, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SavePressed));
                    __builder.AddContent(21, SaveMessage);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(22, "\n                        ");
                    __builder.OpenElement(23, "button");
                    __builder.AddAttribute(24, "class", "eds-button");
                    __builder.AddAttribute(25, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CancelPressed));
                    __builder.AddAttribute(26, "type", "button");
                    __builder.AddAttribute(27, "aria-label", global::ClaimsManagement.Languages.General.General.Cancel);
                    __builder.AddContent(28, global::ClaimsManagement.Languages.General.General.Cancel);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        /// <summary>
        /// Disabled while saving or whenever CanSave is false.
        /// </summary>
        private bool SaveDisabled => _isSaving || !CanSave;
        private string SaveMessage => !_isSaving ? global::ClaimsManagement.Languages.General.General.Save : global::ClaimsManagement.Languages.General.General.Saving;

        [Parameter]
        public EventCallback OnSave { get; set; }
        
        [Parameter]
        public EventCallback OnCancel { get; set; }

        /// <summary>
        /// Defaults to false, so the Save button is disabled unless the parent sets this to true.
        /// </summary>
        [Parameter]
        public bool CanSave { get; set; }
        
        [Parameter]
        public bool ClickOutSideClosesPanel { get; set; } = true;
        
        /// <summary>
        /// Rendering depends entirely on this; the component clears it itself on close and echoes
        /// the change through EnabledChanged.
        /// </summary>
        [Parameter]
        public bool Enabled { get; set; }
        
        [Parameter]
        public EventCallback<bool> EnabledChanged { get; set; }
        
        [Parameter]
        public string ModalClass { get; set; } = string.Empty;

        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        /// <summary>
        /// Ignored when ClickOutSideClosesPanel is false; otherwise closes without raising
        /// OnCancel.
        /// </summary>
        private void HandleClickOutsideEvent()
        {
            if (!ClickOutSideClosesPanel) { return; }

            Enabled = false;
            if (EnabledChanged.HasDelegate) { EnabledChanged.InvokeAsync(Enabled); }
            StateHasChanged();
        }

        private async Task SavePressed()
        {
            // Set before the await so the render during OnSave shows the disabled button and the
            // Saving label.
            _isSaving = true;

            if (OnSave.HasDelegate) { await OnSave.InvokeAsync(); }

            _isSaving = false;
            Enabled = false;
            // Here EnabledChanged is awaited, so the parent's handler finishes before this
            // component re-renders; the Cancel and backdrop paths start it without waiting.
            if (EnabledChanged.HasDelegate) { await EnabledChanged.InvokeAsync(Enabled); }
            StateHasChanged();
        }

        private void CancelPressed()
        {
            // OnCancel is started without awaiting, so the dialog closes immediately however long
            // the handler runs.
            if (OnCancel.HasDelegate) { OnCancel.InvokeAsync(); }

            Enabled = false;
            if (EnabledChanged.HasDelegate) { EnabledChanged.InvokeAsync(Enabled); }
            StateHasChanged();
        }
    }
}
