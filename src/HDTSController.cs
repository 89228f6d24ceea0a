/*
 * Shows a countdown button for whichever configured daily event is running now. On wake a
 * coroutine checks a remote version number, refreshes the cached event XML when that number rises,
 * then parses the cached or bundled copy into mObjs and sets LoadXmlDown. Once InitStart is
 * called, CheckSystemTime runs every minute: it rebuilds the current time from the login stamp,
 * picks the first listed event whose window holds it, and derives the minutes left, the level gate
 * and the message string. A per-second invoke counts the label down to zero, a click forwards the
 * stored message to _UIMsgReceive, and ClearClose stops both invokes and hides the button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using UnityEngine;
using AppEngine;
using InterMsg;
using InterSource;
public class HDTSController : MonoBehaviour
{
	public UIMsgReceive _UIMsgReceive;
	public LittleMap _LittleMap;
	public GameObject HDTSButton;
	public UILabel TimeCountLabel;
	/// <summary>
	/// Estimated current local time, recomputed at the start of each check and read by SetCountMin.
	/// </summary>
	DateTime SystemNow;
	/// <summary>
	/// Minutes left in the matched event window; 0 means nothing matched, and every show or send
	/// decision requires a positive value.
	/// </summary>
	int CountMin = 0;
	/// <summary>
	/// Level parsed from the matched event; the gate passes at or above it, or with any reborn
	/// level.
	/// </summary>
	int NeededLevel = 0;
	/// <summary>
	/// Message built from the matched event and sent on click; empty when nothing should be
	/// offered.
	/// </summary>
	string HDTS_MSG = string.Empty;
	/// <summary>
	/// Seconds left on the label, set to CountMin * 60 and decremented once per second.
	/// </summary>
	int mTime = 0;
	/// <summary>
	/// Set only after an XML load yields at least one item; CheckSystemTime does nothing until
	/// then.
	/// </summary>
	bool LoadXmlDown = false;
	/// <summary>
	/// One parsed XML item; each field stays null when its node is missing or empty.
	/// </summary>
	struct TaskActivityParam
	{
		public string Type;
		public string[] GoPos;
		public string Level;
		public string Drop;
		public string Desp;
		public string HDTSID;
		public List<TaskActivityTime> TaskActivityTimes;
	}

	public struct TaskActivityTime
	{
		public int starthour;
		public int startmin;
		public int endhour;
		public int endmin;

		/// <summary>
		/// Reads "HHMM-HHMM": the first two characters of each half are hours and the rest minutes,
		/// so "1930-2100" gives 19:30 to 21:00. Returns false when there is no dash or either half
		/// is shorter than four characters; only the first two halves are read, and a part that
		/// fails to parse is left 0 while the method still returns true.
		/// </summary>
		public bool ParseTime(string times)
		{
			if (times.Contains("-"))
			{
				string[] timeSplit = times.Split(new char[] { '-' });
				if (timeSplit.Length > 1)
				{
					if (timeSplit[0].Length < 4 || timeSplit[1].Length < 4)
					{
						Debug.LogError("TaskActivityTime--->startTime: " + timeSplit[0] + "\tendTime: " + timeSplit[1]);
						return false;
					}
					int.TryParse(timeSplit[0].Substring(0, 2), out this.starthour);
					int.TryParse(timeSplit[0].Substring(2), out this.startmin);
					int.TryParse(timeSplit[1].Substring(0, 2), out this.endhour);
					int.TryParse(timeSplit[1].Substring(2), out this.endmin);
					return true;
				}
			}
			return false;
		}
	}
	/// <summary>
	/// Items in XML order; the order matters because CheckServerTime takes the first match.
	/// </summary>
	private List<TaskActivityParam> mObjs = new List<TaskActivityParam>();

	void Awake()
	{
		StartCoroutine("GetActivityVersion");
	}

	public void InitStart()
	{
		// Cancelling first keeps repeated InitStart calls from stacking duplicate repeating
		// invokes.
		CancelInvoke("SetTimeCountLabel");
		CancelInvoke("CheckSystemTime");
		InvokeRepeating("CheckSystemTime", 0, 60);
		// The half-second delay lets the first check, invoked with zero delay, fill HDTS_MSG
		// before the click reads it.
		Invoke("HDTSButton_Click", 0.5f);
	}

	/// <summary>
	/// Resets all countdown state and hides the button; InitStart must run again to resume
	/// checking.
	/// </summary>
	public void ClearClose()
	{
		mTime = 0;
		CountMin = 0;
		HDTS_MSG = string.Empty;
		CancelInvoke("SetTimeCountLabel");
		CancelInvoke("CheckSystemTime");
		TimeCountLabel.text = string.Empty;
		HDTSButton.SetActive(false);
	}

	/// <summary>
	/// Sends only when an event is active, the level gate passes and a message was built; HDTSSeed
	/// is set to -1 before the hand-off to uiToui.
	/// </summary>
	public void HDTSButton_Click()
	{
		if (CountMin > 0)
		{
			if (Global.mInterClient.mMainCharacter.mLevel >= NeededLevel || Global.mInterClient.mMainCharacter.mRebornLevel > 0)
			{
				if (!string.IsNullOrEmpty(HDTS_MSG))
				{
					InterSource.Msgparam mParam = new InterSource.Msgparam();
					mParam.msgType = 4883;
					_UIMsgReceive.HDTSSeed = -1;
					mParam.param = HDTS_MSG;
					_UIMsgReceive.uiToui(mParam);
				}
			}
		}
	}

	void CheckSystemTime()
	{
		// If any of these is missing the tick is skipped without cancelling, so a countdown
		// already running keeps going.
		if (Global.mInterClient != null && Global.mInterClient.mMainCharacter != null && DisplayMap.mTarget != null && LoadXmlDown)
		{
			// Cancelling here keeps the per-second label from being scheduled twice when
			// CheckServerTime restarts it.
			CancelInvoke("SetTimeCountLabel");
			CheckServerTime();
		}
	}

	void CheckServerTime()
	{
		// Clearing the previous result lets a lapsed event fall into the hide branches below.
		mTime = 0;
		CountMin = 0;
		HDTS_MSG = string.Empty;
		long nowTick = System.DateTime.Now.ToUniversalTime().Ticks;
		// Elapsed ticks since UIMsgReceive.LoginTime divided by 10,000,000 give seconds; adding
		// mLoadtime yields seconds since the Unix epoch, e.g. 600 s after login with mLoadtime
		// 1,000,000 gives 1,000,600.
		long NowSec = (nowTick - UIMsgReceive.LoginTime) / 10000000 + Global.mInterClient.mMainCharacter.mLoadtime;
		SystemNow = StampToDateTime(NowSec.ToString());
		NeededLevel = 0;
		foreach (TaskActivityParam parse in mObjs)
		{
			// CountMin == 0 skips later events once one has matched, so the earliest listed event
			// wins. An item with no hdtstime node leaves TaskActivityTimes null and is skipped.
			if (parse.TaskActivityTimes != null && parse.TaskActivityTimes.Count > 0 && CountMin == 0)
			{
				// With several windows, the first one holding the current time sets CountMin and
				// the rest are skipped.
				if (1 < parse.TaskActivityTimes.Count)
				{
					for (int k = 0; k < parse.TaskActivityTimes.Count; k++)
					{
						SetCountMin(parse.TaskActivityTimes[k]);
						if (CountMin > 0)
						{
							// Strips "Lv." and spaces, so "Lv. 45" becomes 45; a missing or
							// non-numeric level leaves NeededLevel 0, which every character
							// passes.
							int.TryParse(parse.Level?.Replace("Lv.", string.Empty).Replace(" ", string.Empty), out NeededLevel);
							// The message is id#p0#p1#p2#(p4 or
							// none)#desp#local:id.png#drop?||Local_Msg; the fourth position part
							// is not included. With fewer than three parts the message stays
							// empty, so the button stays hidden although CountMin is set.
							if (parse.GoPos != null && parse.GoPos.Length > 2)
							{
								if (parse.GoPos.Length > 4)
									HDTS_MSG = parse.HDTSID + "#" + parse.GoPos[0] + "#" + parse.GoPos[1] + "#" + parse.GoPos[2] + "#" + parse.GoPos[4] + "#" + parse.Desp + "#local:" + parse.HDTSID + ".png#" + parse.Drop + "?||Local_Msg";
								else
									HDTS_MSG = parse.HDTSID + "#" + parse.GoPos[0] + "#" + parse.GoPos[1] + "#" + parse.GoPos[2] + "#none#" + parse.Desp + "#local:" + parse.HDTSID + ".png#" + parse.Drop + "?||Local_Msg";
								// Event "3" is offered only while mWarState equals 1; otherwise
								// its message is emptied and the button hides.
								if (parse.HDTSID == "3")
								{
									if (Global.mInterClient == null || Global.mInterClient.mWarState != 1)
									{
										HDTS_MSG = string.Empty;
									}
								}
							}
							// Leaves the window loop; the positive CountMin then stops later items
							// through the outer condition.
							break;
						}
					}
				}
				else if (parse.TaskActivityTimes.Count > 0)
				{
					// Same steps as the loop above, for an item with exactly one window.
					SetCountMin(parse.TaskActivityTimes[0]);
					if (CountMin > 0)
					{
						int.TryParse(parse.Level?.Replace("Lv.", string.Empty).Replace(" ", string.Empty), out NeededLevel);
						if (parse.GoPos != null && parse.GoPos.Length > 2)
						{
							if (parse.GoPos.Length > 4)
								HDTS_MSG = parse.HDTSID + "#" + parse.GoPos[0] + "#" + parse.GoPos[1] + "#" + parse.GoPos[2] + "#" + parse.GoPos[4] + "#" + parse.Desp + "#local:" + parse.HDTSID + ".png#" + parse.Drop + "?||Local_Msg";
							else
								HDTS_MSG = parse.HDTSID + "#" + parse.GoPos[0] + "#" + parse.GoPos[1] + "#" + parse.GoPos[2] + "#none#" + parse.Desp + "#local:" + parse.HDTSID + ".png#" + parse.Drop + "?||Local_Msg";
							if (parse.HDTSID == "3")
							{
								if (Global.mInterClient == null || Global.mInterClient.mWarState != 1)
								{
									HDTS_MSG = string.Empty;
								}
							}
						}
						break;
					}
				}
			}
		}
		if (CountMin > 0)
		{
			if (Global.mInterClient.mMainCharacter.mLevel >= NeededLevel || Global.mInterClient.mMainCharacter.mRebornLevel > 0)
			{
				if (!string.IsNullOrEmpty(HDTS_MSG))
				{
					// SetIconPos runs only when visibility actually changes, here and in each hide
					// branch below.
					if (!HDTSButton.activeSelf)
					{
						HDTSButton.SetActive(true);
						_LittleMap.SetIconPos();
					}
					// For example, 45 minutes left gives 2700 seconds, shown first as "45:00";
					// each minute's check restarts the count from the new value.
					mTime = CountMin * 60;
					InvokeRepeating("SetTimeCountLabel", 0, 1);
				}
				else
				{
					CancelInvoke("SetTimeCountLabel");
					TimeCountLabel.text = string.Empty;
					if (HDTSButton.activeSelf)
					{
						HDTSButton.SetActive(false);
						_LittleMap.SetIconPos();
					}
				}
			}
			else
			{
				CancelInvoke("SetTimeCountLabel");
				TimeCountLabel.text = string.Empty;
				if (HDTSButton.activeSelf)
				{
					HDTSButton.SetActive(false);
					_LittleMap.SetIconPos();
				}
			}
		}
		else
		{
			// No event is running: stop the countdown and hide the button.
			CancelInvoke("SetTimeCountLabel");
			TimeCountLabel.text = string.Empty;
			if (HDTSButton.activeSelf)
			{
				HDTSButton.SetActive(false);
				_LittleMap.SetIconPos();
			}
		}
	}

	/// <summary>
	/// Called once per second; formats mm:ss with zero padding, so 605 shows "10:05", then
	/// decrements. Minutes above 99 print in full. At zero it stops itself and hides the button
	/// without waiting for the next minute's check.
	/// </summary>
	void SetTimeCountLabel()
	{
		if (mTime > 0)
		{
			int RemMin = mTime / 60;
			int RemSec = mTime % 60;
			string LabMin = string.Empty;
			if (RemMin <= 0)
			{
				LabMin = "00";
			}
			else
			{
				if (RemMin < 10)
				{
					LabMin = "0" + RemMin.ToString();
				}
				else
				{
					LabMin = RemMin.ToString();
				}
			}
			string LabSec = string.Empty;
			if (RemSec <= 0)
			{
				LabSec = "00";
			}
			else
			{
				if (RemSec < 10)
				{
					LabSec = "0" + RemSec.ToString();
				}
				else
				{
					LabSec = RemSec.ToString();
				}
			}
			TimeCountLabel.text = LabMin + ":" + LabSec;
			mTime--;
		}
		else
		{
			mTime = 0;
			CancelInvoke("SetTimeCountLabel");
			TimeCountLabel.text = string.Empty;
			if (HDTSButton.activeSelf)
			{
				HDTSButton.SetActive(false);
				_LittleMap.SetIconPos();
			}
		}
	}

	/// <summary>
	/// Sets CountMin only when SystemNow is inside the window and otherwise leaves it as the caller
	/// reset it. A window ending at or before its start, including one crossing midnight, is
	/// ignored. The start minute and the end minute are both excluded.
	/// </summary>
	void SetCountMin(TaskActivityTime activityTime)
	{
		int starthour = activityTime.starthour;
		int startmin = activityTime.startmin;
		int endhour = activityTime.endhour;
		int endmin = activityTime.endmin;
		if (endhour < starthour)
			return;
		if (endhour == starthour)
		{
			if (endmin <= startmin)
				return;
		}
		if (SystemNow.Hour >= starthour && SystemNow.Hour <= endhour)
		{
			//同小时
			if (endhour == starthour)
			{
				if (SystemNow.Hour == starthour && SystemNow.Minute > startmin && SystemNow.Minute < endmin)
				{
					CountMin = endmin - SystemNow.Minute;
				}
			}
			else
			{
				if (SystemNow.Hour == starthour)
				{
					if (SystemNow.Minute > startmin)
					{
						// For example, window 1930-2100 at 19:45 gives (21 - 19) * 60 - 45 + 0 =
						// 75 minutes.
						CountMin = (endhour - SystemNow.Hour) * 60 - SystemNow.Minute + endmin;
					}
				}
				else
				{
					if (SystemNow.Hour == endhour)
					{
						if (SystemNow.Minute < endmin)
						{
							// For example, window 1930-2130 at 21:10 gives 30 - 10 = 20 minutes.
							CountMin = endmin - SystemNow.Minute;
						}
					}
					else
					{
						// For example, window 1930-2100 at 20:15 gives (21 - 20) * 60 - 15 + 0 =
						// 45 minutes.
						CountMin = (endhour - SystemNow.Hour) * 60 - SystemNow.Minute + endmin;
					}
				}
			}
		}
	}

	/// <summary>
	/// Appending seven zeros multiplies seconds by 10,000,000, turning them into 100-nanosecond
	/// ticks, which are added to the Unix epoch converted to local time; the result is local,
	/// matching the hour windows.
	/// </summary>
	private DateTime StampToDateTime(String timeStamp)
	{
		DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
		long lTime = long.Parse(timeStamp + "0000000");
		TimeSpan toNow = new TimeSpan(lTime);
		return dateTimeStart.Add(toNow);
	}

	IEnumerator GetActivityVersion()
	{
		WWW getVersion = new WWW(StaticData.MAINURL + "data/xml/TesewanfaXml/activityversion.inf");
		yield return getVersion;

		if (getVersion.error == null)
		{
			int newVersion = 0;
			if (int.TryParse(getVersion.text, out newVersion))
			{
				int oldVersion = 0;
				// The stored version defaults to 9, so on a first run the XML downloads only when
				// the remote number exceeds 9.
				oldVersion = PlayerPrefs.GetInt("ActivityVersion", 9);
				if (newVersion > oldVersion)
				{
					string RenChuangHuoDongURL = StaticData.MAINURL + "data/xml/TesewanfaXml/rchd.xml";
					WWW GetRenChuangHuoDong = new WWW(RenChuangHuoDongURL);
					yield return GetRenChuangHuoDong;
					if (GetRenChuangHuoDong.error == null)
					{
						Global.WriteBytes(StaticData.SavePath + "/cache1/data/xml/TesewanfaXml/rchd.xml", GetRenChuangHuoDong.bytes);
						// The version is saved only after a successful download, so a failed fetch
						// is retried on the next launch.
						PlayerPrefs.SetInt("ActivityVersion", newVersion);
					}
					else
					{
						Debug.Log("GetActivityXmlError: " + GetRenChuangHuoDong.error);
					}
				}
			}
		}
		else
		{
			Debug.Log("GetActivityVersionError:" + getVersion.error);
		}
		// Runs whether or not the version check succeeded, so the cached or bundled copy loads.
		GetData();
	}

	/// <summary>
	/// Prefers the cached download; otherwise keeps the path from "TesewanfaXml/" onward and
	/// prefixes Global.ASSERT_PATH.
	/// </summary>
	void GetData()
	{
		string Path = StaticData.SavePath + "/cache1/data/xml/TesewanfaXml/rchd.xml";
		if (File.Exists(Path))
		{
			Path = "file://" + Path;
		}
		else
		{
			Path = Global.ASSERT_PATH + Path.Substring(Path.LastIndexOf("TesewanfaXml/"));
		}
		StartCoroutine(loadXml(Path));
	}

	IEnumerator loadXml(string Path)
	{
		WWW getData = new WWW(Path);
		yield return getData;
		if (getData.error == null)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// A null resolver stops the parser from fetching external DTDs or entities.
			xmlDoc.XmlResolver = null;
			string strXml = Encoding.UTF8.GetString(getData.bytes, 0, getData.bytes.Length);
			// Removes a byte-order mark plus declaration only when they appear in exactly this
			// form.
			xmlDoc.LoadXml(strXml.Replace("\uFEFF<?xml version=\"1.0\" encoding=\"UTF-8\"?>", string.Empty));
			XmlNodeList nodeList = null;
			try
			{
				nodeList = Global.SelectNodeFromXmlDocument(xmlDoc, "xml").ChildNodes;
			}
			catch
			{
			}
			// Clearing first makes a reload replace the list instead of appending to it.
			mObjs.Clear();
			foreach (XmlNode xn in nodeList)
			{
				if (xn.Name == "item")
				{
					TaskActivityParam mObj = new TaskActivityParam();
					mObj.Type = "每日活动";
					foreach (XmlNode itemNode in xn.ChildNodes)
					{
						switch (itemNode.Name)
						{
							case "hdtsid":
								if (!string.IsNullOrEmpty(itemNode.InnerText))
								{
									mObj.HDTSID = itemNode.InnerText;
								}
								break;
							case "hdtstime":
								if (!string.IsNullOrEmpty(itemNode.InnerText))
								{
									// A repeated hdtstime node replaces earlier windows; windows
									// are '/'-separated and invalid ones dropped, so
									// "1200-1300/1930-2100" gives two.
									if (mObj.TaskActivityTimes == null)
									{
										mObj.TaskActivityTimes = new List<TaskActivityTime>();
									}
									else
									{
										mObj.TaskActivityTimes.Clear();
									}
									string[] times = itemNode.InnerText.Split(new char[] { '/' });
									for (int k = 0; k < times.Length; k++)
									{
										TaskActivityTime timeItem = new TaskActivityTime();
										bool addList = timeItem.ParseTime(times[k]);
										if (addList)
										{
											mObj.TaskActivityTimes.Add(timeItem);
										}
									}
								}
								break;
							case "position":
								// A value without an underscore is ignored, leaving GoPos null.
								if (!string.IsNullOrEmpty(itemNode.InnerText) && itemNode.InnerText.Contains("_"))
								{
									mObj.GoPos = itemNode.InnerText.Split(new char[] { '_' });
								}
								break;
							case "level":
								if (!string.IsNullOrEmpty(itemNode.InnerText))
								{
									mObj.Level = itemNode.InnerText;
								}
								break;
							case "reward":
								if (!string.IsNullOrEmpty(itemNode.InnerText))
								{
									mObj.Drop = itemNode.InnerText;
								}
								break;
							case "desp":
								if (!string.IsNullOrEmpty(itemNode.InnerText))
								{
									mObj.Desp = itemNode.InnerText;
								}
								break;
						}
					}
					mObjs.Add(mObj);
				}
			}
			// A file with no items leaves LoadXmlDown unchanged.
			if (mObjs.Count > 0)
			{
				LoadXmlDown = true;
			}
		}
		else
		{
			Debug.Log("WWWError: " + getData.error);
		}
	}
}
