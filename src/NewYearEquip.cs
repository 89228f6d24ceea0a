/*
 * Shows a two-offer shop panel. Start requests its contents, and a WND_NPCTALK listener, held only
 * while enabled, takes the reply for window 74 and talk 0. Init splits that reply into six fields,
 * which fill two grids built from a prefab.
 */
using UnityEngine;
using InterMsg;
using System;
using System.Collections.Generic;
using AFEngine;
using INTERMSG_LOCAL;

public class NewYearEquip : MonoBehaviour {

	public GameObject contentPanel;

    public NewYearEquipGrid gridPrefab;
    public Transform gridTransform;

    public UILabel labelDesc;

    void Start() {
        // Asks for the shop contents, and the reply arrives as message WND_NPCTALK with window 74.
        Global.mInterClient.IconTalk("newyeargoods", String.Empty, "100");
    }

    void OnEnable() {
        MsgDispatch.AddListener((uint)MSGID.WND_NPCTALK, new Action<object>(OnNpcTalkWindow));
    }

    void OnDisable() {
        // A new delegate still removes the one added in OnEnable, since delegates compare equal by
        // target and method.
        MsgDispatch.RemoveListener((uint)MSGID.WND_NPCTALK, new Action<object>(OnNpcTalkWindow));
    }

    private void OnNpcTalkWindow(object param) {
        Dictionary<object, object> dicParam = (Dictionary<object, object>)param;
        int windowID = (int)dicParam["windowid"];
        int talkid = (int)dicParam["talkid"];
        string msg = (string)dicParam["msg"];
        msg = msg.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)[0];
        if (windowID == 74) {
            switch (talkid) {
                case 0:
                    Init(msg);
                    break;
            }
        }
    }

    public void Init(string content) {
        // A reply of '-1' leaves the panel as it is.
        if (content.Equals("-1")) {
            return;
        }
        contentPanel.gameObject.SetActive(true);

        content = content.Replace("\n", string.Empty);
        content = content.Replace("\t", string.Empty);
        content = content.Replace(" ", string.Empty);

        // Whitespace is stripped first so the '#' fields split cleanly. Fields 0 to 2 go to the
        // first grid and 3 to 5 to the second, placed 411 units to its right.
        string[] ary = content.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);

        NewYearEquipGrid grid = CreatGrid(Vector3.zero);
        grid.Init(ary[0], ary[1], ary[2]);

        NewYearEquipGrid grid2 = CreatGrid(new Vector3(411, 0, 0));
        grid2.Init(ary[3], ary[4], ary[5]);
    }

    private NewYearEquipGrid CreatGrid(Vector3 pos) {
        NewYearEquipGrid grid = MakeGrid();
        grid.transform.localPosition = pos;
        return grid;
    }

    private NewYearEquipGrid MakeGrid() {
        NewYearEquipGrid grid = MonoBehaviour.Instantiate(gridPrefab) as NewYearEquipGrid;
        grid.transform.parent = gridTransform;
        grid.transform.localScale = Vector3.one;
        return grid;
    }
}
