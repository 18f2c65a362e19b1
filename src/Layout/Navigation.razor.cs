/*
 * Renders the application's top navigation bar: a logo linking to EnableAppsUrl, followed by a
 * list with one NavigationComponent per entry in NavigationLinks. The open or closed state of each
 * dropdown lives in the SubMenuIsOpen field of the shared NavigationLink objects, and both this
 * parent and each child read and write it. When a child opens its panel, or when a top-level entry
 * is clicked, the child raises PanelOpened with a title, and HandlePanelOpened closes every other
 * link. The callback is bound to this component, so this component re-renders afterwards and
 * passes the same link objects back down, and each child redraws with the updated flags.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Enable.Design.Layout;

public class Navigation : ComponentBase
{
    /// <summary>
    /// Token added as a valueless attribute to every element this component builds. The same token
    /// is embedded on each element inside LogoMarkup, so the static logo carries it too.
    /// </summary>
    private const string ScopeAttribute = "b-iqi9bxfm6c";

    /// <summary>
    /// Static SVG logo inserted verbatim as raw markup. It is not escaped, and the renderer does
    /// not diff it element by element between renders.
    /// </summary>
    private const string LogoMarkup = "<svg class xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" id=\"Layer_1\" x=\"0px\" y=\"0px\" width=\"148px\" height=\"29px\" viewBox=\"0 0 148 29\" xml:space=\"preserve\" b-iqi9bxfm6c><g b-iqi9bxfm6c><path fill=\"#FFFFFF\" d=\"M18.527,28.997h-8.009c-3.439,0-6.051-0.953-7.838-2.859C0.893,24.233,0,21.647,0,18.383 c0-4.196,1.279-7.15,3.838-8.864c1.679-1.133,3.905-1.7,6.68-1.7h8.009v4.27h-7.264c-1.901,0-3.234,0.29-4,0.87 c-0.772,0.607-1.159,1.71-1.159,3.308h12.422v4.351H6.024c0,1.552,0.356,2.631,1.069,3.238c0.691,0.608,2.068,0.911,4.13,0.911 h7.304V28.997z\" b-iqi9bxfm6c></path><path fill=\"#FFFFFF\" d=\"M97.341,28.995H82.569c-2.034,0-3.616-0.553-4.742-1.659c-1.128-1.106-1.692-2.626-1.692-4.561 c0-2.346,0.661-4.029,1.982-5.046c1.322-0.999,3.427-1.498,6.314-1.498h7.34c0-1.598-0.346-2.686-1.038-3.266 c-0.685-0.58-2.018-0.87-3.997-0.87h-9.194V7.829h11.259c2.256,0,3.975,0.317,5.156,0.951c2.256,1.213,3.384,3.533,3.384,6.957 V28.995z M91.811,24.889v-4.601h-6.559c-1.129,0-1.929,0.108-2.399,0.324c-0.685,0.338-1.027,1.004-1.027,1.997 c0,0.804,0.26,1.385,0.78,1.743c0.521,0.358,1.265,0.537,2.231,0.537H91.811z\" b-iqi9bxfm6c></path><path fill=\"#FFFFFF\" d=\"M120.05,18.153c0,2.63-0.631,4.899-1.895,6.805c-1.794,2.691-4.563,4.037-8.305,4.037H99.286V0h5.41v7.834 l4.835-0.018c3.379,0,5.977,0.838,7.794,2.608C119.142,12.197,120.05,14.774,120.05,18.153z M114.358,18.438 c0-1.961-0.386-3.415-1.159-4.361c-0.96-1.19-2.653-1.785-5.077-1.785h-3.426v12.382h3.385c2.31,0,3.976-0.608,4.997-1.825 C113.932,21.822,114.358,20.351,114.358,18.438z\" b-iqi9bxfm6c></path><path fill=\"#FFFFFF\" d=\"M127.556,28.996h-5.571V0.014h5.571V28.996z\" b-iqi9bxfm6c></path><path fill=\"#FFFFFF\" d=\"M148,28.995h-8.01c-3.439,0-6.052-0.953-7.837-2.858c-1.787-1.905-2.681-4.489-2.681-7.754 c0-4.194,1.279-7.148,3.838-8.861c1.679-1.133,3.906-1.699,6.68-1.699H148v4.268h-7.265c-1.901,0-3.234,0.29-3.999,0.871 c-0.772,0.607-1.159,1.709-1.159,3.307H148v4.35h-12.503c0,1.55,0.355,2.63,1.068,3.237c0.693,0.606,2.069,0.91,4.13,0.91H148 V28.995z\" b-iqi9bxfm6c></path><path opacity=\"0.6\" fill=\"#FFFFFF\" d=\"M38.151,8.574c0,0,4.021,6.247,14.593,2.591c0,0,2.612-0.787,11.235-6.062 c0,0,5.389-3.979,12.852-2.36c0,0-4.851-5.09-14.095-1.388C53.49,5.058,49.677,11.166,38.151,8.574z\" b-iqi9bxfm6c></path><path opacity=\"0.6\" fill=\"#FFFFFF\" d=\"M69.054,18.934c-9.446,3.4-13.343,9.012-25.12,6.631c0,0,4.109,5.739,14.911,2.38 c0,0,2.669-0.723,11.48-5.569c0,0,1.861-1.292,5.057-2.027c0.001-0.012,0.264-1.469,1.182-2.637 C74.516,17.599,71.972,17.883,69.054,18.934z\" b-iqi9bxfm6c></path><path opacity=\"0.6\" fill=\"#FFFFFF\" d=\"M70.654,8.193c-7.624,1.771-11.9,5.821-20.361,8.713c-9.602,3.282-16.658-2.702-16.658-2.702 c6.946,9.053,17.252,7.115,21.234,5.785c3.982-1.329,9.178-5.46,16.803-7.553c1.689-0.464,3.179-0.34,4.891-0.337l0.004-4.274 C74.315,7.829,72.115,7.854,70.654,8.193z\" b-iqi9bxfm6c></path><path fill=\"#FFFFFF\" d=\"M37.281,9.252c-1.269-0.963-3.436-1.423-6.458-1.423L20.527,7.814v21.184l5.359-0.003V12.441h4.463 c1.418,0,2.431,0.285,3.044,0.851c0.151,0.135,0.611,0.539,0.855,0.691c0.004,0.002,0.005,0.004,0.008,0.006 c2.25,1.465,4.385,2.137,5.291,2.416V15.54C39.547,12.505,38.792,10.409,37.281,9.252z M34.097,15.84v13.157l5.45-0.003v-9.041 C37.373,18.987,35.406,17.294,34.097,15.84z\" b-iqi9bxfm6c></path></g><g b-iqi9bxfm6c></g><g b-iqi9bxfm6c></g><g b-iqi9bxfm6c></g><g b-iqi9bxfm6c></g><g b-iqi9bxfm6c></g><g b-iqi9bxfm6c></g></svg>";

    /// <summary>
    /// Describes one top-level entry. Title also serves as the key that HandlePanelOpened compares
    /// against. A link whose Title matches the opened one is left untouched, and that includes a
    /// second link with the same title.
    /// </summary>
    public class NavigationLink
    {
        public NavigationLink(string title, string href, bool hasSubMenu = false)
        {
            Title = title;
            Href = href;
            HasSubMenu = hasSubMenu;
        }
        
        public string Title { get; }
        
        public string Href { get; }
        
        public bool HasSubMenu { get; }
        
        /// <summary>
        /// Read only by NavigationComponent, and only while HasSubMenu and SubMenuIsOpen are both
        /// true. Any link created with hasSubMenu true must therefore have it set at construction.
        /// Entries render as label to href, in key order under the default string comparer.
        /// </summary>
        public SortedDictionary<string, string> MenuItems { get; init; } = null!;
        
        /// <summary>
        /// A mutable field rather than a getter-only property, because NavigationComponent sets it
        /// on click and Navigation.HandlePanelOpened clears it. It starts closed.
        /// </summary>
        public bool SubMenuIsOpen = false;
    }
    
    /// <summary>
    /// The list and its link objects are passed to the child components by reference, so changes to
    /// SubMenuIsOpen are seen by both sides.
    /// </summary>
    [Parameter, EditorRequired]
    public List<NavigationLink> NavigationLinks { get; set; } = null!;
    
    [Parameter, EditorRequired]
    public string EnableAppsUrl { get; set; } = null!;
    
    [Parameter, EditorRequired]
    public string CurrentPageName { get; set; }= null!;
    
    /// <summary>
    /// Passed through unchanged. A child shows its breadcrumb only when this value equals its
    /// link's Title.
    /// </summary>
    [Parameter, EditorRequired]
    public string CurrentArea { get; set; } = null!;

    /// <summary>
    /// Sequence numbers are fixed per source position, so the renderer can match old and new
    /// frames. Inside the loop every child reuses 17 to 21, so children are matched by their
    /// position in NavigationLinks.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "app-navigation");
        builder.AddAttribute(2, "aria-labelledby", "primary-navigation");
        builder.AddAttribute(3, ScopeAttribute);

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "app-logo");
        builder.AddAttribute(6, ScopeAttribute);
        builder.OpenElement(7, "a");
        builder.AddAttribute(8, "href", EnableAppsUrl);
        builder.AddAttribute(9, ScopeAttribute);
        builder.AddMarkupContent(10, LogoMarkup);
        builder.CloseElement();
        builder.CloseElement();
        // Emits a literal newline-and-spaces text node between the logo div and the nav element.
        builder.AddMarkupContent(11, "\n    ");

        builder.OpenElement(12, "nav");
        builder.AddAttribute(13, "class", "menu-items");
        builder.AddAttribute(14, ScopeAttribute);
        builder.OpenElement(15, "ul");
        builder.AddAttribute(16, ScopeAttribute);
        foreach (var link in NavigationLinks)
        {
            builder.OpenComponent<NavigationComponent>(17);
            builder.AddComponentParameter(18, nameof(NavigationComponent.Item), link);
            // A new EventCallback is created for each child on every render. Its receiver is this
            // component, so invoking it runs HandlePanelOpened and then re-renders Navigation.
            builder.AddComponentParameter(19, nameof(NavigationComponent.PanelOpened), EventCallback.Factory.Create<string>(this, HandlePanelOpened));
            builder.AddComponentParameter(20, nameof(NavigationComponent.CurrentPageName), CurrentPageName);
            builder.AddComponentParameter(21, nameof(NavigationComponent.CurrentArea), CurrentArea);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Closes every link whose Title differs from selectedCrumb, and leaves the matching one as the
    /// child set it. Example: with links Home, Reports and Admin, opening Reports sends "Reports",
    /// so Home and Admin get false while Reports stays true. A top-level click sends an empty
    /// string, which closes every link with a non-empty title. ToList is needed because ForEach is
    /// a List method.
    /// </summary>
    private void HandlePanelOpened(string selectedCrumb)
    {
       NavigationLinks.Where(l => l.Title != selectedCrumb)
            .ToList()
            .ForEach(l => l.SubMenuIsOpen = false);
    }
}
