/// <summary>
/// Empty internal class with no members, fields or base type.
/// </summary>
internal class GetDropInterval
{
}
