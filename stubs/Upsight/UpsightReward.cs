// Stand-in of the Upsight Unity SDK: a reward unlocked by shown content.
public class UpsightReward
{
    public string name;
    public int quantity;
}
