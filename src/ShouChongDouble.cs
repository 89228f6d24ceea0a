/*
 * Plays the UI sound, then sends a FullShieldWindowMsg wrapped in a Msgparam to uiToui.
 */
using UnityEngine;

public class ShouChongDouble : MonoBehaviour {

	public void OpenChongzhiJiemian(){
		Global.OpenCloseSound();
		FullShieldWindowMsg set = new FullShieldWindowMsg("充值",null,null);
		InterSource.Msgparam msg = new InterSource.Msgparam(1,0,set);
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
}
