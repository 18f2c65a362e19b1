/*
 * Renders a checkbox form input bound to a bool through the InputBase binding pipeline, preceded
 * by either a plain label or a header holding the label, a help icon and tooltip text. A change
 * event is parsed as a bool and written straight to CurrentValue, so the string-parsing path of
 * InputBase is not used and throws if reached.
 */
using System.Diagnostics.CodeAnalysis;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Enable.Design.Forms;

public class Checkbox : InputBase<bool>
{
    private string? _name = default!;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The plain label appears only when Label is set and TooltipText is blank; any non-blank
        // TooltipText selects the header branch instead, even when Label is empty.
        if (!string.IsNullOrWhiteSpace(Label) && string.IsNullOrWhiteSpace(TooltipText))
        {
            __builder.OpenElement(0, "label");
            __builder.AddAttribute(1, "class", "block eds-input__label");
            __builder.AddContent(2, Label);
            __builder.CloseElement();
        }
        else if (!string.IsNullOrWhiteSpace(TooltipText))
        {
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "eds-form-group-header");
            __builder.OpenElement(5, "label");
            __builder.AddAttribute(6, "class", "block eds-input__label");
            __builder.AddContent(7, Label);
            __builder.CloseElement();
            __builder.AddMarkupContent(8, "\n        <i class=\"eds-help-icon\" tabindex=\"0\"></i>\n        ");
            __builder.OpenElement(9, "span");
            __builder.AddAttribute(10, "id", "help-text");
            __builder.AddAttribute(11, "class", "eds-validation-text");
            __builder.AddContent(12, TooltipText);
            __builder.CloseElement();
            __builder.CloseElement();
        }

        __builder.OpenElement(13, "input");
        __builder.AddAttribute(14, "type", "checkbox");
        __builder.AddAttribute(15, "class", "eds-input " + CssClass);
        __builder.AddAttribute(16, "title", HelpText);
        // CurrentValue drives the checked state, so a value changed in code is reflected at the
        // next render.
        __builder.AddAttribute(17, "checked", CurrentValue);
        __builder.AddAttribute(18, "id", Id);
        __builder.AddAttribute(19, "disabled", Disabled);
        __builder.AddAttribute(20, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, SetCurrentValue));
        __builder.CloseElement();
        __builder.AddMarkupContent(21, "\n<span class=\"eds-checkbox\" aria-hidden=\"true\"></span>");
    }

    /// <summary>
    /// The label for the checkbox input.
    /// </summary>
    [Parameter]
    public string? Label { get; set; } = default!;

    /// <summary>
    /// The tooltip help text for the checkbox input.
    /// </summary>
    [Parameter]
    public string? HelpText { get; set; } = default!;

    /// <summary>
    /// The tooltip help text for the checkbox input.
    /// </summary>
    [Parameter]
    public string? TooltipText { get; set; } = default!;

    /// <summary>
    /// The HTML ID for the checkbox input.
    /// </summary>
    [Parameter]
    public string? Id { get; set; }

    /// <summary>
    /// Whether the checkbox input is disabled.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <inheritdoc />
    protected override void OnInitialized()
    {
        _name = Guid.NewGuid().ToString();
    }

    private void SetCurrentValue(ChangeEventArgs args)
    {
        // bool.TryParse ignores case, so "True" or "false" both parse; any other text leaves
        // CurrentValue unchanged rather than clearing it.
        if (bool.TryParse(args.Value!.ToString(), out var boolValue))
        {
            // Assigning through CurrentValue lets InputBase raise ValueChanged and notify the
            // EditContext when the value differs.
            CurrentValue = boolValue;
        }
    }

    /// <inheritdoc />
    protected override bool TryParseValueFromString(string value, out bool result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        // SetCurrentValue assigns CurrentValue directly, so string conversion is never needed for
        // this component.
        throw new NotSupportedException(
            "This component does not parse string inputs. Bind to the 'CurrentValue' property, not 'CurrentValueAsString'.");
    }
}
