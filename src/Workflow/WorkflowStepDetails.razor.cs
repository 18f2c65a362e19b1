/*
 * Renders the list of users attached to a workflow step: a heading with an icon that toggles an
 * expanded layout, then one list item per user with a status icon and the user's name. The expand
 * flag lives only in this component. It therefore persists while the parent switches between
 * steps, but starts collapsed again whenever the parent hides and re-shows the panel, because that
 * creates a new instance. StepUsers is enumerated on every render.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Enable.Design.Workflow;

public class WorkflowStepDetails : ComponentBase
{
    private bool _expandedView;
    [Parameter, EditorRequired] public IEnumerable<WorkflowStepUser> StepUsers { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Adds the expanded modifier class when toggled on; otherwise the class list ends with a
        // trailing space.
        builder.AddAttribute(1, "class", "workflow-details__container " + (_expandedView ? "expanded" : ""));
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "workflow-details__users-list");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "heading");
        // AddMarkupContent inserts this fixed string as raw HTML rather than as escaped text.
        builder.AddMarkupContent(9, "<h3>Users in group</h3>\n            ");
        builder.OpenElement(10, "svg");
        builder.AddAttribute(11, "xmlns", "http://www.w3.org/2000/svg");
        builder.AddAttribute(12, "fill", "none");
        builder.AddAttribute(13, "viewBox", "0 0 24 24");
        builder.AddAttribute(14, "stroke-width", "1.5");
        builder.AddAttribute(15, "stroke", "#5A6F72");
        builder.AddAttribute(16, "class", "expand-icon");
        // The click handler flips _expandedView, and ComponentBase re-renders after an event
        // callback completes, so the container class updates without any other call.
        builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ExpandView));
        builder.AddMarkupContent(19,
            "<path stroke-linecap=\"round\" stroke-linejoin=\"round\" d=\"M3.75 3.75v4.5m0-4.5h4.5m-4.5 0L9 9M3.75 20.25v-4.5m0 4.5h4.5m-4.5 0L9 15M20.25 3.75h-4.5m4.5 0v4.5m0-4.5L15 9m5.25 11.25h-4.5m4.5 0v-4.5m0 4.5L15 15\"></path>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(20, "\n        ");
        builder.OpenElement(21, "ul");
        builder.AddAttribute(22, "class", "users-list");
        // StepUsers must be non-null, since enumerating null throws; an empty sequence renders an
        // empty list.
        foreach (var user in StepUsers)
        {
            builder.OpenElement(24, "li");
            builder.AddAttribute(25, "class", "users-list__user");
            // The status MarkupString is emitted as raw HTML, whereas user.Name below is added as
            // text and so is HTML-encoded.
            builder.AddContent(27, GetStatusSvg(user));
            builder.AddMarkupContent(28, "\n                    ");
            builder.OpenElement(29, "span");
            builder.AddAttribute(30, "class", "user__name");
            builder.AddContent(32, user.Name);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Each click inverts the flag, so a second click returns to the collapsed layout.
    /// </summary>
    private void ExpandView()
    {
        _expandedView = !_expandedView;
    }

    /// <summary>
    /// Picks a fixed markup block for each approval state: Pending uses the plain sign-off class,
    /// SignedOff adds sign-off--success, and Queried adds sign-off--queried. Any other value yields
    /// empty markup, which leaves the item with only the name. The verbatim strings keep their line
    /// breaks and indentation, which HTML treats as whitespace.
    /// </summary>
    private MarkupString GetStatusSvg(WorkflowStepUser user) =>
        user.ApprovalState switch
        {
            WorkflowStepUserApprovalState.Pending => new MarkupString(
                @"<div class='sign-off'>
                                              <svg
                                                  xmlns='http://www.w3.org/2000/svg'
                                                  fill='none'
                                                  viewBox='0 0 24 24'
                                                  stroke-width='2'
                                                  stroke='#82999C'
                                                  class='w-6 h-6'>
                                                  <path
                                                      stroke-linecap='round'
                                                      stroke-linejoin='round'
                                                      d='M6.75 12a.75.75 0 11-1.5 0 .75.75 0 011.5 0zM12.75 12a.75.75 0
                                                      11-1.5 0 .75.75 0 011.5 0zM18.75 12a.75.75 0 11-1.5 0 .75.75 0 011.5 0z'/>
                                              </svg>
                                          </div>"),
            WorkflowStepUserApprovalState.SignedOff => new MarkupString(
                @"<div class='sign-off sign-off--success'>
                                             <svg
                                                 xmlns='http://www.w3.org/2000/svg'
                                                 fill='none'
                                                 viewBox='0 0 24 24'
                                                 stroke-width='2'
                                                 stroke='#34B233'
                                                 width='1.5rem'>
                                                 <path
                                                     stroke-linecap='round'
                                                     stroke-linejoin='round'
                                                     d='M4.5 12.75l6 6 9-13.5'/>
                                             </svg>
                                         </div>"),
            WorkflowStepUserApprovalState.Queried => new MarkupString(
                "<div class='sign-off sign-off--queried'>\n                                             <svg xmlns='http://www.w3.org/2000/svg' fill='none' viewBox='0 0 24 24' \n                                                stroke-width='1.5' stroke='#FF7900'>\n                                                <path stroke-linecap='round' stroke-linejoin='round' d='M9.879 7.519c1.171-1.025 \n                                                3.071-1.025 4.242 0 1.172 1.025 1.172 2.687 0 3.712-.203.179-.43.326-.67.442-.745.361-1.45.999-1.45 \n                                                1.827v.75M21 12a9 9 0 11-18 0 9 9 0 0118 0zm-9 5.25h.008v.008H12v-.008z' />\n                                             </svg>\n                                         </div>"),
            _ => new MarkupString("")
        };
}
