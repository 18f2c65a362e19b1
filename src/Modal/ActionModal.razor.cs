/*
 * Shows a modal with caller content, an action button and a cancel button, rendered only while
 * Enabled is true. Pressing the action button sets a busy flag that disables the button and swaps
 * its label to ActioningMessage until OnAction completes, then closes. Every close path (action,
 * cancel or a backdrop click) goes through SetEnabledToFalse, which clears Enabled locally and
 * reports false through EnabledChanged so a parent binding the value stays in sync.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Enable.Design.Modal
{
    public class ActionModal : ComponentBase
    {
        /// <summary>
        /// True only while OnAction is awaited; drives both ActionDisabled and Message.
        /// </summary>
        private bool _isActioning;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Enabled)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleClickOutsideEvent));
                __builder.AddAttribute(2, "class", "eds-modal eds-modal--shadow");
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "id", "action-modal");
                __builder.AddAttribute(5, "class", "eds-modal-body flex flex-col " + ModalClass);
                // Stops clicks inside the body from bubbling to the backdrop div, whose handler
                // would otherwise close the modal.
                __builder.AddEventStopPropagationAttribute(6, "onclick", true);
                __builder.OpenElement(7, "div");
                __builder.AddAttribute(8, "class", "max-h-full grow overflow-y-auto");
                __builder.AddContent(9, ChildContent);
                __builder.CloseElement();
                __builder.AddMarkupContent(10, "\n            ");
                __builder.OpenElement(11, "div");
                __builder.OpenElement(12, "div");
                __builder.AddAttribute(13, "class", "eds-control-region py-2 px-4");
                __builder.OpenElement(14, "button");
                __builder.AddAttribute(15, "class", "eds-button eds-button--prominent");
                __builder.AddAttribute(16, "id", "modal-action");
                __builder.AddAttribute(17, "disabled", ActionDisabled);
                __builder.AddAttribute(18, "type", "button");
                __builder.AddAttribute(19, "aria-label", Message);
                __builder.AddAttribute(20, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ActionButtonPressed));
                __builder.AddContent(21, Message);
                __builder.CloseElement();
                __builder.AddMarkupContent(22, "\n                    ");
                __builder.OpenElement(23, "button");
                __builder.AddAttribute(24, "class", "eds-button");
                __builder.AddAttribute(25, "id", "modal-cancel");
                __builder.AddAttribute(26, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CancelPressed));
                __builder.AddAttribute(27, "type", "button");
                __builder.AddAttribute(28, "aria-label", global::ClaimsManagement.Languages.General.General.Cancel);
                __builder.AddContent(29, global::ClaimsManagement.Languages.General.General.Cancel);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        /// <summary>
        /// Disabled while an action runs or whenever CanAction is false.
        /// </summary>
        private bool ActionDisabled => _isActioning || !CanAction;
        private string Message => !_isActioning ? ActionMessage : ActioningMessage;

        [Parameter]
        [EditorRequired]
        public EventCallback OnAction { get; set; }

        [Parameter]
        [EditorRequired]
        public RenderFragment ChildContent { get; set; } = default!;

        [Parameter]
        [EditorRequired]
        public string ActionMessage { get; set; } = string.Empty;

        [Parameter]
        [EditorRequired]
        public string ActioningMessage { get; set; } = string.Empty;

        [Parameter]
        public bool CanAction { get; set; } = true;

        [Parameter]
        [EditorRequired]
        public bool Enabled { get; set; } = false;

        [Parameter]
        public EventCallback<bool> EnabledChanged { get; set; }

        [Parameter]
        public bool ClickOutSideClosesPanel { get; set; } = true;

        [Parameter]
        public string ModalClass { get; set; } = string.Empty;

        [Parameter]
        public EventCallback OnCancel { get; set; }

        /// <summary>
        /// Backdrop click handler; ignored when ClickOutSideClosesPanel is false, otherwise closes
        /// the modal the same way cancel does but without raising OnCancel.
        /// </summary>
        private void HandleClickOutsideEvent()
        {
            if (!ClickOutSideClosesPanel) { return; }

            SetEnabledToFalse();
            StateHasChanged();
        }

        private async Task ActionButtonPressed()
        {
            // Re-checks the disabled state so a press during a running action, or with CanAction
            // false, does nothing.
            if (ActionDisabled) { return; }

             // The flag is set before awaiting so the render that happens while OnAction is
             // pending shows the disabled button and ActioningMessage.
             _isActioning = true;
            await OnAction.InvokeAsync();
            _isActioning = false;
            // The modal closes only after OnAction completes, so a long-running action keeps it
            // open with the busy label.
            SetEnabledToFalse();
            StateHasChanged();
        }

        private void CancelPressed()
        {
            // OnCancel is optional; it is started but not awaited, so the modal closes right away
            // whatever the handler does.
            if (OnCancel.HasDelegate)
            {
                OnCancel.InvokeAsync();
            }
            SetEnabledToFalse();
            StateHasChanged();
        }

        /// <summary>
        /// Shared close step: Enabled is assigned here as well as reported, so the modal hides on
        /// this component's re-render even if no parent handles EnabledChanged.
        /// </summary>
        private void SetEnabledToFalse()
        {
            Enabled = false;
            if (EnabledChanged.HasDelegate) { EnabledChanged.InvokeAsync(Enabled); }
        }
    }
}
