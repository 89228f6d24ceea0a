using UnityEngine;

/// <summary>
/// 行会 Boss 战: 伤害排行显示.
/// </summary>
public class GuildBossWarFun : MonoBehaviour
{
    public GameObject mHurtPanel;

    public void SetGuildWarHurtShow(bool show)
    {
        mHurtPanel.SetActive(show);
    }
}
