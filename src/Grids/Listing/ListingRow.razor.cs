/*
 * Renders one data row of the cascaded Listing. The row holds an optional selection checkbox cell,
 * one cell per registered column taken from that column's CellTemplate, and an optional delete
 * button cell. RowHasClick chooses between a focusable row with link role and tabindex and a plain
 * row, and both are keyed by the item's hash code. Checkbox changes go through HandleRowToggled,
 * which updates the listing's selected items, clearing them first in single-select mode, and then
 * raises OnRowClick. Selection is read back from the listing's SelectedItems on each render.
 */
using System;
using System.Linq.Expressions;
using ClaimsManagement.Languages;
using Enable.Design.Grids.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

#nullable enable

namespace Enable.Design.Grids.Listing
{
    public class ListingRow<TGridItem> : ComponentBase
    {
        /// <summary>
        /// Access to the parent grid providing cascading access.
        /// </summary>
        [CascadingParameter]
        private Listing<TGridItem> ParentListing { get; set; } = default!;

        #region [ Component Variables ]

        /// <summary>
        /// False whenever neither selection mode is on, even if the item sits in SelectedItems. The
        /// Contains check uses the collection's own equality.
        /// </summary>
        private bool IsSelected
        {
            get
            {
                return (ParentListing.SelectableRows || ParentListing.SingleSelectRow)
                    && ParentListing.SelectedItems.Contains(Item);
            }
        }

        #endregion [ Component Variables ]


        #region [ Parameters ]

        /// <summary>
        /// Determines whether the row is rendered as a focusable link row or as a static row.
        /// </summary>
        [Parameter, EditorRequired]
        public bool RowHasClick { get; set; }

        [Parameter, EditorRequired]
        public TGridItem Item { get; set; } = default!;

        /// <summary>
        /// Used for aria-rowindex and formatted into the checkbox's localized aria-label.
        /// </summary>
        [Parameter, EditorRequired]
        public int RowIndex { get; set; }

        /// <summary>
        /// If set, adds a class to hide the row.
        /// </summary>
        [Parameter]
        public bool HideRow { get; set; }

        [Parameter]
        public bool Selected { get; set; }

        #endregion [ Parameters ]

        #region [ Rendering ]

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The same condition adds one to the group header's colspan, so the two must stay in
            // step.
            var hasSelection = ParentListing.SelectableRows || ParentListing.SingleSelectRow;
            // With no OnDeleteCondition the delete button is enabled. It is disabled only when the
            // condition returns false for this item.
            var deleteDisabled = ParentListing.OnDeleteCondition != null && !ParentListing.OnDeleteCondition(Item);

            if (RowHasClick)
            {
                __builder.OpenElement(0, "tr");
                // Example: RowClass "row" on a selected, hidden row gives "row selected  hidden".
                __builder.AddAttribute(1, "class", ParentListing.RowClass + " " + (IsSelected ? "selected" : "") + "  " + (HideRow ? "hidden" : ""));
                __builder.AddAttribute(2, "role", "link");
                __builder.AddAttribute(3, "tabindex", "0");
                __builder.AddAttribute(4, "aria-rowindex", RowIndex);
                // The row is keyed by the item's hash code, so re-renders match rows by that
                // value. A null Item throws here.
                __builder.SetKey(Item!.GetHashCode());

                if (hasSelection)
                {
                    __builder.OpenElement(5, "td");
                    __builder.AddAttribute(6, "class", "check");
                    __builder.OpenElement(7, "input");
                    __builder.AddAttribute(8, "type", "checkbox");
                    __builder.AddAttribute(9, "checked", IsSelected);
                    __builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleRowToggled));
                    __builder.AddAttribute(11, "aria-label", string.Format(global::ClaimsManagement.Languages.Design.Grid.SelectRow_RowIndex, RowIndex));
                    __builder.AddAttribute(12, "aria-checked", IsSelected.ToString().ToLower());
                    // Keeps the checkbox out of the tab order, since the row itself takes focus
                    // through tabindex 0.
                    __builder.AddAttribute(13, "tabindex", "-1");
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                // Cells follow the order of RegisteredColumns, which must match the header row.
                foreach (ListingColumn<TGridItem> column in ParentListing.RegisteredColumns)
                {
                    __builder.AddContent(14, column.CellTemplate(Item));
                }

                if (ParentListing.OnDelete.HasDelegate)
                {
                    __builder.OpenElement(15, "td");
                    __builder.AddAttribute(16, "class", ParentListing.BodyCellClass);
                    __builder.OpenElement(17, "button");
                    // Passes this row's item to OnDelete. The row does not remove itself.
                    __builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ParentListing.OnDelete.InvokeAsync(Item)));
                    __builder.AddAttribute(19, "disabled", deleteDisabled);
                    __builder.AddContent(20, global::ClaimsManagement.Languages.General.General.Delete);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                __builder.CloseElement();
            }
            else
            {
                // The static row has no role or tabindex, and its checkbox stays in the normal tab
                // order.
                __builder.OpenElement(21, "tr");
                __builder.AddAttribute(22, "class", ParentListing.RowClass + " " + (IsSelected ? "selected" : "") + " " + (HideRow ? "hidden" : ""));
                __builder.AddAttribute(23, "aria-rowindex", RowIndex);
                __builder.SetKey(Item!.GetHashCode());

                if (hasSelection)
                {
                    __builder.OpenElement(24, "td");
                    __builder.AddAttribute(25, "class", "check");
                    __builder.OpenElement(26, "input");
                    __builder.AddAttribute(27, "type", "checkbox");
                    __builder.AddAttribute(28, "checked", IsSelected);
                    __builder.AddAttribute(29, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleRowToggled));
                    __builder.AddAttribute(30, "aria-label", string.Format(global::ClaimsManagement.Languages.Design.Grid.SelectRow_RowIndex, RowIndex));
                    __builder.AddAttribute(31, "aria-checked", IsSelected.ToString().ToLower());
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                foreach (ListingColumn<TGridItem> column in ParentListing.RegisteredColumns)
                {
                    __builder.AddContent(32, column.CellTemplate(Item));
                }

                if (ParentListing.OnDelete.HasDelegate)
                {
                    __builder.OpenElement(33, "td");
                    __builder.AddAttribute(34, "class", ParentListing.BodyCellClass);
                    __builder.OpenElement(35, "button");
                    __builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ParentListing.OnDelete.InvokeAsync(Item)));
                    __builder.AddAttribute(37, "disabled", deleteDisabled);
                    __builder.AddContent(38, "Delete");
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                __builder.CloseElement();
            }
        }

        #endregion [ Rendering ]

        #region [ Methods ]

        /// <summary>
        /// args.Value arrives as a bool whose ToString is "True" or "False", which Boolean.Parse
        /// accepts. A null value throws.
        /// </summary>
        private async Task HandleRowToggled(ChangeEventArgs args)
        {
            var isChecked = Boolean.Parse(args.Value!.ToString()!);
            if (isChecked)
            {
                // In single-select mode the list is emptied first, so the new item is added to an
                // empty selection.
                if (ParentListing.SingleSelectRow)
                {
                    ParentListing.SelectedItems.Clear();
                }
                ParentListing.AddSelectedItem(Item);
            }
            else
            {
                // Unchecking only removes this item and leaves other selections untouched.
                ParentListing.RemoveSelectedItem(Item);
            }
            // Fires the row-click callback on every toggle, checked or not.
            await ParentListing.OnRowClick.InvokeAsync(Item);
        }

        #endregion [ Methods ]
    }
}
