using System.Collections.Generic;

/// <summary>
/// 称号定义: 称号 ID 到名称.
/// </summary>
public class TitleDefLoader
{
    public Dictionary<int, string> mTitles = new Dictionary<int, string>();
}
