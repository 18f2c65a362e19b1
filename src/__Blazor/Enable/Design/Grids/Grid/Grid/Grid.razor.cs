/*
 * Provides four helpers that open a generic component with its type argument inferred from the
 * values passed in, then set its parameters in order. Two wrap content in a CascadingValue, one
 * also marking it IsFixed; the others render a GroupHeader or a GridRow for a TGridItem and attach
 * a key. Each value comes with its own sequence number so the calling render code keeps stable
 * positions.
 */
namespace __Blazor.Enable.Design.Grids.Grid.Grid
{
    #pragma warning disable 1591

    internal static class TypeInference
    {
        /// <summary>
        /// IsFixed tells CascadingValue the value will not change, so descendants do not subscribe
        /// to updates.
        /// </summary>
        public static void CreateCascadingValue_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, System.Boolean __arg0, int __seq1, TValue __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "IsFixed", __arg0);
        __builder.AddComponentParameter(__seq1, "Value", __arg1);
        __builder.AddComponentParameter(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        public static void CreateGroupHeader_1<TGridItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, System.String __arg0, int __seq1, System.Int32 __arg1, int __seq2, TGridItem __arg2, int __seq3, System.Boolean __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<bool> __arg4, int __seq5, System.Object __arg5)
        {
        __builder.OpenComponent<global::Enable.Design.Grids.Grid.GroupHeader<TGridItem>>(seq);
        __builder.AddComponentParameter(__seq0, "Group", __arg0);
        __builder.AddComponentParameter(__seq1, "GroupCount", __arg1);
        __builder.AddComponentParameter(__seq2, "FirstRow", __arg2);
        __builder.AddComponentParameter(__seq3, "Open", __arg3);
        __builder.AddComponentParameter(__seq4, "OpenChanged", __arg4);
        // SetKey applies to the component opened above and is set before it is closed; the key
        // lets the renderer match each header to the same group across renders instead of by
        // position.
        __builder.SetKey(__arg5);
        __builder.CloseComponent();
        }
        public static void CreateGridRow_2<TGridItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, System.Boolean __arg0, int __seq1, TGridItem __arg1, int __seq2, System.Boolean __arg2, int __seq3, System.Boolean __arg3, int __seq4, System.Int32 __arg4, int __seq5, System.Object __arg5)
        {
        __builder.OpenComponent<global::Enable.Design.Grids.Grid.GridRow<TGridItem>>(seq);
        __builder.AddComponentParameter(__seq0, "RowHasClick", __arg0);
        __builder.AddComponentParameter(__seq1, "Item", __arg1);
        __builder.AddComponentParameter(__seq2, "Selected", __arg2);
        __builder.AddComponentParameter(__seq3, "HideRow", __arg3);
        __builder.AddComponentParameter(__seq4, "RowIndex", __arg4);
        // Keying rows keeps each GridRow instance tied to its item when rows are inserted, removed
        // or reordered.
        __builder.SetKey(__arg5);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Same as CreateCascadingValue_0 without IsFixed, so consumers are notified when the value
        /// changes.
        /// </summary>
        public static void CreateCascadingValue_3<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
    }
    #pragma warning restore 1591
}
