/*
 * Sort directions; Descending is 0, so a default SortOrder is Descending.
 */
namespace Enable.Design.Grids.Shared;

public enum SortOrder
{
    Descending = 0,
    Ascending  = 1
}
