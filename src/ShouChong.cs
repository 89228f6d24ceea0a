/*
 * Builds a panel of up to three reward tiers from one message string. Init splits the string into
 * tiers, shows each tier's value and stores its claim key in ButtonMsg. It then shows an enabled
 * button, a greyed button or a claimed marker, and creates the tier's reward items by type ID.
 * Item definitions missing from Global.mInterClient.mItemDesp2 are requested once and rechecked
 * every 0.5 seconds; found items get an effect and an icon, with one material per icon in ItemMat.
 * LQ1 to LQ3 send the stored keys, and SetState marks a tier claimed when a reply carries its key.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShouChong : MonoBehaviour {
	
	public UITexture Nv;
	
	/// <summary>
	/// JiaZhi, LQButton, YiLingQu, LQButtonBG and Item are parallel lists indexed by tier. LQButton
	/// and YiLingQu need at least three entries for Start, and every list needs one entry per tier
	/// passed to Init.
	/// </summary>
	public List<UILabel> JiaZhi = new List<UILabel>();
	
	public List<GameObject> LQButton = new List<GameObject>();
	
	public List<GameObject> YiLingQu = new List<GameObject>();
	
	public List<UISprite> LQButtonBG = new List<UISprite>();
	
	public List<Transform> Item = new List<Transform>();
	
	public GameObject ItemPrefab;
	private List<SevenDayItem> Items = new List<SevenDayItem>();
	private Dictionary<string, Material> ItemMat = new Dictionary<string, Material>();
	
	/// <summary>
	/// Claim keys in tier order, read at indices 0 to 2 by LQ1 to LQ3 and SetState; Init only
	/// appends, so keys from an earlier call stay in front.
	/// </summary>
	private List<string> ButtonMsg = new List<string>();
	
	public UIMsgReceive _UIMsgReceive;
	
	public Shader Item_Shader;
	
	public UISprite SelectedEffect;//动态框口
	private float mTime = 0;
	private int SelectedState = 1;
	
	public int mFromID = 0;
	
	void Awake(){
		SelectedEffect.gameObject.SetActive(false);
	}
	// Use this for initialization
	void Start () {
		Nv.mainTexture = Global.TextAssetToTexture("Women/nv_1");
		Nv.MakePixelPerfect();
		// Every button and marker starts hidden until Init decides each tier's state.
		for(int i=0;i<3;i++){
			LQButton[i].SetActive(false);
			YiLingQu[i].SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(SelectedEffect.atlas!=null){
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
	/// Example tier "v_100_k1_E_[n_5_2]" becomes "v_100_k1_E#n_5_2#" after the replacements. The
	/// regex removes "#n_5_2#", leaving "v_100_k1_E", so the label shows "100", ButtonMsg gets "k1"
	/// and the button is enabled. The item "n_5_2" gives name "n", TypeID 5 and count "2".
	/// </summary>
	public void Init(string msg){
		SelectedEffect.atlas = _UIMsgReceive.SelectedEffect;
		msg = msg.Replace("_[","#");
		msg = msg.Replace("]","#");
		string[] a = msg.Split('?')[0].Split(':');
		for(int i=0; i<a.Length; i++){
			// An empty tier, for example from a trailing ':', stops parsing; any later tiers are
			// skipped.
			if(a[i] == string.Empty){
				break;
			}
			// The lazy pattern matches each group separately, so "#a##b#" yields "#a#" and "#b#".
			System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("#(.*?)#");
			System.Text.RegularExpressions.MatchCollection mc = r.Matches (a[i]);
			List<string> mt = new List<string>();
			if(mc.Count > 0){
				foreach (System.Text.RegularExpressions.Match m in mc){
					
					mt.Add(m.Value);
					a[i] = a[i].Replace(m.Value,string.Empty); 
				}
			}
			JiaZhi[i].text = a[i].Split('_')[1];
			ButtonMsg.Add(a[i].Split('_')[2]);
			// "D" shows the button with its collider off and the lingqu_b sprite, "E" shows it
			// clickable with lingqu_a, and any other flag shows the claimed marker instead.
			if(a[i].Split('_')[3] == "D"){
				YiLingQu[i].SetActive(false);
				LQButton[i].GetComponent<Collider>().enabled = false;
				LQButton[i].SetActive(true);
				LQButtonBG[i].spriteName = "lingqu_b";
			}
			else if(a[i].Split('_')[3] == "E"){
				YiLingQu[i].SetActive(false);
				LQButton[i].GetComponent<Collider>().enabled = true;
				LQButton[i].SetActive(true);
				LQButtonBG[i].spriteName = "lingqu_a";
			}
			else{
				LQButton[i].SetActive(false);
				YiLingQu[i].SetActive(true);
			}
			
			for(int j=0; j<mc.Count; j++){
				mt[j] = mt[j].Replace("#",string.Empty);
				GameObject NewItem = Instantiate(ItemPrefab) as GameObject;
				NewItem.transform.parent = Item[i].transform;
				NewItem.transform.localScale = Vector3.one;
				// A tier's items sit 150 units apart, starting at x 0.
				NewItem.transform.localPosition = new Vector3(j*150,0,-1);
				SevenDayItem it = NewItem.GetComponent<SevenDayItem>();
				it.init(this.gameObject, int.MaxValue);
				// it.name sets the GameObject's name from the first field; the lookup below uses
				// the numeric second field.
				it.name = mt[j].Split('_')[0];
				it.Num.gameObject.transform.localPosition = new Vector3(it.Num.gameObject.transform.localPosition.x,it.Num.gameObject.transform.localPosition.y,-3);
				it.Num.text = mt[j].Split('_')[2];
				
				//以下：修改以获取物品图片
				bool Find = false;
				lock(Global.mInterClient.mItemDesp2){
					int TypeID = -1;
					// TryParse writes 0 when the field is not a number, so the initial -1 never
					// survives, and such items are looked up as TypeID 0.
					int.TryParse(mt[j].Split('_')[1],out TypeID);
					if(Global.mInterClient.mItemDesp2.ContainsKey(TypeID)){
						Find = true;
						it.TypeID = TypeID;
						Items.Add(it);
						
						string IconID = ToolsID2String.tran(Global.mInterClient.mItemDesp2[TypeID].mIconID);
						it.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
						it.OpenEffect = true;
						it.StartLoading = true;
						it.mEffectID = Random.Range(0,4);
						
						int quality = Global.mInterClient.mItemDesp2[TypeID].mQuality;
						it.EffectColor = EquipUtil.GetEffectColor(quality, ItemUtil.GetMainCharacterItem(it.Pos));
						if(it.EffectColor.Equals(string.Empty)){
							it.OpenEffect = false;
						}
						
						string head = "data/i/"+IconID+".png";
						LoadParam lp = new LoadParam();
						lp.IconID = IconID;
						lp.ItemTex = it.ItemTex;
						Global.netload.LoadData(head, LoadDone, lp);
					}

					if(!Find){
						// The description is requested only here; RefreshItemDef only rechecks.
						// The string form of StartCoroutine passes one argument, hence the
						// dictionary.
						Global.mInterClient.GetItemDesp(TypeID,string.Empty);
						Dictionary<string,object> para = new Dictionary<string, object>();
						para.Add("typeid",TypeID);
						para.Add("mItem",it);
						StartCoroutine("UpdataInterDef",para);
					}
				}
			}
		}
		
		// Hides JiaZai after all tiers are built, including items whose definitions are still
		// pending.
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
	
	public void SetState(string msg){
		// Only the text before '?' is compared; ButtonMsg needs three keys, and a key equal to
		// several stored keys marks each of those tiers claimed.
		if(msg.Split('?')[0] == ButtonMsg[0]){
			LQButton[0].SetActive(false);
			// The marker gets a fixed scale of 158 by 99 before it is shown.
			YiLingQu[0].transform.localScale = new Vector3(158,99,1);
			YiLingQu[0].SetActive(true);
		}
		if(msg.Split('?')[0] == ButtonMsg[1]){
			LQButton[1].SetActive(false);
			YiLingQu[1].transform.localScale = new Vector3(158,99,1);
			YiLingQu[1].SetActive(true);
		}
		if(msg.Split('?')[0] == ButtonMsg[2]){
			LQButton[2].SetActive(false);
			YiLingQu[2].transform.localScale = new Vector3(158,99,1);
			YiLingQu[2].SetActive(true);
		}
	}
	
	void Item_Click(GameObject obj){
		SevenDayItem OneSlot = obj.GetComponent<SevenDayItem>();
		_UIMsgReceive.itemTipPanel.Init(null,OneSlot.TypeID,string.Empty,true,true);
		_UIMsgReceive.itemTipPanel.mTargetTip = SelectedEffect.gameObject;
		SelectedEffect.gameObject.transform.parent = obj.transform.parent;
		SelectedEffect.gameObject.transform.localScale = new Vector3(obj.transform.localScale.x,obj.transform.localScale.y,obj.transform.localScale.z);
		SelectedEffect.gameObject.transform.localPosition = new Vector3(obj.transform.localPosition.x+48*obj.transform.localScale.x,obj.transform.localPosition.y,obj.transform.localPosition.z);
		SelectedEffect.gameObject.SetActive(true);
	}
	
	private System.Collections.IEnumerator UpdataInterDef(object param){
		yield return new WaitForSeconds(0.5f);
		RefreshItemDef(param);
	}
	
	private void RefreshItemDef(object tmp){
		Dictionary<string,object> para = (Dictionary<string,object>)tmp;
		// Init boxed typeid as an int, so this unboxing cast matches.
		int TypeID = (int)para["typeid"];
		SevenDayItem it = (SevenDayItem)para["mItem"];
		bool Find = false;
		lock(Global.mInterClient.mItemDesp2){
			if(Global.mInterClient.mItemDesp2.ContainsKey(TypeID)){
				Find = true;
				it.TypeID = TypeID;
				Items.Add(it);
				
				string IconID = ToolsID2String.tran(Global.mInterClient.mItemDesp2[TypeID].mIconID);
				it.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				it.OpenEffect = true;
				it.StartLoading = true;
				it.mEffectID = Random.Range(0,4);
				
				int quality = Global.mInterClient.mItemDesp2[TypeID].mQuality;
				it.EffectColor = EquipUtil.GetEffectColor(quality, ItemUtil.GetMainCharacterItem(it.Pos));
				if(it.EffectColor.Equals(string.Empty)){
					it.OpenEffect = false;
				}
				
				string head = "data/i/"+IconID+".png";
				LoadParam lp = new LoadParam();
				lp.IconID = IconID;
				lp.ItemTex = it.ItemTex;
				Global.netload.LoadData(head, LoadDone2, lp);
			}
			
			// A fresh dictionary with the same two entries is built for the next retry.
			if(!Find){
				para = new Dictionary<string, object>();
				para.Add("typeid",TypeID);
				para.Add("mItem",it);
				StartCoroutine("UpdataInterDef",para);
			}
		}
	}
	
	/// <summary>
	/// Shares ItemMat with LoadDone, so an icon material made by either is reused by the other.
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
	
	
	
	
	
	
	
	void CZ (){
		PlaySound();
		InterSource.Msgparam m = new InterSource.Msgparam();
		m.msgType = 5890;
		Global.mUIReceive.SendMessage("uiToui",m);
	}
	
	
	
	void LQ1 (){
		PlaySound();
		// Each claim sends the key Init stored for its tier, so Init must have run with enough
		// tiers first.
		Global.mInterClient.IconTalk("sclb",string.Empty,ButtonMsg[0]);
	}
	
	
	void LQ2 (){
		PlaySound();
		Global.mInterClient.IconTalk("sclb",string.Empty,ButtonMsg[1]);
	}
	
	void LQ3 (){
		PlaySound();
		Global.mInterClient.IconTalk("sclb",string.Empty,ButtonMsg[2]);
	}
	
	
	private void PlaySound(){
		Global.OpenCloseSound();
	}
}
