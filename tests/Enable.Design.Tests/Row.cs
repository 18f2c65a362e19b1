/*
 * Sample rows for tests, built in bulk by Many.
 */
namespace Tests;

public record Row(int Id, string Name, string Team, DateTime Created)
{
    /// <summary>
    /// Odd ids get team A and even ids team B; id i is day i of one month, so a count above 31
    /// throws.
    /// </summary>
    public static List<Row> Many(int count) => Enumerable.Range(1, count)
        .Select(i => new Row(i, $"Name {i:00}", i % 2 == 0 ? "B" : "A", new DateTime(2024, 3, i))).ToList();
}
