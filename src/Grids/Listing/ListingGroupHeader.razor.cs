/*
 * Renders one clickable table row heading a group in the cascaded Listing. The row shows the group
 * name, its item count and, when the listing supplies a GroupTemplate, that template applied to
 * the group's first row. The cell spans the listing's full column count, including the checkbox
 * and delete columns. Clicking the row flips a local open flag, seeded from Open at
 * initialization, and reports the new value through OpenChanged, leaving the parent to act on it.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ClaimsManagement.Languages;
using Enable.Design.Grids.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

#nullable enable

namespace Enable.Design.Grids.Listing
{
    public class ListingGroupHeader<TGridItem> : ComponentBase
    {
        #region [ Cascade ]

        /// <summary>
        /// Must be cascaded by a Listing. It is dereferenced on every render without a null check.
        /// </summary>
        [CascadingParameter]
        private Listing<TGridItem> ParentListing { get; set; } = default!;

        #endregion [ Cascade ]

        #region [ Parameters ]

        [Parameter, EditorRequired]
        public string Group { get; set; } = default!;

        /// <summary>
        /// Drives the label: exactly 1 shows "item", and 0 or 2 or more show "items".
        /// </summary>
        [Parameter, EditorRequired]
        public int GroupCount { get; set; }

        /// <summary>
        /// Passed to GroupTemplate, so the template can render details shared by the group from its
        /// first item.
        /// </summary>
        [Parameter, EditorRequired]
        public TGridItem FirstRow { get; set; } = default!;

        [Parameter]
        public bool Open { get; set; }

        [Parameter]
        public EventCallback<bool> OpenChanged { get; set; }

        #endregion [ Parameters ]

        #region [ Variables ]

        /// <summary>
        /// Keeps track of whether or not we should hide the row.
        /// </summary>
        private bool _isOpen;

        #endregion [ Variables ]

        #region [ Rendering ]

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Shows "Ungrouped" when HasCharacters rejects Group.
            var groupLabel = Group.HasCharacters() ? Group : "Ungrouped";
            var itemLabel = GroupCount > 1 ? "items" : "item";

            // The template branch adds a div holding the label and the template output. The plain
            // branch renders the label alone, with its own sequence numbers from 16.
            if (ParentListing.GroupTemplate is not null)
            {
                __builder.OpenElement(0, "tr");
                __builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleGroup));
                __builder.OpenElement(2, "td");
                // Spans every registered column and the checkbox and delete columns when shown, so
                // the header stretches across the whole table.
                __builder.AddAttribute(3, "colspan", ParentListing.RegisteredColumns.Count + (ParentListing.SelectableRows || ParentListing.SingleSelectRow ? 1 : 0) + (ParentListing.OnDelete.HasDelegate ? 1 : 0));
                __builder.OpenElement(4, "div");
                __builder.OpenElement(5, "span");
                __builder.OpenElement(6, "span");
                __builder.AddContent(7, groupLabel);
                __builder.AddContent(8, " ");
                __builder.OpenElement(9, "span");
                __builder.AddContent(10, "- ");
                __builder.AddContent(11, GroupCount);
                __builder.AddContent(12, " ");
                __builder.AddContent(13, itemLabel);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                // Whitespace kept between the label and the template content.
                __builder.AddMarkupContent(14, "\n                ");
                __builder.AddContent(15, ParentListing.GroupTemplate(FirstRow));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(16, "tr");
                __builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleGroup));
                __builder.OpenElement(18, "td");
                // Example: 4 registered columns with SelectableRows on and an OnDelete handler
                // give a colspan of 6.
                __builder.AddAttribute(19, "colspan", ParentListing.RegisteredColumns.Count + (ParentListing.SelectableRows || ParentListing.SingleSelectRow ? 1 : 0) + (ParentListing.OnDelete.HasDelegate ? 1 : 0));
                __builder.OpenElement(20, "span");
                __builder.OpenElement(21, "span");
                __builder.AddContent(22, groupLabel);
                __builder.AddContent(23, " ");
                __builder.OpenElement(24, "span");
                __builder.AddContent(25, "- ");
                __builder.AddContent(26, GroupCount);
                __builder.AddContent(27, " ");
                __builder.AddContent(28, itemLabel);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        #endregion [ Rendering ]

        #region [ Lifecycle ]

        /// <summary>
        /// Runs once only, so later changes to Open do not reset _isOpen. From then on the flag
        /// follows the clicks.
        /// </summary>
        protected override void OnInitialized()
        {
            _isOpen = Open;
        }

        #endregion [ Lifecycle ]

        #region [ Methods ]

        /// <summary>
        /// Flips first and then notifies, so OpenChanged always receives the new state.
        /// </summary>
        private async Task ToggleGroup()
        {
            _isOpen = !_isOpen;
            await OpenChanged.InvokeAsync(_isOpen);
        }

        #endregion [ Methods ]
    }
}
