/*
 * Renders an eds-help-text element that shows HelpText and receives its vertical and horizontal
 * placement as lowercase strings.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;


namespace Enable.Design.Tooltips;

public class Tooltip : ComponentBase
{
    [Parameter, EditorRequired] public String HelpText { get; set; }
    [Parameter] public YPosition YPosition { get; set; }
    [Parameter] public XPosition XPosition { get; set; }
    /// <summary>
    /// Only Top maps to "top" and only Left to "left"; every other enum value falls through to
    /// "bottom" or "right".
    /// </summary>
    private string PositionY => this.YPosition is YPosition.Top ? "top" : "bottom";
    private string PositionX => this.XPosition is XPosition.Left ? "left" : "right";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "eds-help-text");
        builder.AddAttribute(1, "text", HelpText);
        builder.AddAttribute(2, "positiony", PositionY);
        builder.AddAttribute(3, "positionx", PositionX);
        builder.CloseElement();
    }
}
