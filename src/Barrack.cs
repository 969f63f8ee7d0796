/// <summary>
/// Holds one barracks' state and tables: the current troop count; zero-based capacity and attack
/// levels that index the per-level capacity, attack, HP and upgrade-cost arrays; the build costs;
/// and the item ids and conversion time used for training.
/// </summary>
public class Barrack
{
    public int id;
    public string name;
    public string chineseName;
    public int iconNumber;
    public int currentNumber;
    public int maxNumber;
    public int maxAttack;

    public int[] capacityData;

    public double[] attackData;

    public double[] hpData;

    public int goldBuildNeed;
    public int stoneBuildNeed;
    public int woodBuildNeed;
    public int isBuilded;
    public int[] goldCapacityUpNeed;
    public int[] stoneCapacityUpNeed;
    public int[] woodCapacityUpNeed;

    public int[] expend1;
    public int[] expend2;
    public int[] expend1Number;
    public int[] expend2Number;
    public int[] goldAttackUpNeed;

    public double trainConversion;
    public int trainExpend;
    public int trainExpend1;
    public int trainExpend2;

    public string text;
}
