/*
 * Draws a horizontal bar with one clickable block per workflow step, styled by that step's state,
 * plus an optional details panel. A click goes to ShowDetails, which opens, switches or closes the
 * panel. SelectStep then stores the chosen step, its users and the panel's position in private
 * fields that the next render reads. The panel hosts WorkflowStepDetails with the selected step's
 * users.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Enable.Design.Workflow;

public class WorkflowProgressBar : ComponentBase
{
    private bool _detailsVisible;
    private IEnumerable<WorkflowStepUser> _stepUsers = [];
    private float _detailsPosition;
    private bool _openDetailsToTheLeft;
    private WorkflowStep _selectedStep;

    [Parameter, EditorRequired] public WorkflowState Workflow { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "workflow-bar__container");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "workflow-bar");
        foreach (var step in Workflow.WorkflowSteps)
        {
            builder.OpenElement(6, "div");
            // A Complete step gets "step-container success"; an unmatched state adds nothing after
            // the space.
            builder.AddAttribute(7, "class", "step-container " + GetWorkflowStateClass(step.WorkflowStepState));
            builder.AddAttribute(8, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowDetails(step)));
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "step");
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "step__label");
            builder.AddContent(16, step.Label);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        if (_detailsVisible)
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class",
                "workflow-details " + (_openDetailsToTheLeft ? "workflow-details--left" : ""));
            // Invariant formatting keeps a dot as the decimal separator in the CSS under any
            // culture. For the step at index 3 of 4, this gives left: calc(75% - 19rem).
            builder.AddAttribute(19, "style",
                "left: " + (_openDetailsToTheLeft
                    ? FormattableString.Invariant($"calc({_detailsPosition}% - 19rem)")
                    : FormattableString.Invariant($"calc({_detailsPosition}% + 2rem)")));
            builder.OpenComponent<WorkflowStepDetails>(21);
            builder.AddComponentParameter(22, nameof(WorkflowStepDetails.StepUsers), _stepUsers);
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    private static string GetWorkflowStateClass(WorkflowStepState workflowState) =>
        workflowState switch
        {
            WorkflowStepState.InProgress => "in-progress",
            WorkflowStepState.Queried => "queried",
            WorkflowStepState.Complete => "success",
            WorkflowStepState.NotStarted => "not-started",
            _ => string.Empty
        };

    /// <summary>
    /// A hidden panel always opens on the clicked step. Clicking the step that is already selected
    /// while the panel is open hides it, and any other step moves the panel there. Steps are
    /// compared by reference, since WorkflowStep defines no equality.
    /// </summary>
    private void ShowDetails(WorkflowStep step)
    {
        if (_detailsVisible == false)
        {
            _detailsVisible = true;
            SelectStep(step);
            return;
        }

        if (_selectedStep != null && _selectedStep == step)
        {
            _detailsVisible = false;
            _selectedStep = null;
            return;
        }

        _detailsVisible = true;
        SelectStep(step);
    }

    private void SelectStep(WorkflowStep step)
    {
        var stepLeftOffset = Array.IndexOf(Workflow.WorkflowSteps, step);
        _selectedStep = step;
        _stepUsers = step.WorkflowStepUsers;
        var totalSteps = Workflow.WorkflowSteps.Length;
        // The float cast avoids integer division. With 4 steps, index 1 gives 25; with 2 steps,
        // index 1 gives 50, which is not above 50 and so opens to the right.
        _detailsPosition = (float)stepLeftOffset / totalSteps * 100;
        _openDetailsToTheLeft = _detailsPosition > 50;
    }

    public record WorkflowState(WorkflowStep[] WorkflowSteps);
}
