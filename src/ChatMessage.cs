/*
 * Holds the chat box's shown items and skill tips. Clear empties both lists, resets the skill tip
 * flag and blanks the label if one is set.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 聊天框: 聊天中展示的物品、技能提示.
/// </summary>
public class ChatMessage : MonoBehaviour
{
    public static bool isChangItem = false;
    public IList ItemList = new ArrayList();
    public IList SkillTips = new ArrayList();
    public bool IsShowSkillTip = false;
    public UILabel mChatLabel;

    public void Clear()
    {
        ItemList.Clear();
        SkillTips.Clear();
        IsShowSkillTip = false;
        if (mChatLabel != null) mChatLabel.text = string.Empty;
    }
}
