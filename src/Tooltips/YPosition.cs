/*
 * Two vertical tooltip positions, Top or Bottom; Top is the default.
 */
namespace Enable.Design.Tooltips
{
    public enum YPosition
    {
        Top,
        Bottom
    }
}
