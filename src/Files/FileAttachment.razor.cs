/*
 * Renders one attached file as a card with a decorated bar, a file icon button, the file name as a
 * button, a type and size line and, unless the variant is ReadOnly, a trailing button whose style
 * and label depend on the variant. Clicks on the name and on the trailing button go through
 * OnFileClicked and OnFileCleared. Those methods raise the parent's FileClicked and FileCleared
 * only when Clickable and Variant allow it. The component never changes Variant itself, so moving
 * between Hideable and HideableHidden after a click depends on the parent rendering it again with
 * a new value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using ClaimsManagement.Languages.Features.ManageClaim;

namespace Enable.Design.Files;

public partial class FileAttachment : ComponentBase
{
    /// <summary>
    /// Sequence numbers are fixed literals so that Blazor's diff can match elements between
    /// renders. The optional button keeps 27 to 33 whether or not it is drawn, and any new element
    /// needs fresh numbers rather than a renumbering of the existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // When SecondaryBarColour is false, an empty string is appended and only the base layout
        // classes apply.
        __builder.AddAttribute(1, "class", "mr-4 mb-4 w-[20rem] h-[76px] " + (SecondaryBarColour ? "secondary-bar-colour" : ""));
        __builder.OpenElement(2, "eds-file-attachment");
        __builder.AddAttribute(3, "class", "eds-file-attachment__container");
        __builder.AddMarkupContent(4, "<div class=\"eds-file-attachment__bar-decoration\"></div>\n        ");
        __builder.AddMarkupContent(5, "<button class=\"eds-file-attachment__file-image-container clickable\" title=\"Download file\"><span class=\"eds-file-attachment__file-image pdf\"></span></button>\n        ");
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "eds-file-attachment__file-description");
        __builder.OpenElement(8, "button");
        __builder.AddAttribute(9, "type", "button");
        __builder.AddAttribute(10, "class", "eds-file-attachment__file-name clickable");
        __builder.AddAttribute(11, "title", FileName);
        __builder.AddAttribute(12, "aria-label", "File name");
        __builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFileClicked));
        __builder.AddContent(14, FileName);
        __builder.CloseElement();
        __builder.AddMarkupContent(15, "\n            ");
        __builder.OpenElement(16, "p");
        __builder.AddAttribute(17, "class", "eds-file-attachment__file-metadata");
        __builder.OpenElement(18, "span");
        __builder.AddAttribute(19, "aria-label", "File type");
        __builder.AddAttribute(20, "role", "text");
        __builder.AddContent(21, FileType);
        __builder.CloseElement();
        __builder.AddMarkupContent(22, ",\n                ");
        __builder.OpenElement(23, "span");
        __builder.AddAttribute(24, "aria-label", "File size");
        __builder.AddAttribute(25, "role", "text");
        // For a null FileBytes, int? ToString gives an empty string. Otherwise it gives the raw
        // number with no unit formatting, so 2048 shows as "2048".
        __builder.AddContent(26, FileBytes.ToString());
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        // ReadOnly, the default, draws no trailing button at all, while Clearable, Hideable and
        // HideableHidden all draw it.
        if (Variant != AttachmentVariant.ReadOnly)
        {
            __builder.OpenElement(27, "button");
            __builder.AddAttribute(28, "type", "button");
            // The same variant text feeds both title and aria-label.
            __builder.AddAttribute(29, "title", GetClearButtonHelpText());
            __builder.AddAttribute(30, "aria-label", GetClearButtonHelpText());
            __builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFileCleared));
            __builder.AddAttribute(32, "class", GetClearButtonClass());
            __builder.AddMarkupContent(33, "<span class=\"eds-file-attachment__clear-icon\"></span>");
            __builder.CloseElement();
        }
        __builder.CloseElement();
        __builder.CloseElement();

    }
    
    [Parameter]
    public AttachmentVariant Variant { get; set; } = AttachmentVariant.ReadOnly;
    [Parameter] public bool SecondaryBarColour { get; set; }
    [Parameter] public string FileId { get; set; } = string.Empty;
    [Parameter, EditorRequired] public string FileName { get; set; } = string.Empty;
    [Parameter] public string FileType { get; set; } = string.Empty;
    [Parameter] public int? FileBytes { get; set; } = 0;
    [Parameter] public EventCallback FileClicked { get; set; }
    [Parameter] public EventCallback FileCleared { get; set; }
    [Parameter] public bool Clickable { get; set; } = true;
    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;

    public async Task OnFileClicked()
    {
        // When Clickable is false the click is swallowed and FileClicked is not raised, although
        // the name still renders as a button.
        if (Clickable) await FileClicked.InvokeAsync();
    }

    public async Task OnFileCleared()
    {
        // The variant is checked here as well as at render, so a direct call on a ReadOnly
        // component raises nothing.
        if (Variant != AttachmentVariant.ReadOnly) await FileCleared.InvokeAsync();
    }

    /// <summary>
    /// The variant decides whether and how the trailing button appears: ReadOnly hides it,
    /// Clearable shows a delete action, Hideable a hide action, and HideableHidden an unhide action
    /// with an extra hidden modifier class.
    /// </summary>
    public enum AttachmentVariant
    {
        ReadOnly,
        Clearable,
        Hideable,
        HideableHidden
    }

    /// <summary>
    /// ReadOnly falls to the empty default, which rendering never uses because that variant draws
    /// no button.
    /// </summary>
    private string GetClearButtonClass()
    {
        return Variant switch
        {
            AttachmentVariant.Clearable => "eds-file-attachment__clear",
            AttachmentVariant.Hideable => "file-attachment__hideable",
            AttachmentVariant.HideableHidden => "file-attachment__hideable file-attachment__hideable--hidden",
            _ => "",
        };
    }

    /// <summary>
    /// The texts come from ClaimFiles members, and ReadOnly maps to an empty string for the same
    /// reason as the class lookup.
    /// </summary>
    private string GetClearButtonHelpText()
    {
        return Variant switch
        {
            AttachmentVariant.Clearable => ClaimFiles.DeleteFile,
            AttachmentVariant.Hideable => ClaimFiles.HideFile,
            AttachmentVariant.HideableHidden => ClaimFiles.UnhideFile,
            _ => "",
        };
    }
}
