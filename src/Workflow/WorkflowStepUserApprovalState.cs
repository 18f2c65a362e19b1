/*
 * A user's approval state on a workflow step, defaulting to Pending.
 */
namespace Enable.Design.Workflow;

public enum WorkflowStepUserApprovalState
{
    Pending,
    SignedOff,
    Queried
}
