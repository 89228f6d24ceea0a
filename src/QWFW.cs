/*
 * Shows a gift panel. Start loads the portrait and frame textures, and RecieveMessage fills in a
 * money label, two banner sprites and a centred row of reward items from a message dictionary.
 * Rewards arrive as names rather than IDs, so each name is matched against the definitions in
 * Global.mInterClient.mItemDesp2. Unknown names are requested and rechecked every 0.5 seconds
 * through UpdataInterDef and RefreshItemDef. Matched items get an effect and an icon download, and
 * LoadDone and LoadDone2 share one material per icon in ItemMat. LQ claims the gift using the type
 * stored by RecieveMessage.
 */
using System.Collections.Generic;
using UnityEngine;
using InterMsg;

public class QWFW : MonoBehaviour {
	public UITexture Nv;
	public UITexture BG;
	public GameObject ItemPrefab;
	public UIMsgReceive _UIMsgReceive;
	public Transform Item;
	public int mFromID = -1;
	
	public UILabel Money;
	private int type = 0;
	private string[] mItems;
	
	/// <summary>
	/// Materials keyed by converted icon ID, each created with Item_Shader and the first texture
	/// downloaded for that ID.
	/// </summary>
	private Dictionary<string, Material> ItemMat = new Dictionary<string, Material>();
	private List<SevenDayItem> Items = new List<SevenDayItem>();
	public Shader Item_Shader;
	public UISprite Sprite2;
	public UISprite Sprite4;
	public UIAtlas mAtlas;
	
	public UISprite SelectedEffect;//动态框口
	private float mTime = 0;
	private int SelectedState = 1;
	
	void Awake(){
		SelectedEffect.gameObject.SetActive(false);
	}
	// Use this for initialization
	void Start () {
		// With config.SongShen the portrait goes to a fixed spot; otherwise only x moves and the
		// current y is kept.
		Nv.mainTexture = Global.TextAssetToTexture("Women/nv_3");
		Nv.MakePixelPerfect();
		if(config.SongShen)
		{
			Nv.transform.localPosition =new Vector3(-724,-265,0);
		}	
		else
		{
			Nv.transform.localPosition =new Vector3(-635,Nv.transform.localPosition.y,0);
		}
			
		
		BG.mainTexture = Global.TextAssetToTexture("HuoDongKuang/huodong_kuang");
		BG.MakePixelPerfect();
	}
	
