using System.Globalization;

public class ToolsID2String
{
    // The decimal text of an ID, as icon URLs use it ("data/i/" + id + ".png").
    public static string tran(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
