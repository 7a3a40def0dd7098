/// <summary>
/// Pairs a currency id with an amount; only the constructor sets them.
/// </summary>
public class CostType
{
    public readonly int id;//货币id
    public readonly double num;//数量
    public CostType(int _id, double _num)
    {
        id = _id;
        num = _num;
    }
}
