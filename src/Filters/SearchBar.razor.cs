/*
 * Renders a search field as a visually hidden label, a text input and a clear button, and reports
 * each change of the text to the parent through SearchStringChanged. Every input event copies the
 * typed value into SearchString before raising the callback. The clear button's visibility class
 * is recomputed on each render from SearchString. Clicking the button empties the text and reports
 * that empty string.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Globalization;

namespace Enable.Design.Filters;

public class SearchBar: ComponentBase
{
    /// <summary>
    /// The search's label.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public string Label { get; set; } = null!;

    /// <summary>
    /// The string that is entered in the search field.
    /// </summary>
    [Parameter]
    public string? SearchString { get; set; }

    /// <summary>
    /// The event callback when the search string changes. Returns the searched string.
    /// </summary>
    [Parameter]
    public EventCallback<string> SearchStringChanged { get; set; }

    /// <summary>
    /// Generated once per component instance, so the label's target id stays the same across
    /// re-renders.
    /// </summary>
    private readonly string _id = Guid.NewGuid().ToString();

    /// <summary>
    /// Should the searchBar be full width?
    /// </summary>
    [Parameter]
    public bool? FullWidth { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Only an explicit true adds w-full; null and false both leave just the base class.
        builder.AddAttribute(1, "class", "eds-search__container " + (FullWidth == true ? "w-full" : ""));

        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "sr-only");
        // Each search bar has its own id, so its label names its own input.
        builder.AddAttribute(4, "for", _id);
        builder.AddContent(5, Label);
        builder.CloseElement();
        builder.AddMarkupContent(6, "\n    ");

        builder.OpenElement(7, "input");
        builder.AddAttribute(8, "class", "eds-search__input eds-search__input--square");
        builder.AddAttribute(9, "type", "text");
        builder.AddAttribute(10, "placeholder", Label);
        builder.AddAttribute(11, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleInputChange));
        builder.AddAttribute(12, "id", _id);
        builder.AddAttribute(13, "value", BindConverter.FormatValue(SearchString, (CultureInfo?)null));
        // The change binder only stores the value; the callback was already raised by the input
        // event on each keystroke.
        builder.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, value => SearchString = value, SearchString, (CultureInfo?)null));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(15, "\n    ");

        builder.OpenElement(16, "button");
        // Shown only for a non-null, non-empty SearchString, so after Reset the button hides on
        // the next render.
        builder.AddAttribute(17, "class", "eds-search__clear-btn " + (!string.IsNullOrEmpty(SearchString) ? "eds-search__clear-btn--show" : ""));
        builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Reset));
        builder.AddAttribute(19, "type", "button");
        builder.CloseElement();

        builder.CloseElement();
    }

    private async Task HandleInputChange(ChangeEventArgs e)
    {
        // A null event value leaves SearchString null rather than empty.
        SearchString = e.Value?.ToString();
        await SearchStringChanged.InvokeAsync(SearchString);
    }

    private async Task Reset()
    {
        SearchString = "";
        await SearchStringChanged.InvokeAsync(SearchString);
    }
}
