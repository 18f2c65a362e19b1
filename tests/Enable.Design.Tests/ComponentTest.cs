namespace Tests;

/// <summary>
/// Answers every module import and call loosely, and records them for the tests to read.
/// </summary>
public abstract class ComponentTest : BunitContext
{
    protected ComponentTest()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    protected IReadOnlyList<JSRuntimeInvocation> Calls(string identifier) => JSInterop.Invocations[identifier];
}
