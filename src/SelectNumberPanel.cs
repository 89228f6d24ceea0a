/*
 * A quantity picker panel. Create instantiates the prefab, fills it in and stores the callback.
 * Start then gives the slider maxNumber + 1 steps. The add and cut buttons and the slider move
 * nowNumber between 1 and maxNumber. OnEnter passes the number to the callback and destroys the
 * panel.
 */
using UnityEngine;

public class SelectNumberPanel : MonoBehaviour
{
    public UILabel title;
    public UILabel descption;
    public UILabel number;
    public UITexture itemIcon;
    public UISprite itemEffect;
    public UISlider slider;

    private int nowNumber;
    private int maxNumber;

    public delegate void OnEnterCallBack(int number);
    private OnEnterCallBack CALLBACK;


    public static SelectNumberPanel Create(SelectNumberPanel panelResource, string title, string descption, int maxNumber, int nowNumber, Material material, string effectColor, Transform tran, OnEnterCallBack callBack)
    {
        SelectNumberPanel instance = GameObject.Instantiate(panelResource) as SelectNumberPanel;
        instance.title.text = title;
        instance.descption.text = descption;
        instance.maxNumber = maxNumber;
        instance.nowNumber = nowNumber;
        instance.itemIcon.material = material;
        // No item is passed, so only effectColor decides the effect, and an empty string hides it.
        EquipUtil.AddItemEffect(instance.itemEffect, effectColor);

        instance.transform.parent = tran;
        // Scale is reset to 1 after reparenting under tran.
        instance.transform.localScale = new Vector3(1, 1, 1);

        instance.CALLBACK = callBack;
        return instance;
    }

    #region methods
    // Use this for initialization
    void Start()
    {
        // maxNumber + 1 steps places one step at each count from 0 to maxNumber, 1/maxNumber
        // apart.
        slider.numberOfSteps = maxNumber + 1;
        RefreshView();
    }
    public void OnClose()
    {
        GameObject.Destroy(gameObject);
    }
    public void OnAdd()
    {
        if (nowNumber < maxNumber)
        {
            nowNumber += 1;
        }
        RefreshView();
    }
    public void OnCut()
    {
        if (nowNumber > 1)
        {
            nowNumber -= 1;
        }
        RefreshView();
    }
    public void OnEnter()
    {
        // 0 can only come from the nowNumber passed to Create, because the buttons and the slider
        // keep it at 1 or above.
        if (0 == nowNumber)
        {
            return;
        }
        CALLBACK(nowNumber);
        OnClose();
    }
    public void OnValueChange()
    {
        // For example, maxNumber 10 and slider value 0.34 give RoundToInt(3.4) = 3. A result of 0
        // is raised to 1.
        nowNumber = Mathf.RoundToInt((float)maxNumber * slider.value);
        if (0 == nowNumber)
        {
            nowNumber = 1;
        }
        RefreshView();
    }

    private void RefreshView()
    {
        number.text = nowNumber.ToString();
        slider.value = ((float)nowNumber) / maxNumber;
    }
    #endregion
}
