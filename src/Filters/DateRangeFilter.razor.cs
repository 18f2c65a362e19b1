/*
 * Renders an eds-filter dropdown that holds a From and a To date input plus a Clear selection
 * entry, and shows the chosen range as the filter's value text. Each input reads the
 * StartDateValue or EndDateValue parameter and reports edits only through the matching changed
 * callback. The parent must therefore store the new date and pass it back before the inputs and
 * the summary update. A lazily imported script module is set up once after the first render with
 * the element and a .NET reference, and it calls OnFilterOpened and OnFilterClosed to raise the
 * open and close callbacks.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Rendering;

namespace Enable.Design.Filters;

public partial class DateRangeFilter : ComponentBase, IAsyncDisposable
{
    private IJSObjectReference? _module;
    /// <summary>
    /// This format is used only for the summary text, and month names follow the current culture.
    /// </summary>
    private readonly string _dateFormat = "MMM dd, yyyy";
    private ElementReference? _dateRangeFilter;
    private DotNetObjectReference<DateRangeFilter>? _self;
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "eds-filter");
        __builder.AddAttribute(1, "label", Label);
        __builder.AddAttribute(2, "value", ValueString);
        // This is always on, since the Clear selection list is always rendered in the
        // secondary-list slot.
        __builder.AddAttribute(3, "include-secondary-list", "true");
        __builder.AddElementReferenceCapture(4, __val 
            => _dateRangeFilter = __val);
        
        __builder.OpenElement(5, "div");
        __builder.AddAttribute(6, "slot", "main-list");
        __builder.OpenElement(7, "div");
        __builder.AddAttribute(8, "class", "date-range__panel");
        __builder.OpenElement(9, "eds-form-field");
        __builder.AddAttribute(10, "label", "From");
        __builder.AddAttribute(11, "name", "from");
        __builder.OpenComponent<InputDate<DateOnly?>>(12);
        __builder.AddComponentParameter(13, "Value", StartDateValue);
        __builder.AddComponentParameter(14, "ValueChanged",
            EventCallback.Factory.Create<DateOnly?>(this, StartDateValueChanged));
        // InputDate uses this expression to identify the field it edits.
        __builder.AddComponentParameter(15, "ValueExpression",
            (Expression<Func<DateOnly?>>)(() => StartDateValue));
        __builder.AddComponentParameter(16, "class", "eds-input");
        __builder.AddComponentParameter(17, "id", "start-date");
        // The start input's max is the current end date and the end input's min is the current
        // start date, both in the yyyy-MM-dd form that HTML date inputs use. When the other date
        // is null the value is null and no bound is set.
        __builder.AddComponentParameter(18, "max", EndDateValue?.ToString("yyyy-MM-dd"));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(19, "\n            ");
        __builder.OpenElement(20, "eds-form-field");
        __builder.AddAttribute(21, "label", "To");
        __builder.AddAttribute(22, "name", "to");
        __builder.OpenComponent<InputDate<DateOnly?>>(23);
        __builder.AddComponentParameter(24, "Value", EndDateValue);
        __builder.AddComponentParameter(25, "ValueChanged",
            EventCallback.Factory.Create<DateOnly?>(this, EndDateValueChanged));
        __builder.AddComponentParameter(26, "ValueExpression",
            (Expression<Func<DateOnly?>>)(() => EndDateValue));
        __builder.AddComponentParameter(27, "class", "eds-input");
        __builder.AddComponentParameter(28, "id", "end-date");
        __builder.AddComponentParameter(29, "min", StartDateValue?.ToString("yyyy-MM-dd"));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(30, "\n    ");
        __builder.OpenElement(31, "ul");
        __builder.AddAttribute(32, "slot", "secondary-list");
        __builder.AddAttribute(33, "class", "eds-filter-dropdown__listing");
        __builder.OpenElement(34, "li");
        __builder.AddAttribute(35, "tabindex", "0");
        __builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(
            this, Reset));
        __builder.AddContent(37, "Clear selection");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }

    [Parameter, EditorRequired] public required string Label { get; set; }
    [Parameter] public DateOnly? StartDateValue { get; set; }
    [Parameter] public DateOnly? EndDateValue { get; set; }
    [Parameter] public EventCallback<DateOnly?> StartDateValueChanged { get; set; }
    [Parameter] public EventCallback<DateOnly?> EndDateValueChanged { get; set; }
    [Parameter] public EventCallback FilterOpened { get; set; }
    [Parameter] public EventCallback FilterClosed { get; set; }
    
    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;

    public async Task Reset()
    {
        StartDateValue = null;
        EndDateValue = null;
        // The local values are nulled first so this component's summary clears on the next render.
        // Both callbacks then raise null, start before end, so the parent's values follow.
        await StartDateValueChanged.InvokeAsync(StartDateValue);
        await EndDateValueChanged.InvokeAsync(EndDateValue);
    }    

    private string ValueString => GetValueString();

    protected override void OnInitialized()
    {
        _self = DotNetObjectReference.Create(this);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            var module = await GetModule();
            // This runs only after the first render, because the element reference is captured
            // during rendering.
            await module.InvokeVoidAsync("initDateRangeFilter", _dateRangeFilter, _self);
        }
    }
    
    [JSInvokable]
    public async Task OnFilterOpened()
    {
        await FilterOpened.InvokeAsync();
    }

    [JSInvokable]
    public async Task OnFilterClosed()
    {
        await FilterClosed.InvokeAsync();
    }

    private string GetValueString()
    {
        // With both dates the text is "start - end" in the display format. With only one set, just
        // that date appears with no dash, and with neither the text is empty.
        if (StartDateValue.HasValue && EndDateValue.HasValue)
        {
            return $"{StartDateValue.Value.ToString(_dateFormat)} - {EndDateValue.Value.ToString(_dateFormat)}";
        }

        if (StartDateValue.HasValue)
        {
            return StartDateValue.Value.ToString(_dateFormat);
        }

        if (EndDateValue.HasValue)
        {
            return EndDateValue.Value.ToString(_dateFormat);
        }

        return string.Empty;
    }
    
    private async Task<IJSObjectReference> GetModule()
    {
        // The module is imported on first use and cached for the component's lifetime.
        _module ??= await JsRuntime.InvokeAsync<IJSObjectReference>("import",
            "./_content/Enable.Design/Filters/DateRangeFilter.razor.js");

        return _module;
    }    

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        // The .NET reference is created in OnInitialized, so it is disposed even when the module
        // was never loaded.
        _self?.Dispose();
        if (_module is not null)
            await _module.DisposeAsync();
    }
}
