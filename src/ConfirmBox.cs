/*
 * Shows a single shared two-button confirmation dialog. create makes the one ConfirmBox on first
 * use and passes the call to init. If the box is not built yet, init requests the UI_ConfirmBox
 * prefab with initUI as the callback; otherwise it reshows the box with the new text. Until the
 * prefab arrives, the texts wait in the string fields and initUI copies them in, but the callbacks
 * are stored straight away. Each button hides the box and then runs its stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmBox 
{
    private static ConfirmBox _instance;
    private GameObject gameObject = null;
    private Text content;
    private Text btnOKText;
    private Text btnCancelText;
    private Action okAct;
    private Action cancelAct;

    private string contentText;
    private string btnOKStr;
    private string btnCancelStr;

    public static void create(string tipText, Action pOKAct = null, Action pCancelAct = null,
        string pBtnOKStr = "确定", string pBtnCancelStr = "取消")
    {
        if(_instance == null)
        {
            _instance = new ConfirmBox();
        }
        _instance.init(tipText, pOKAct, pCancelAct, pBtnOKStr, pBtnCancelStr);
    }

    public void init(string tipText, Action pOKAct, Action pCancelAct, string pBtnOKStr, string pBtnCancelStr)
    {
        // Callbacks are replaced on every call, so a later create made before loading finishes
        // wins for both callbacks and, through the fields below, for the texts.
        this.okAct = pOKAct;
        this.cancelAct = pCancelAct;

        if (null == gameObject)
        {
            contentText = tipText;
            btnOKStr = pBtnOKStr;
            btnCancelStr = pBtnCancelStr;

            //LoadRes
            ResourceMgr.loadUIAsync("CommonUI/UI_ConfirmBox", initUI);
        }
        else
        {
            gameObject.SetActive(true);
            content.text = tipText;
            btnOKText.text = pBtnOKStr;
            btnCancelText.text = pBtnCancelStr;
        }

    }

    private void initUI(UnityEngine.Object obj)
    {
        // Two creates before the prefab has loaded start two loads; only the first builds the box.
        if (null != gameObject)
        {
            return;
        }
        gameObject = GameObject.Instantiate(obj as GameObject);
        gameObject.transform.SetParent(UIMgr.canvasRoot, false);
        content = CommonUtil.findChildText(gameObject, "Content");
        
        Button btnOK = CommonUtil.findChildComponent<Button>(gameObject, "OKBtn");
        Button btnCancel = CommonUtil.findChildComponent<Button>(gameObject, "CancelBtn");

        CommonUtil.addSingleListenerToButton(btnOK, onBtnOK);
        CommonUtil.addSingleListenerToButton(btnCancel, onBtnCancel);

        btnOKText = CommonUtil.findChildText(btnOK.gameObject, "Text");
        btnCancelText = CommonUtil.findChildText(btnCancel.gameObject, "Text");

        content.text = contentText;
        btnOKText.text = btnOKStr;
        btnCancelText.text = btnCancelStr;

    }

    private void onBtnOK()
    {
        // Hiding first lets the callback call create again and keep the box visible, since init
        // then takes the reshow branch.
        gameObject.SetActive(false);
        if (null != okAct)
            okAct();
    }

    private void onBtnCancel()
    {
        gameObject.SetActive(false);
        if (null != cancelAct)
            cancelAct();
    }

}
