/*
 * Four workflow step states, with NotStarted as the default value.
 */
namespace Enable.Design.Workflow;

public enum WorkflowStepState
{
    NotStarted,
    InProgress,
    Complete,
    Queried
}
