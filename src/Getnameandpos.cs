// A ranking row's player, sent with RankingName_Click.
public class Getnameandpos
{
    public string name = string.Empty;
}
