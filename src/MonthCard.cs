/*
 * Drives a reward panel. Awake asks for data with SendLuaMsg, and SetData turns the reply string
 * into a button state, a cost and a row of reward items. Each item's icon needs its definition
 * from Global.mInterClient.mItemDesp2, so GetItemTexture waits and retries until that definition
 * exists. LoadDone then builds or reuses one material per icon ID in ItemMat. buttonFlag is shared
 * state: SetData, Request and ResetData set it, and OnClickButton reads it to either start a
 * charge through Recieve or send a claim.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonthCard : MonoBehaviour {

	[SerializeField]
	private UILabel buttonLable;
	[SerializeField]
	private GameObject itemPrefab;
	[SerializeField]
	private Transform itemTrans;
	[SerializeField]
	private UIGrid mGrid;
	[SerializeField]
	private Shader Item_Shader;
	[SerializeField]
	private UISprite SelectedEffect;//动态框口
	[SerializeField]
	private GameObject YLQ;
	[SerializeField]
	private GameObject button;

	/// <summary>
	/// Seconds since the selection frame last changed sprite, compared against SelectedEffectTime.
	/// </summary>
	private float mTime = 0;
	private UIMsgReceive _UIMsgReceive;
	private Dictionary<string, Material> ItemMat = new Dictionary<string, Material>();
	/// <summary>
	/// Frame number of the selection animation, cycled 1 to 4 and turned into the sprite names
	/// "0001" to "0004".
	/// </summary>
	private int SelectedState = 1;

	/// <summary>
	/// 0 shows the price and charges on click, 1 shows the claim text and sends a claim, and 2
	/// hides the button and shows YLQ.
	/// </summary>
	private int buttonFlag = 0;
	private float mYuanBao = 0;
	private int type = 0;
	private Recieve m_Recieve;
	void Awake(){
		Global.mInterClient.SendLuaMsg("monthCard",100,string.Empty);
		_UIMsgReceive = Global.mUIReceive.GetComponent<UIMsgReceive>();
	}
	// Use this for initialization
	void Start () {
		m_Recieve = GameObject.Find("AF_Recieve").GetComponent<Recieve>();
	}
	
	// Update is called once per frame
	void Update () {
		// The animation runs only after SetData has assigned an atlas; because it uses scaled
		// deltaTime, it slows or stops with Time.timeScale.
		if(SelectedEffect.atlas!=null){
			mTime+=Time.deltaTime;
			if(mTime>=_UIMsgReceive.SelectedEffectTime){
				mTime=0;
				SelectedState++;
				if(SelectedState>4){
					SelectedState=1;
				}
				SelectedEffect.spriteName="000"+SelectedState.ToString();
			}
		}
	}
	
	/// <summary>
	/// Example reply "A_B_30_C_2#0#101x5_102?...": only the part before '?' is read. '#' splits it
	/// into "A_B_30_C_2", "0" and "101x5_102", so buttonFlag is 0, mYuanBao is 30, type is 2 and
	/// the button reads "A  B". The item list gives TypeID 101 with count "5", while "102", having
	/// no 'x', keeps TypeID 0 and count "1".
	/// </summary>
	private void SetData(object msg){
		if(_UIMsgReceive==null){
			_UIMsgReceive = Global.mUIReceive.GetComponent<UIMsgReceive>();
		}
		SelectedEffect.atlas = _UIMsgReceive.SelectedEffect;
		string[] temp = ((string)msg).Split('?');
		string[] chongzhi = temp[0].Split('#');
		// TryParse writes 0 on failure, so an unreadable flag falls into the charge case.
		int.TryParse(chongzhi[1],out buttonFlag);
		string[] chongzhiValue = chongzhi[0].Split('_');
		float.TryParse(chongzhiValue[2],out mYuanBao);
		int.TryParse(chongzhiValue[4],out type);
		switch (buttonFlag) {
			case 0:
				YLQ.SetActive(false);
				button.SetActive(true);
				buttonLable.text = chongzhiValue[0] + "  " + chongzhiValue[1];
				break;
			case 1:
				YLQ.SetActive(false);
				button.SetActive(true);
				buttonLable.text = "领取";
				break;
			case 2:
				YLQ.SetActive(true);
				button.SetActive(false);
				break;
		}
		// Empty entries, such as one from a trailing '_', are skipped; new items are added under
		// itemTrans without removing earlier ones.
		string[] items = chongzhi[2].Split('_');
		for (int i = 0; i < items.Length;i ++) {
			if(!string.IsNullOrEmpty(items[i])){
				GameObject MonthCardItem = Instantiate(itemPrefab) as GameObject;
				MonthCardItem.transform.parent = itemTrans;
				MonthCardItem.transform.localScale = Vector3.one;
				MonthCardItem.transform.localPosition = Vector3.zero;
				SevenDayItem it = MonthCardItem.GetComponent<SevenDayItem>();
				string v1 = "0";
				string num = "1";
				//据string解析Item，初始化
				if(items[i].Contains("x")){
					v1 = items[i].Split('x')[0];
					num = items[i].Split('x')[1];
				}
				int.TryParse(v1 , out it.TypeID);
				it.Num.text = num;
				it.init(this.gameObject, int.MaxValue);
				it.Init(it.TypeID);
				
				//获取图片物品
				StartCoroutine(GetItemTexture(it, 0.5f));
			}
		}
		// Lays out the grid only after every new item has been parented.
		mGrid.Reposition();
	}
	
	/// <summary>
	/// With buttonFlag 2 a click does nothing.
	/// </summary>
	public void OnClickButton(){
		if (buttonFlag == 0) {
			Chongzhi();
		}else if(buttonFlag == 1){
			Global.mInterClient.SendLuaMsg("monthCard",101,string.Empty);
		}
	}
	
	private void Chongzhi(){
		// Shows the JiaZai object before the charge starts; the cast to int drops any fraction, so
		// 30.9 becomes 30.
		Global.uiMsgReceive.JiaZai.SetActive(true);

		m_Recieve.ChargeCoin((int)mYuanBao, type,0);
		Global.OpenCloseSound();
	}

	/// <summary>
	/// Request the specified msg.
	/// </summary>
	/// <param name="msg">Message.</param>
	private void Request(object msg){
		// Request and ResetData change only the button state; they neither reparse nor rebuild the
		// item list.
		buttonFlag = 1;
		YLQ.SetActive(false);
		button.SetActive(true);
		buttonLable.text = "领取";
	}

	/// <summary>
	/// reset item
	/// </summary>
	/// <param name="msg">Message.</param>
	private void ResetData(object msg){
		buttonFlag = 2;
		YLQ.SetActive(true);
		button.SetActive(false);
	}

	/// <summary>
	/// 获取Item图片
	/// </summary>
	/// <returns>The item texture.</returns>
	/// <param name="Item">Item.</param>
	/// <param name="waitCount">等待秒数.</param>
	private System.Collections.IEnumerator GetItemTexture(SevenDayItem Item, float waitCount = 0.0f){
		yield return new WaitForSeconds(waitCount);
		if(Item != null){
			lock(Global.mInterClient.mItemDesp2){
				// A missing definition is requested, and this coroutine starts again 0.5 seconds
				// later, repeating until the definition is present or Item compares equal to null.
				if(!Global.mInterClient.mItemDesp2.ContainsKey(Item.TypeID)){
					Global.mInterClient.GetItemDesp(Item.TypeID,string.Empty);
					StartCoroutine(GetItemTexture(Item, 0.5f));
				}
				else{
					string IconID = ToolsID2String.tran(Global.mInterClient.mItemDesp2[Item.TypeID].mIconID);
					Item.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
					Item.ItemEffect.spriteName = string.Empty;
					Item.OpenEffect = true;
					Item.StartLoading = true;
					// Random.Range with int bounds excludes the upper bound, so the effect variant
					// is 0 to 3.
					Item.mEffectID = Random.Range(0,4);
					int quality = Global.mInterClient.mItemDesp2[Item.TypeID].mQuality;

					Item.EffectColor = EquipUtil.GetEffectColor(quality,ItemUtil.GetMainCharacterItem(Item.Pos));
					// An empty colour string from GetEffectColor turns the quality effect off.
					if(Item.EffectColor.Equals(string.Empty)){
						Item.OpenEffect = false;
					}
					// lp carries the target texture and the cache key, so LoadDone knows where the
					// downloaded icon belongs.
					string head = "data/i/" + IconID + ".png";
					LoadParam lp = new LoadParam();
					lp.IconID = IconID;
					lp.ItemTex = Item.ItemTex;
					Global.netload.LoadData(head, LoadDone, lp);
				}
			}
		}
	}
	
	private void LoadDone(object retValue,object param){
		// Null bytes or a failed decode leave the item's texture as it was.
		byte[] a = (byte[])retValue;
		LoadParam lp = (LoadParam)param;
		if (a != null){
			Texture2D tex = Global.byte2texture(a);
			if(tex != null){
				// Icons are shared by IconID, so each icon gets one material. The texture from a
				// repeat download is destroyed.
				if(ItemMat.ContainsKey(lp.IconID)){
					lp.ItemTex.material = ItemMat[lp.IconID];
					Destroy(tex);
				}
				else{
					Material newMaterial = new Material(Item_Shader);
					newMaterial.mainTexture = tex;
					lp.ItemTex.material = newMaterial;
					ItemMat[lp.IconID] = newMaterial;
				}
				tex = null;
			}
			a = null;
		}
	}

	/// <summary>
	/// 物品点击框框接口
	/// </summary>
	/// <param name="obj">Object游戏物体</param>
	private void Selected_Click(GameObject obj){
		// Items with TypeID 0, including entries parsed without an 'x', show no tip.
		SevenDayItem Item = obj.GetComponent<SevenDayItem>();
		if(Item != null && Item.TypeID != 0){
			_UIMsgReceive.itemTipPanel.Init(null,Item.TypeID,string.Empty,true,true);
			_UIMsgReceive.itemTipPanel.mTargetTip = SelectedEffect.gameObject;
			// The frame is reparented beside the clicked item and copies its local scale and
			// position, so it sits exactly over it.
			SelectedEffect.gameObject.transform.parent = obj.transform.parent;
			SelectedEffect.gameObject.transform.localScale = new Vector3(obj.transform.localScale.x,obj.transform.localScale.y,obj.transform.localScale.z);
			SelectedEffect.gameObject.transform.localPosition = new Vector3(obj.transform.localPosition.x,obj.transform.localPosition.y,obj.transform.localPosition.z);
			SelectedEffect.gameObject.SetActive(true);
		}
	}

	private class LoadParam{
		public string IconID;
		public UITexture ItemTex;
	}
}
