/*
 * Renders one entry of the navigation bar and handles the clicks that open or close its dropdown.
 * A link without a submenu becomes a plain list item, and clicking it closes all panels. A link
 * with a submenu becomes a clickable wrapper that holds a title button or breadcrumb and, when
 * open, the panel of MenuItems; an overlay element follows as a sibling and closes the panel when
 * clicked. The open state is written straight into the shared Item object, and PanelOpened tells
 * the parent which title was opened so it can close the rest.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Enable.Design.Layout;

public class NavigationComponent : ComponentBase
{
    private const string ScopeAttribute = "b-i38dqjj2zk";

    [Parameter, EditorRequired]
    public Navigation.NavigationLink Item { get; set; } = null!;
    
    [Parameter, EditorRequired]
    public EventCallback<string> PanelOpened { get; set; }
    
    [Parameter, EditorRequired]
    public string CurrentPageName { get; set; }= null!;
    
    [Parameter, EditorRequired]
    public string CurrentArea { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Links without a submenu return early, so no sequence number from 8 onward is emitted for
        // them and MenuItems is never read.
        if (!Item.HasSubMenu)
        {
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "menu-items__item");
            // Clicking a plain link still reports an empty title, so the parent closes any
            // dropdown left open elsewhere.
            builder.AddAttribute(2, "onclick", new Func<Task>(HandleTopLevelMenuClicked));
            builder.AddAttribute(3, ScopeAttribute);
            builder.OpenElement(4, "a");
            builder.AddAttribute(5, "href", Item.Href);
            builder.AddAttribute(6, ScopeAttribute);
            builder.AddContent(7, Item.Title);
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "menu-items__item menu-items__item--with-items");
        // Every click inside this wrapper, including a click on a panel link, bubbles to this
        // handler and toggles the panel.
        builder.AddAttribute(10, "onclick", new Func<Task>(() => HandleMenuClicked(Item)));
        builder.AddAttribute(11, ScopeAttribute);

        // The breadcrumb form is chosen only when a page name exists and the current area matches
        // this link. For example, CurrentArea "Reports" on the Reports link with CurrentPageName
        // "Summary" shows Reports, then an arrow, then Summary.
        if (CurrentPageName != null && CurrentArea == Item.Title)
        {
            builder.OpenElement(12, "li");
            builder.AddAttribute(13, "class", "menu-items__panel-title__container");
            builder.AddAttribute(14, ScopeAttribute);
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "class", "menu-items__panel-title");
            builder.AddAttribute(17, ScopeAttribute);
            builder.AddContent(18, Item.Title);
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n                <div class=\"menu-items__breadcrumb__arrow\" b-i38dqjj2zk></div>\n                ");
            builder.OpenElement(20, "a");
            builder.AddAttribute(21, "class", "menu-items__breadcrumb__link");
            builder.AddAttribute(22, ScopeAttribute);
            builder.AddContent(23, CurrentPageName);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(24, "li");
            builder.AddAttribute(25, ScopeAttribute);
            builder.OpenElement(26, "button");
            builder.AddAttribute(27, "class", "menu-items__panel-title");
            builder.AddAttribute(28, ScopeAttribute);
            builder.AddContent(29, Item.Title);
            builder.CloseElement();
            builder.CloseElement();
        }

        // The arrow and the panel are emitted inside the wrapper only while the shared flag is
        // set.
        if (Item.SubMenuIsOpen)
        {
            builder.AddMarkupContent(30, "<div class=\"menu-items__panel-arrow\" b-i38dqjj2zk></div>\n            ");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "menu-items__panel");
            builder.AddAttribute(33, ScopeAttribute);
            foreach (var menuItem in Item.MenuItems)
            {
                builder.OpenElement(34, "a");
                builder.AddAttribute(35, "class", "menu-items__panel__item hover:bg-steel-10 text-black");
                builder.AddAttribute(36, "href", menuItem.Value);
                builder.AddAttribute(37, ScopeAttribute);
                builder.AddContent(38, menuItem.Key);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.CloseElement();

        // The overlay is emitted after the wrapper has closed, outside it, so its click does not
        // also reach the wrapper's toggle handler.
        if (Item.SubMenuIsOpen)
        {
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "menu-items__panel__overlay");
            builder.AddAttribute(41, "onclick", new Func<Task>(HandleTopLevelMenuClicked));
            builder.AddAttribute(42, ScopeAttribute);
            builder.CloseElement();
        }
    }
    
    /// <summary>
    /// Toggles the panel. Only the opening path notifies the parent, which then clears every other
    /// link's flag; closing this panel needs no other panel closed.
    /// </summary>
    private async Task HandleMenuClicked(Navigation.NavigationLink item)
    {
        if(item.SubMenuIsOpen == false)
        {
            item.SubMenuIsOpen = true;
            await PanelOpened.InvokeAsync(item.Title);
        }
        else
        {
            item.SubMenuIsOpen = false;
        }
    }
    
    /// <summary>
    /// Clears this item's flag and sends an empty title, which makes the parent clear the flag on
    /// every link with a non-empty title.
    /// </summary>
    private async Task HandleTopLevelMenuClicked()
    {
        Item.SubMenuIsOpen = false;
        await PanelOpened.InvokeAsync(string.Empty);
    }
}
