/*
 * Shows up to three purchasable offers, each keyed by a code taken from a server message. Awake
 * requests the data with IconTalk("foundation", "", "100"); SetDate fills the labels, E/D toggles
 * and BTMsg from the reply; GouMai1 to GouMai3 send the stored codes back, and BuyDown switches
 * the matching offer to its D state.
 */
using System;
using System.Collections.Generic;
using AppEngine;
using UnityEngine;
using InterMsg;
using InterSource;

public class JiJin : MonoBehaviour
{
	public List<GameObject> E = new List<GameObject>();
	public List<GameObject> D = new List<GameObject>();

	/// <summary>
	/// Three labels per offer, two numbers and their ratio, so offer i uses indexes 3i to 3i+2.
	/// </summary>
	public List<UILabel> mLab = new List<UILabel>();

	/// <summary>
	/// Must already hold three entries, because SetDate assigns by index.
	/// </summary>
	public List<String> BTMsg = new List<String>();

	[SerializeField]
	private List<UILabel> limit = new List<UILabel>();

	void Awake()
	{
		Global.mInterClient.IconTalk("foundation", "", "100");
	}

	/// <summary>
	/// Expects "offer#offer#offer?..." with each offer as "state_a_b_code[_limit]". State "E" shows
	/// E[i], "D" shows D[i], and any other value changes neither. The ratio is integer division, so
	/// 100 and 350 show 3 with the suffix.
	/// </summary>
	void SetDate(object msg)
	{
		string[] SetMsg = ((string)msg).Split(new Char[] { '?' });
		string[] ActivityMsg = SetMsg[0].Split(new Char[] { '#' });
		if (ActivityMsg.Length > 2)
		{
			string[] e1Msg = ActivityMsg[0].Split(new Char[] { '_' });
			if (e1Msg.Length > 3)
			{
				switch (e1Msg[0])
				{
					case "E":
						E[0].SetActive(true);
						D[0].SetActive(false);
						break;
					case "D":
						E[0].SetActive(false);
						D[0].SetActive(true);
						break;
				}
				mLab[0].text = e1Msg[1];
				mLab[1].text = e1Msg[2];
				int e1, e2;
				int.TryParse(e1Msg[1], out e1);
				int.TryParse(e1Msg[2], out e2);
				mLab[2].text = (e2 / e1) + "倍";
				BTMsg[0] = e1Msg[3];
			}
			if (e1Msg.Length > 4)
			{
				limit[0].text = string.Format("累计充值{0}元", e1Msg[4]);
			}

			string[] e2Msg = ActivityMsg[1].Split(new Char[] { '_' });
			if (e2Msg.Length > 3)
			{
				switch (e2Msg[0])
				{
					case "E":
						E[1].SetActive(true);
						D[1].SetActive(false);
						break;
					case "D":
						E[1].SetActive(false);
						D[1].SetActive(true);
						break;
				}
				mLab[3].text = e2Msg[1];
				mLab[4].text = e2Msg[2];
				int e1, e2;
				int.TryParse(e2Msg[1], out e1);
				int.TryParse(e2Msg[2], out e2);
				mLab[5].text = (e2 / e1) + "倍";
				BTMsg[1] = e2Msg[3];
			}
			if (e2Msg.Length > 4)
			{
				limit[1].text = string.Format("累计充值{0}元", e2Msg[4]);
			}

			string[] e3Msg = ActivityMsg[2].Split(new Char[] { '_' });
			if (e3Msg.Length > 3)
			{
				switch (e3Msg[0])
				{
					case "E":
						E[2].SetActive(true);
						D[2].SetActive(false);
						break;
					case "D":
						E[2].SetActive(false);
						D[2].SetActive(true);
						break;
				}
				mLab[6].text = e3Msg[1];
				mLab[7].text = e3Msg[2];
				int e1, e2;
				int.TryParse(e3Msg[1], out e1);
				int.TryParse(e3Msg[2], out e2);
				mLab[8].text = (e2 / e1) + "倍";
				BTMsg[2] = e3Msg[3];
			}
			if (e3Msg.Length > 4)
			{
				limit[2].text = string.Format("累计充值{0}元", e3Msg[4]);
			}
		}
	}

	/// <summary>
	/// Compares the part before '?' with each stored code and switches only the first match to D.
	/// </summary>
	void BuyDown(object msg)
	{
		string[] SetMsg = ((string)msg).Split(new Char[] { '?' });
		for (int i = 0; i < BTMsg.Count; i++)
		{
			if (BTMsg[i] == SetMsg[0])
			{
				E[i].SetActive(false);
				D[i].SetActive(true);
				break;
			}
		}
	}

	public void GouMai1()
	{
		Global.mInterClient.IconTalk("foundation", "", BTMsg[0]);
	}

	public void GouMai2()
	{
		Global.mInterClient.IconTalk("foundation", "", BTMsg[1]);
	}

	public void GouMai3()
	{
		Global.mInterClient.IconTalk("foundation", "", BTMsg[2]);
	}

	public void PlaySound()
	{
		Global.OpenCloseSound();
	}
}
