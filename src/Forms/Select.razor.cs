using System.Diagnostics.CodeAnalysis;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Enable.Design.Forms;

/// <summary>
/// Dropdown bound to a form value of type TKey; the chosen value arrives as a string and is
/// converted by TryParseValueFromString.
/// </summary>
public class Select<TKey> : InputBase<TKey>
{
    private string? _name = default!;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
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

        __builder.OpenElement(13, "select");
        __builder.AddAttribute(14, "class", "eds-input__select " + CssClass);
        // Uses Name when supplied, otherwise a random GUID fixed at initialisation, so the id
        // stays stable across renders.
        __builder.AddAttribute(15, "id", _name);
        // DisabledHelpText replaces HelpText only while the select is disabled and the text is
        // set.
        __builder.AddAttribute(16, "title", Disable && DisabledHelpText != null ? DisabledHelpText : HelpText);
        // Without a SelectedOption the bound value is shown.
        __builder.AddAttribute(17, "value", EqualityComparer<TKey>.Default.Equals(SelectedOption, default!) ? CurrentValueAsString : SelectedOption?.ToString());
        __builder.AddAttribute(18, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, SelectOptionChange));
        __builder.AddAttribute(19, "disabled", Disable);
        // The placeholder option has an empty value, so choosing it yields a blank string that
        // TryParseValueFromString rejects.
        if (!string.IsNullOrEmpty(DefaultOptionText))
        {
            __builder.OpenElement(20, "option");
            __builder.AddAttribute(21, "value");
            __builder.AddAttribute(22, "selected");
            __builder.AddContent(23, DefaultOptionText);
            __builder.CloseElement();
        }

        __builder.AddContent(24, ChildContent);
        __builder.CloseElement();
    }

    /// <summary>
    /// The currently selected option
    /// </summary>
    [Parameter]
    public TKey SelectedOption { get; set; } = default!;

    /// <summary>
    /// The component's child content.
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; } = default!;

    /// <summary>
    /// The form field label.
    /// </summary>
    [Parameter]
    public string? Label { get; set; }

    /// <summary>
    /// The text for the default option that is automatically added to the select element.
    ///
    /// <para>By default, this is empty, as normally it would be handled by the ChildContent passed.</para>
    /// </summary>
    [Parameter]
    public string? DefaultOptionText { get; set; }

    /// <summary>
    /// Whether the select input is disabled.
    /// </summary>
    [Parameter]
    public bool Disable { get; set; }

    /// <summary>
    /// The tooltip help text for the select input.
    /// </summary>
    [Parameter]
    public string? HelpText { get; set; }
    [Parameter]
    public string? DisabledHelpText { get; set; }

    /// <summary>
    /// The HTML name for the select input.
    /// </summary>
    [Parameter]
    public string? Name { get; set; }

    [Parameter]
    public string? TooltipText { get; set; }

    /// <summary>
    /// Fires when an option change is initiated.
    /// </summary>
    [Parameter]
    public EventCallback<string> SelectOptionChanged { get; set; }

    /// <inheritdoc />
    protected override void OnInitialized()
    {
        // Evaluated once; a Name changed after initialisation does not change the rendered id.
        _name = Name ?? Guid.NewGuid().ToString();
    }

    /// <inheritdoc />
    protected override bool TryParseValueFromString(string value, [MaybeNullWhen(false)] out TKey result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        // Blank or whitespace input is always a validation failure, even when TKey is string or
        // nullable.
        if (!string.IsNullOrWhiteSpace(value))
        {
            if (TryParseSelectedValueFromString(value, out result))
            {
                validationErrorMessage = null;
                return true;
            }

            validationErrorMessage = $"Unable to convert value to {typeof(TKey)}";

            return false;
        }

        result = default;
        validationErrorMessage = $"Unable to convert null value to {typeof(TKey)}";

        return false;
    }

    /// <summary>
    /// Invokes the select change event.
    /// </summary>
    [JSInvokable]
    public async Task SelectOptionChange(ChangeEventArgs args)
    {
        // Assigning CurrentValueAsString runs TryParseValueFromString and updates CurrentValue
        // only if parsing succeeds.
        SetSelectedOptionAsString(args);

        // Fire event back to razor consumer for code-behind handling
        await SelectOptionChanged.InvokeAsync(CurrentValueAsString);
    }

    /// <summary>
    /// Gets called in SelectOptionChange() method to set the string value based on user selection.
    /// </summary>
    private void SetSelectedOptionAsString(ChangeEventArgs args)
    {
        CurrentValueAsString = args.Value?.ToString();
    }

    /// <summary>
    /// Try to parse the selected value from a string.
    /// </summary>
    private bool TryParseSelectedValueFromString(string value, out TKey result)
    {
        // Supported types are string, Guid and int, with their nullable forms; any other TKey
        // always fails to parse.
        if (typeof(TKey) == typeof(string))
        {
            // Casting through object lets the generic method return the already typed value
            // without a compile-time conversion.
            result = (TKey?)(object?)value!;
            return true;
        }

        if (typeof(TKey) == typeof(Guid) || typeof(TKey) == typeof(Guid?))
        {
            if (Guid.TryParse(value, out var guid))
            {
                result = (TKey?)(object?)guid!;
                return true;
            }
        }

        if (typeof(TKey) == typeof(int) || typeof(TKey) == typeof(int?))
        {
            if (int.TryParse(value, out var intValue))
            {
                result = (TKey?)(object?)intValue!;
                return true;
            }
        }

        result = default!;
        return false;
    }
}
