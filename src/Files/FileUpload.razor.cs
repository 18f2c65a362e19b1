/*
 * Renders an eds-file-upload element configured through attributes and hands it to a lazily
 * imported script module, which reports uploads back through OnFileUploaded. OnInitialized creates
 * the .NET reference that the script calls. The first OnAfterRenderAsync passes that reference,
 * the captured element and FileTypes to initFileUpload, and later parameter sets push changed
 * FileTypes through updateFileTypes. DisposeAsync releases the reference and the module.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Enable.Design.Files;

public partial class FileUpload : ComponentBase, IAsyncDisposable
{
    [Parameter] public string Id { get; set; } = string.Empty;
    [Parameter] public int MaxFileSize { get; set; }
    [Parameter] public string[] FileTypes { get; set; } = Array.Empty<string>();
    [Parameter] public bool AllowMultiple { get; set; }
    [Parameter] public EventCallback<object> FileUploaded { get; set; }

    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;

    private IJSObjectReference? _module;
    private ElementReference? _fileUpload;
    private string[] _fileTypes = Array.Empty<string>();
    private DotNetObjectReference<FileUpload>? _self;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "eds-file-upload");
        __builder.AddAttribute(1, "id", Id);
        // MaxFileSize is passed as its plain integer text, with no unit conversion here.
        __builder.AddAttribute(2, "max-file-size", MaxFileSize.ToString());
        __builder.AddAttribute(3, "allow-multiple", AllowMultiple ? "true" : "false");
        __builder.AddAttribute(4, "file-type-validation-message", "The uploaded file type is unsupported. Please upload a valid file.");
        __builder.AddAttribute(5, "size-validation-message", "The uploaded file type is too large. Please upload a valid file.");
        __builder.AddAttribute(6, "max-size-string", "Maximum size");
        __builder.AddAttribute(7, "supported-formats-string", "Supported formats");
        __builder.AddAttribute(8, "drag-and-drop-string", "Drag and drop here or click to browse files");
        // _fileUpload stays null until this capture runs during the first render.
        __builder.AddElementReferenceCapture(9, __val 
            => _fileUpload = __val);
        __builder.CloseElement();
    }
    
    /// <summary>
    /// Called from the script with the uploaded files, which are passed on through FileUploaded.
    /// </summary>
    [JSInvokable]
    public async Task OnFileUploaded(object files)
    {
        await FileUploaded.InvokeAsync(files);
    }

    protected override void OnInitialized()
    {
        _self = DotNetObjectReference.Create(this);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            var module = await GetModule();
            await module.InvokeVoidAsync("initFileUpload", _fileUpload, _self, FileTypes);
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        // The check compares element by element, so a new array with the same entries in the same
        // order sends nothing. An empty FileTypes on the first set also matches the empty cache
        // and sends nothing. A null FileTypes makes SequenceEqual throw.
        if (!FileTypes.SequenceEqual(_fileTypes))
        {
            _fileTypes = FileTypes;
            var module = await GetModule();
            await module.InvokeVoidAsync("updateFileTypes", _fileUpload, FileTypes);
        }
    }

    private async Task<IJSObjectReference> GetModule()
    {
        // The module is imported on first use and cached, so later calls reuse that one import.
        _module ??= await JsRuntime.InvokeAsync<IJSObjectReference>("import",
            "./_content/Enable.Design/Files/FileUpload.razor.js");

        return _module;
    }

    /// <summary>
    /// Releases the object reference and the module.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        // Disposing the .NET reference stops the script from calling OnFileUploaded through it.
        _self?.Dispose();
        if (_module != null)
        {
            await _module.DisposeAsync();
        }
    }
}
