/*
 * Provides two helpers that render an InputDate component with its generic value type taken from
 * the Value argument, so callers need not name the type. Each writes Value, ValueChanged,
 * ValueExpression, class and id, and they differ only in the last parameter: CreateInputDate_0
 * sets max and CreateInputDate_1 sets min.
 */
namespace __Blazor.Enable.Design.Filters.DateRangeFilter
{
    #pragma warning disable 1591

    internal static class TypeInference
    {
        /// <summary>
        /// Each parameter value has its own sequence number argument, letting the caller keep its
        /// render-tree positions stable across renders.
        /// </summary>
        public static void CreateInputDate_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1, int __seq2, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg2, int __seq3, System.Object __arg3, int __seq4, System.Object __arg4, int __seq5, System.Object __arg5)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.InputDate<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        // ValueExpression lets InputDate identify the bound field, for example to look up
        // validation state in an enclosing edit context.
        __builder.AddComponentParameter(__seq2, "ValueExpression", __arg2);
        __builder.AddComponentParameter(__seq3, "class", __arg3);
        __builder.AddComponentParameter(__seq4, "id", __arg4);
        __builder.AddComponentParameter(__seq5, "max", __arg5);
        // The component is closed here so the caller's next frame is not nested inside this
        // InputDate.
        __builder.CloseComponent();
        }
        public static void CreateInputDate_1<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1, int __seq2, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg2, int __seq3, System.Object __arg3, int __seq4, System.Object __arg4, int __seq5, System.Object __arg5)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.InputDate<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.AddComponentParameter(__seq2, "ValueExpression", __arg2);
        __builder.AddComponentParameter(__seq3, "class", __arg3);
        __builder.AddComponentParameter(__seq4, "id", __arg4);
        __builder.AddComponentParameter(__seq5, "min", __arg5);
        __builder.CloseComponent();
        }
    }
    #pragma warning restore 1591
}
