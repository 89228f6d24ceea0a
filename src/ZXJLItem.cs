// A reward of the VIP panel: type and count.
public class ZXJLItem : RewardItem
{
    public void Init(int typeID, int count)
    {
        AutoSetData(typeID, count.ToString(), null);
    }
}
