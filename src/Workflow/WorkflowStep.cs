/*
 * Holds one step's label, state and users as settable properties; the constructor stores its
 * arguments as given, and the progress bar reads all three.
 */
using System.Collections.Generic;

namespace Enable.Design.Workflow;

public class WorkflowStep
{
    public WorkflowStep(string label, WorkflowStepState state, IEnumerable<WorkflowStepUser> stepUsers)
    {
        this.Label = label;
        this.WorkflowStepState = state;
        this.WorkflowStepUsers = stepUsers;
    }
    public string Label { get; set; }
    public WorkflowStepState WorkflowStepState { get; set; }
    public IEnumerable<WorkflowStepUser> WorkflowStepUsers { get; set; }
}
