/// <summary>
/// Data record for the prince pool. maxNumber is its level and indexes princeIncreasePerSecond.
/// </summary>
public class Prince
{
    public double currentNumber;
    public int maxNumber;
    public double[] princeIncreasePerSecond;
}
