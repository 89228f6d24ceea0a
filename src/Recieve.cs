using UnityEngine;

/// <summary>
/// The "AF_Recieve" object: asks the platform (payment, session) and receives its answers by SendMessage.
/// </summary>
public class Recieve : MonoBehaviour
{
    // The last payment answer, "" until one came.
    public string mLastChargeResult = string.Empty;

    public void ChargeCoin(int yuanBao, int type, int param)
    {
        AndroidNotification.U3D_SendToLibrary("chargeCoin", yuanBao, type, param);
    }

    public void isSessionValid()
    {
        AndroidNotification.U3D_SendToLibrary("isSessionValid");
    }

    // "1" valid: reconnect; anything else: back to login.
    void OnSessionValid(string valid)
    {
        Global.uiMsgReceive.IsBackToLogin(valid == "1");
    }

    // "1" paid, otherwise the failure text.
    void OnChargeResult(string result)
    {
        mLastChargeResult = result;
        if (Global.uiMsgReceive != null && Global.uiMsgReceive.JiaZai != null)
        {
            Global.uiMsgReceive.JiaZai.SetActive(false);
        }
        Global.Alert(result == "1" ? "充值成功" : "充值失败: " + result);
    }
}
