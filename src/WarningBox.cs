/*
 * Shows one shared message box with a single button. create makes the WarningBox on the first
 * call. init then either requests the UI_WarningBox prefab with initUI as the callback, holding
 * the text in fields meanwhile, or reshows the built box with new text. The button hides the box
 * and then runs the latest callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WarningBox
{
    private static WarningBox _instance;
    private GameObject gameObject = null;
    private Text content;
    private Text btnText;
    private Action callback;

    private string contentText;
    private string btnTextStr;

    /// <summary>
    /// 创建警告消息框 不自动删除
    /// </summary>
    public static void create(string tipText, Action callback = null, string pBtnTextStr = "确定")
    {
        if (_instance == null)
        {
            _instance = new WarningBox();
        }
        _instance.init(tipText, callback, pBtnTextStr);
    }

    public void init(string tipText, Action cb, string pBtnTextStr )
    {
        // Stored before the branch, so a callback given while the prefab is still loading replaces
        // any earlier one.
        this.callback = cb;

        if (null == gameObject)
        {
            contentText = tipText;
            btnTextStr = pBtnTextStr;

            //LoadRes
            ResourceMgr.loadUIAsync("CommonUI/UI_WarningBox", initUI);
        }
        else
        {
            gameObject.SetActive(true);
            content.text = tipText;
            btnText.text = pBtnTextStr;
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
        Button btnOK = CommonUtil.findChildComponent<Button>(gameObject, "Btn_OK");

        CommonUtil.addSingleListenerToButton(btnOK, onBtnOK);

        btnText = CommonUtil.findChildText(btnOK.gameObject, "Text");
        
        content.text = contentText;
        btnText.text = btnTextStr;
    }


    private void onBtnOK()
    {
        // Hiding before the callback lets it call create again and leave the box showing.
        gameObject.SetActive(false);
        if (null != callback)
            callback();
    }
}
