/// <summary>
/// Empty public class with no fields, methods or base type.
/// </summary>
public class dou
{
}
