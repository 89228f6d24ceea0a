/*
 * Fills one shop offer from three text fields. The attribute string sets a title sprite and four
 * name and value label pairs. The two equipment strings set two item icons plus either prices with
 * buy buttons or a description. Buy clicks open a confirm window through the UIMsgReceive cached
 * in Start, and a confirmed buy sends the stored event string as a 'newyeargoods' talk.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using InterMsg;
using InterSource;

public class NewYearEquipGrid : MonoBehaviour {

    public UISprite spriteTitle;

    public UILabel attributeName1;
    public UILabel attributeName2;
    public UILabel attributeName3;
    public UILabel attributeName4;

    public UILabel attributeNumber1;
    public UILabel attributeNumber2;
    public UILabel attributeNumber3;
    public UILabel attributeNumber4;

    public RewardItem item1;
    public RewardItem item2;

    public Transform buttonTransform;

    public UILabel labelPrice1;
    public UILabel labelPrice2;

    public UILabel labelGetDesc;

    private string event1;
    private string event2;

    UIMsgReceive uiMsgReceive;

    void Start() {
        uiMsgReceive = Global.uiMsgReceive;
    }

    /// <summary>
    /// Example: 't1_atk:10_def:5_hp:200_mp:30' sets sprite 't1' and the four pairs. Equipment reads
    /// as 'typeId_price_event', such as '2001_88_ev1'.
    /// </summary>
    public void Init(string attribute, string equip1, string equip2) {
        SetAttribute(attribute);
        SetEquip(equip1, equip2);
    }

    private void SetAttribute(string content) {
        // Needs a title and four attributes, and fewer fields throw on the index.
        string[] ary = content.Split(new char[] { '_'}, StringSplitOptions.RemoveEmptyEntries);
        SetTitle(ary[0]);
        SetSingleAttribute(attributeName1, attributeNumber1, ary[1]);
        SetSingleAttribute(attributeName2, attributeNumber2, ary[2]);
        SetSingleAttribute(attributeName3, attributeNumber3, ary[3]);
        SetSingleAttribute(attributeName4, attributeNumber4, ary[4]);
    }

    private void SetSingleAttribute(UILabel name, UILabel number, string content) {
        string[] ary = SplitAttribute(content);
        name.text = ary[0];
        number.text = ary[1];
    }

    private string[] SplitAttribute(string content) {
        // Empty parts are dropped, so an entry with nothing after ':' makes the caller's ary[1]
        // throw.
        string[] ary = content.Split(new char[] {':' }, StringSplitOptions.RemoveEmptyEntries);
        return ary;
    }

    private void SetEquip(string equip1, string equip2) {
        string[] ary1 = equip1.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        string[] ary2 = equip2.Split(new char[] {'_'}, StringSplitOptions.RemoveEmptyEntries);
        int typeID1 = int.Parse(ary1[0]);
        int typeID2 = int.Parse(ary2[0]);
        SetItem(typeID1, typeID2);

        string price1 = ary1[1];
        string price2 = ary2[1];
        // Only the first price is checked. '-1' switches both offers to the description taken from
        // the first string's third field.
        if (price1.Equals("-1")) {
            SwitchShow("label");
            SetGetDesc(ary1[2]);
        } else {
            SwitchShow("button");
            SetPrice(price1, price2);
            // Events are stored only in this branch, and in the other branch the buttons are
            // hidden.
            event1 = ary1[2];
            event2 = ary2[2];
        }
    }

    private void SetItem(int typeID1, int typeID2) {
        item1.AutoSetData(typeID1, "0", null);
        item2.AutoSetData(typeID2, "0", null);
    }

    private void SwitchShow(string param) {
        // Any other value changes neither element.
        switch (param) {
            case "button":
                ShowButton(true);
                ShowGetDesc(false);
                break;
            case "label":
                ShowButton(false);
                ShowGetDesc(true);
                break;
        }
    }

    private void SetPrice(string price1, string price2) {
        labelPrice1.text = price1;
        labelPrice2.text = price2;
    }

    private void SetGetDesc(string desc) {
        labelGetDesc.text = desc;
    }

    private void ShowButton(bool isShow) {
        buttonTransform.gameObject.SetActive(isShow);
    }

    private void ShowGetDesc(bool isShow) {
        labelGetDesc.gameObject.SetActive(isShow);
    }

    private void SetTitle(string spriteName) {
        spriteTitle.spriteName = spriteName;
    }

    public void OnButton1Click() {
        // The price shown comes from the label, so it is whatever SetPrice last wrote.
        uiMsgReceive.confirmWindow.Init("是否花费" + labelPrice1.text + "元宝购买？", OnBuy1, null, "确认提示", 
           "确  定", "取  消", String.Empty, String.Empty);
    }

    public void OnButton2Click() {
        uiMsgReceive.confirmWindow.Init("是否花费" + labelPrice2.text + "元宝购买？", OnBuy2, null, "确认提示",
           "确  定", "取  消", String.Empty, String.Empty);
    }

    private void OnBuy1(bool result) {
        // A declined confirm passes false and sends nothing.
        if (result) {
            Global.mInterClient.IconTalk("newyeargoods", String.Empty, event1);
        }
    }

    private void OnBuy2(bool result) {
        if (result) {
            Global.mInterClient.IconTalk("newyeargoods", String.Empty, event2);
        }
    }
}
