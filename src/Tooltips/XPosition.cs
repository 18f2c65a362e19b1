/*
 * Two horizontal tooltip positions, Left or Right; Left is the default.
 */
namespace Enable.Design.Tooltips
{
    public enum XPosition
    {
        Left,
        Right
    }
}
