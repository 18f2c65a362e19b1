using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Enable.Design.Grids.Shared;

/// <summary>
/// Wraps the child content.
/// </summary>
public class Defer : ComponentBase
{
    /// <summary>
    /// The content
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Build the child content
    /// </summary>
    /// <param name="builder"></param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Renders the content unchanged; the wrapping component's position in the tree is what
        // matters.
        builder.AddContent(0, ChildContent);
    }
}
