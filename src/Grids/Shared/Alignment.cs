/*
 * Three horizontal alignment values: Left, Center and Right.
 */
namespace Enable.Design.Grids.Shared;

public enum Alignment
{
    Left,
    Center,
    Right
}
