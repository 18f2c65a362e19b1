using System.Diagnostics.CodeAnalysis;

namespace Enable.Design.Grids.Shared;

/// <summary>
/// NotNullWhen(true) lets the compiler treat the argument as non-null wherever this returns true.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Determines whether the specified string is not null, empty, or consists only of white-space characters.
    /// </summary>
    /// <param name="string">The string to test.</param>
    /// <remarks>This is the opposite of Microsoft's IsNullOrWhiteSpace, and is used in nullable checks.</remarks>
    public static bool HasCharacters([NotNullWhen(true)] this string? @string) => !string.IsNullOrWhiteSpace(@string);
}
