/*
 * One tab button in a list owned by a KaiFuHuoDong, which tracks the selected index and every
 * button. SetButton configures it from a message and selects index 1 automatically; a click
 * highlights it, dims the others and sends its request through IconTalk.
 */
using System;
using AppEngine;
using UnityEngine;
using InterMsg;
using InterSource;

public class KaiFuButton : MonoBehaviour
{
	public UISprite ButtonBG;
	public UILabel ButtonFont;

	public UILabel NumLabel;
	public GameObject NumBG;

	public KaiFuHuoDong mTarget;
	public int mIndex = -1;
	public string ButtonName = string.Empty;
	public string ButtonMSG = string.Empty;
	public int mNum = 0;

	void Awake()
	{
		ButtonBG.gameObject.SetActive(false);
		NumBG.SetActive(false);
		NumLabel.text = string.Empty;
	}

	/// <summary>
	/// msg is "text_name_request_count" and needs at least four parts, otherwise the earlier text
	/// is kept; a positive count shows the badge.
	/// </summary>
	public void SetButton(int index, string msg)
	{
		if (msg.Contains("_") && msg.Split(new char[] { '_' }).Length > 3)
		{
			ButtonFont.text = msg.Split(new char[] { '_' })[0];
			ButtonName = msg.Split(new char[] { '_' })[1];
			ButtonMSG = msg.Split(new char[] { '_' })[2];
			int.TryParse(msg.Split(new char[] { '_' })[3], out this.mNum);
			if (mNum > 0)
			{
				NumBG.SetActive(true);
				NumLabel.text = msg.Split(new char[] { '_' })[3];
			}
			else
			{
				NumBG.SetActive(false);
				NumLabel.text = string.Empty;
			}
		}
		mIndex = index;
		if (mIndex == 1)
		{
			ButtonBG.spriteName = "zianniu";
			Button_Click();
		}
		else
		{
			ButtonBG.spriteName = "zuoan_hei";
		}
		ButtonBG.gameObject.SetActive(true);
	}

	public void Button_Click()
	{
		// Clicking the already selected button sends nothing.
		if (mIndex == mTarget.SelectButton)
		{
			return;
		}
		mTarget.SelectButton = mIndex;
		foreach (KaiFuButton aButton in mTarget.AllButtons.Values)
		{
			if (aButton.mIndex == mIndex)
			{
				aButton.ButtonBG.spriteName = "zianniu";
			}
			else
			{
				aButton.ButtonBG.spriteName = "zuoan_hei";
			}
		}
		Global.mInterClient.IconTalk(ButtonName, string.Empty, ButtonMSG);
	}

	/// <summary>
	/// Decrements the badge count and hides the badge once it reaches zero.
	/// </summary>
	public void RefreshNum()
	{
		mNum -= 1;
		if (mNum > 0)
		{
			NumBG.SetActive(true);
			NumLabel.text = mNum.ToString();
		}
		else
		{
			NumBG.SetActive(false);
			NumLabel.text = string.Empty;
		}
	}

	public void ButtonSound()
	{
		Global.OpenCloseSound();
	}
}
