/*
 * Hosts a profile menu whose contents are built by a JavaScript module. The component itself
 * renders only an empty custom element with configuration attributes and captures a reference to
 * it. After the first render it imports the module and passes it the element, a .NET object
 * reference, the user, the two link actions and the tenants. The script then calls OnTenantClicked
 * and OnSearchTermChanged, which forward to the parent's callbacks, and DisposeAsync releases the
 * object reference and the module.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Enable.Design.Layout;

public class ProfileMenu : ComponentBase, IAsyncDisposable
{
    [Inject] private IJSRuntime Js { get; set; } = default!;
    
    private string _name = default!;
    /// <summary>
    /// Filled by the element reference capture during the first render, before OnAfterRenderAsync
    /// reads it.
    /// </summary>
    private ElementReference? _profileMenu;
    
    /// <summary>
    /// Created once in OnInitialized, so the same reference is passed to the script and is disposed
    /// with the component.
    /// </summary>
    private DotNetObjectReference<ProfileMenu>? _self;
    /// <summary>
    /// Stays null if the component is disposed before the first render's import completes.
    /// </summary>
    private IJSObjectReference? _module;

    [Parameter] public string PlaceholderText { get; set; } = "Search tenants";
    [Parameter] public string NoResultsMessage { get; set; } = "No results found";
    [Parameter] public DropDirection PanelDropDirection { get; set; }
    [Parameter, EditorRequired] public UserContext User { get; set; } = default!;
    [Parameter, EditorRequired] public Tenant[] Tenants { get; set; } = default!;
    [Parameter] public LinkAction MyAccountAction { get; set; } = new("My account", "https://apps.example/my-account");
    [Parameter] public LinkAction SignOutAction { get; set; } = new("Sign out", "https://apps.example");

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public EventCallback<Tenant> TenantClicked { get; set; }

    [Parameter]
    public EventCallback<string> SearchTermChanged { get; set; }

    public enum DropDirection
    {
        Left,
        Right
    }

    public record UserContext(string Id, string Name, string ImageUri, Tenant? TenantContext);

    public record Tenant(string Id, string Name, string ImageUri, string TenantIdentifier);

    public record LinkAction(string Label, string Link);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "eds-profile-menu");
        builder.AddAttribute(1, "id", "eds-profile-menu--multiple");
        builder.AddAttribute(2, "class", Class);
        // Throws if Tenants is null, since Length is read directly.
        builder.AddAttribute(3, "total-tenants-count", Tenants.Length);
        // The enum name in lower case; for example, Right gives "right". The default is Left, the
        // first member.
        builder.AddAttribute(4, "drop-direction", PanelDropDirection.ToString().ToLower());
        builder.AddAttribute(5, "search-placeholder-text", PlaceholderText);
        builder.AddAttribute(6, "no-results-message", NoResultsMessage);
        builder.AddElementReferenceCapture(7, reference => _profileMenu = reference);
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        // Set to a new GUID per instance but never read.
        _name = Guid.NewGuid().ToString();
        _self = DotNetObjectReference.Create(this);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
          _module = await Js.InvokeAsync<IJSObjectReference>("import", "./_content/Enable.Design/Layout/ProfileMenu.razor.js"); 
            // User, the actions and Tenants are sent only on this first call. Later parameter
            // changes reach the element only through the attributes rendered above.
            await _module.InvokeVoidAsync("initProfileMenu", _profileMenu, _self, User, MyAccountAction, SignOutAction, Tenants);
        }
    }

    /// <summary>
    /// Called from the script through _self. The awaited callback runs the parent's handler.
    /// </summary>
    [JSInvokable]
    public async Task OnTenantClicked(Tenant tenant) => await TenantClicked.InvokeAsync(tenant);

    [JSInvokable]
    public async Task OnSearchTermChanged(string searchTerm) => await SearchTermChanged.InvokeAsync(searchTerm);

    public async ValueTask DisposeAsync()
    {
        // Releasing _self stops the script from calling back into this instance.
        _self?.Dispose();

        if (_module is not null)
        {
            await _module.DisposeAsync();
        }
    }
}
