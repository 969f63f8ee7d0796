/// <summary>
/// Plain data for one level: its enemy ids, levels and counts, and its drop amounts.
/// </summary>
public class Enemy
{
    public int level;
    public int[] enemyLevel;
    public int[] enemyid;
    public int[] enemyNumber;
    public string levelName;
    public int bookDropID;
    public int[] bookDropNumber;
    public int[] levelDropNumber;
}
