/// <summary>
/// 四元组 (Unity 的 .NET 3.5 没有 System.Tuple)
/// </summary>
public class Tuple<T1, T2, T3, T4>
{
    public T1 Item1 { get; private set; }
    public T2 Item2 { get; private set; }
    public T3 Item3 { get; private set; }
    public T4 Item4 { get; private set; }

    public Tuple(T1 item1, T2 item2, T3 item3, T4 item4)
    {
        Item1 = item1;
        Item2 = item2;
        Item3 = item3;
        Item4 = item4;
    }
}
