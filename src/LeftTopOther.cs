/*
 * Backs the attack-mode picker created by `LeftTopController.ShowModePanel`. `Init` points all six
 * mode buttons at the HUD panel. It then reparents the `mTips` marker under the button for the
 * main character's current attack mode.
 */
using UnityEngine;

public class LeftTopOther : MonoBehaviour
{
    public GameObject leftTop_Panel;

    public LeftTopSendMsg AllButton;

    public LeftTopSendMsg CampButton;

    public LeftTopSendMsg Evilutton;

    public LeftTopSendMsg Guildutton;

    public LeftTopSendMsg PeaceButton;

    public LeftTopSendMsg TeamButton;

    public Transform mTips;

    public void Init()
    {
        AllButton.Target = leftTop_Panel;
        CampButton.Target = leftTop_Panel;
        Evilutton.Target = leftTop_Panel;
        Guildutton.Target = leftTop_Panel;
        PeaceButton.Target = leftTop_Panel;
        TeamButton.Target = leftTop_Panel;

        // Mode codes match `LeftTopController.modeButton`. An unknown code leaves the marker where
        // it was, and the position below still applies.
        switch (Global.mInterClient.mMainCharacter.mAttackMode)
        {
            case 100://全体模式
                mTips.transform.parent = AllButton.transform;
                break;

            case 101://和平模式
                mTips.transform.parent = PeaceButton.transform;
                break;

            case 102:
                mTips.transform.parent = TeamButton.transform;
                break;

            case 103:
                mTips.transform.parent = Guildutton.transform;
                break;

            case 104://善恶模式
                mTips.transform.parent = Evilutton.transform;
                break;

            case 105://阵营模式
                mTips.transform.parent = CampButton.transform;
                break;
        }
        // This is set after reparenting, so the offset is relative to the chosen button.
        mTips.transform.localPosition = new Vector3(143, -29, 0);
    }

    void ClickSound()
    {
        Global.OpenCloseSound();
    }
}
