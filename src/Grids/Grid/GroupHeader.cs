/*
 * Renders one clickable table row that heads a run of grid rows sharing a group value. It shows
 * the group name (or "Ungrouped" when Group.HasCharacters() is false) and the count it is given.
 * It reads the cascaded parent grid for the column span and for an optional group template applied
 * to the group's first item. A click flips a local open flag and reports it through OpenChanged,
 * and the parent then hides or shows the rows.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Enable.Design.Grids.Shared;

namespace Enable.Design.Grids.Grid
{
    public class GroupHeader<TGridItem> : ComponentBase
    {
        [CascadingParameter] private Grid<TGridItem> ParentGrid { get; set; } = null!;
        /// <summary>
        /// Holds the open state between clicks. It is seeded from Open only in OnInitialized, so a
        /// later change to Open does not reach it while the parent keeps this instance, which it
        /// keys by group.
        /// </summary>
        private bool _isOpen;
        [Parameter, EditorRequired] public string Group { get; set; } = null!;
        [Parameter, EditorRequired] public int GroupCount { get; set; }

        [Parameter, EditorRequired] public TGridItem FirstRow { get; set; } = default!;

        [Parameter] public bool Open { get; set; }

        [Parameter] public EventCallback<bool> OpenChanged { get; set; }

        protected override void OnInitialized()
        {
            _isOpen = Open;
        }

        /// <summary>
        /// Flips the flag before sending it, so the callback gets the state after the click: an
        /// open header reports false, and the parent adds the group to its hidden set.
        /// </summary>
        private async Task ToggleGroup()
        {
            _isOpen = !_isOpen;
            await OpenChanged.InvokeAsync(_isOpen);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With a template, the label and the template output share one cell inside a div;
            // without one, only the label is shown.
            if (ParentGrid.GroupTemplate != null)
            {
                builder.OpenElement(0, "tr");
                builder.AddAttribute(1, "onclick", ToggleGroup);
                builder.OpenElement(2, "td");
                // The span covers the registered columns and the checkbox and delete columns when
                // those are shown.
                builder.AddAttribute(3, "colspan", ParentGrid.RegisteredColumns.Count + (ParentGrid.SelectableRows ? 1 : 0) + (ParentGrid.OnDelete.HasDelegate ? 1 : 0));

                builder.OpenElement(4, "div");
                builder.OpenElement(5, "span");
                builder.OpenElement(6, "span");
                builder.AddContent(7, Group.HasCharacters() ? Group : "Ungrouped");
                builder.AddContent(8, " ");
                builder.OpenElement(9, "span");
                builder.AddContent(10, "- ");
                builder.AddContent(11, GroupCount);
                builder.AddContent(12, " ");
                // A count of 0 or 1 reads "item"; anything above 1 reads "items".
                builder.AddContent(13, GroupCount > 1 ? "items" : "item");
                builder.CloseElement(); // close span
                builder.CloseElement(); // close span
                builder.CloseElement(); // close span

                builder.AddMarkupContent(14, @"
                ");
                builder.AddContent(15, ParentGrid.GroupTemplate(FirstRow));
                builder.CloseElement(); // close div
                builder.CloseElement(); // close td
                builder.CloseElement(); // close tr
            }
            else
            {
                builder.OpenElement(16, "tr");
                builder.AddAttribute(17, "onclick", ToggleGroup);
                builder.OpenElement(18, "td");
                // Same span as the template branch: for example, 3 columns plus a checkbox column
                // and a delete column gives 5.
                builder.AddAttribute(19, "colspan", ParentGrid.RegisteredColumns.Count + (ParentGrid.SelectableRows ? 1 : 0) + (ParentGrid.OnDelete.HasDelegate ? 1 : 0));
                builder.OpenElement(20, "span");
                builder.OpenElement(21, "span");
                builder.AddContent(22, Group.HasCharacters() ? Group : "Ungrouped");
                builder.AddContent(23, " ");
                builder.OpenElement(24, "span");
                builder.AddContent(25, "- ");
                builder.AddContent(26, GroupCount);
                builder.AddContent(27, " ");
                builder.AddContent(28, GroupCount > 1 ? "items" : "item");
                builder.CloseElement(); // close span
                builder.CloseElement(); // close span
                builder.CloseElement(); // close span
                builder.CloseElement(); // close td
                builder.CloseElement(); // close tr
            }
            
        }
    }
}