	// Update is called once per frame
	void Update () {
		if(SelectedEffect.atlas!=null){
			// Unscaled time keeps the animation at real-time speed when the game is slowed or
			// paused.
			mTime+=Time.unscaledDeltaTime;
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
	/// Expects "type" as a boxed int and "itemname" as money, '#', then a comma list. For example,
	/// "500#Ax3,B" gives Money "500" and the items "A" with count "3" and "B" with count "1".
	/// </summary>
	public void RecieveMessage(object msg){
		SelectedEffect.atlas = _UIMsgReceive.SelectedEffect;
		Dictionary<object, object> tempMsg = (Dictionary<object, object>)msg;
		type = (int)tempMsg["type"];
		Money.text = ((string)tempMsg["itemname"]).Split('#')[0];
		mItems = ((string)tempMsg["itemname"]).Split('#')[1].Split(',');

		Sprite4.atlas = mAtlas;
		Sprite2.atlas = mAtlas;
		// Types other than 4 and 6 keep whatever sprite names Sprite2 and Sprite4 already had.
		switch(type){
		case 4:
			Sprite2.spriteName = "shuangbeilaixi";
			Sprite2.gameObject.transform.localPosition = new Vector3(70,5,0);
			Sprite4.spriteName = "zuihoujihui";
			break;
		case 6:
			Sprite2.spriteName = "wuchaosuozhi";
			Sprite2.gameObject.transform.localPosition = new Vector3(26,20,0);
			Sprite4.spriteName = "xianliangfashou";
			break;
		}
		Sprite2.MakePixelPerfect();
		Sprite4.MakePixelPerfect();
		// Items sit 140 apart, centred on zero: three items give starPos -140 and positions -140,
		// 0 and 140.
		float starPos = (mItems.Length-1) * -70;
		for (int i = 0; i < mItems.Length; i++) {
			GameObject NewItem = Instantiate(ItemPrefab) as GameObject;
			NewItem.transform.parent = this.Item.transform;
			NewItem.transform.localScale = Vector3.one;
			NewItem.transform.localPosition = new Vector3(starPos+i*140,0,0);
			SevenDayItem it = NewItem.GetComponent<SevenDayItem>();
			it.init(this.gameObject, int.MaxValue);
			string v1= string.Empty;
			string num="1";
			//从string解析Item，初始化
			v1 = mItems[i];
			if(mItems[i].Contains("x")){
				v1 = mItems[i].Split('x')[0];
				num = mItems[i].Split('x')[1];
			}
			it.Num.text = num;
			
			//获取图片物品
			bool Find = false;
			lock(Global.mInterClient.mItemDesp2){
				// The loop has no break, so if several definitions share the name, each one sets
				// TypeID, is added to Items and starts its own icon load; the last one visited
				// keeps its TypeID.
				foreach(InterItemDef Item in Global.mInterClient.mItemDesp2.Values){
					if(v1 == Item.mName){
						Find = true;
						it.TypeID = Item.mTypeID;
						Items.Add(it);
						
						string IconID = ToolsID2String.tran(Item.mIconID);
						it.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
						it.OpenEffect = true;
						it.StartLoading = true;
						it.mEffectID = Random.Range(0,4);
						
						it.EffectColor = EquipUtil.GetEffectColor(Item.mQuality,ItemUtil.GetMainCharacterItem(it.Pos));
						if(it.EffectColor.Equals(string.Empty)){
							it.OpenEffect = false;
						}
						
						string head = "data/i/"+IconID+".png";
						LoadParam lp = new LoadParam();
						lp.IconID = IconID;
						lp.ItemTex = it.ItemTex;
						Global.netload.LoadData(head, LoadDone, lp);
					}
				}
				if(!Find){
					// An unmatched name is requested with ID 0 plus the name. The string overload
					// of StartCoroutine takes one argument, so the name and the slot travel in one
					// dictionary.
					Global.mInterClient.GetItemDesp(0,v1);
					Dictionary<string,object> para2 = new Dictionary<string, object>();
					para2.Add("name",v1);
					para2.Add("mItem",it);
					StartCoroutine("UpdataInterDef",para2);
				}
			}
		}
		
		// Hides JiaZai once every item is placed, even if some definitions are still pending.
		_UIMsgReceive.JiaZai.SetActive(false);
	}
	
	private void LoadDone(object retValue,object param){
		byte[] a = (byte[])retValue;
		LoadParam lp = (LoadParam)param;
		if (a != null){
			Texture2D tex = Global.byte2texture(a);
			if(tex != null){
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

	private class LoadParam{
		public string IconID;
		public UITexture ItemTex;
	}
	
	/// <summary>
	/// RefreshItemDef restarts this coroutine while the name is still missing, so the check repeats
	/// every 0.5 seconds until a matching definition exists.
	/// </summary>
	private System.Collections.IEnumerator UpdataInterDef(object param){
		yield return new WaitForSeconds(0.5f);
		RefreshItemDef(param);
	}
	
	private void RefreshItemDef(object tmp){
		Dictionary<string,object> para2 = (Dictionary<string,object>)tmp;
		string v1 = (string)para2["name"];
		SevenDayItem it = (SevenDayItem)para2["mItem"];
		bool Find = false;
		lock(Global.mInterClient.mItemDesp2){
			foreach(InterItemDef Item in Global.mInterClient.mItemDesp2.Values){
				if(v1 == Item.mName){
					Find = true;
					it.TypeID = Item.mTypeID;
					Items.Add(it);
					
					string IconID = ToolsID2String.tran(Item.mIconID);
					it.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
					it.OpenEffect = true;
					it.StartLoading = true;
					it.mEffectID = Random.Range(0,4);
					
					it.EffectColor = EquipUtil.GetEffectColor(Item.mQuality,ItemUtil.GetMainCharacterItem(it.Pos));
					if(it.EffectColor.Equals(string.Empty)){
						it.OpenEffect = false;
					}
					
					string head = "data/i/"+IconID+".png";
					LoadParam lp = new LoadParam();
					lp.IconID = IconID;
					lp.ItemTex = it.ItemTex;
					Global.netload.LoadData(head, LoadDone2, lp);
				}
			}
			// Each miss sends another GetItemDesp request before rescheduling with the same
			// dictionary.
			if(!Find){
				Global.mInterClient.GetItemDesp(0,v1);
				StartCoroutine("UpdataInterDef",para2);
			}
		}
	}
	
	/// <summary>
	/// Both load callbacks write into ItemMat, so an icon material made through either path is
	/// reused by the other.
	/// </summary>
	private void LoadDone2(object retValue,object param){
		byte[] a = (byte[])retValue;
		LoadParam lp = (LoadParam)param;
		if (a != null){
			Texture2D tex = Global.byte2texture(a);
			if(tex != null){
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
	
	
	
	
	
	
	
	void LQ (){
		PlaySound();
		// Sends the type saved by RecieveMessage; before any message arrives it is 0.
		Global.mInterClient.GetGift(type);
	}
	
	void Item_Click(GameObject obj){
		SevenDayItem OneSlot = obj.GetComponent<SevenDayItem>();
		_UIMsgReceive.itemTipPanel.Init(null,OneSlot.TypeID,string.Empty,true,true);
		_UIMsgReceive.itemTipPanel.mTargetTip = SelectedEffect.gameObject;
		SelectedEffect.gameObject.transform.parent = obj.transform.parent;
		SelectedEffect.gameObject.transform.localScale = new Vector3(obj.transform.localScale.x,obj.transform.localScale.y,obj.transform.localScale.z);
		// The frame is shifted right by 48 times the item's x scale: an item at x 140 with scale 1
		// puts the frame at x 188.
		SelectedEffect.gameObject.transform.localPosition = new Vector3(obj.transform.localPosition.x+48*obj.transform.localScale.x,obj.transform.localPosition.y,obj.transform.localPosition.z);
		SelectedEffect.gameObject.SetActive(true);
	}
	
	
	
	private void PlaySound(){
		Global.OpenCloseSound();
	}
}
