/*
 * Pairs a user's display name with an approval state, which WorkflowStepDetails reads to render
 * one list entry.
 */
namespace Enable.Design.Workflow;

public class WorkflowStepUser
{
    public WorkflowStepUser(string name, WorkflowStepUserApprovalState approvalState)
    {
        this.Name = name;
        this.ApprovalState = approvalState;
    }
    public string Name { get; set; }
    public WorkflowStepUserApprovalState ApprovalState { get; set; }
}
