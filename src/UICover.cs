/*
 * Builds the cover screen: the constructor opens the cover panel at sibling index 2 through the UI
 * manager and wires its login button to AppMain's login handler, and clear removes that listener
 * and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 封面界面 相当于 UI层的 层级组织管理类
/// </summary>
public class UICover
{

    private GameObject _uiCoverPanel;
    private Button _btnLogin;
    /// <summary>
    /// openBasePanel must run first, because addButtonCallBack finds the button inside the panel it
    /// stores.
    /// </summary>
    public UICover()
    {
        Debuger.Log("创建封面界面");
        //创建自己的基本面板
        openBasePanel();
        //绑定UI事件
        addButtonCallBack();
    }
    ~UICover()
    {

    }

    public void openBasePanel()
    {
        _uiCoverPanel = Appdelegete.getInstance()._uiMgr.OpenPanel(Define.PanelName.CoverPanel);
        //UI 层级放置到第二层位置
        _uiCoverPanel.transform.SetSiblingIndex(2);
    }
    /// <summary>
    /// 按钮回调绑定
    /// </summary>
    private void addButtonCallBack()
    {
        //登录注册按钮//
        Transform uiBtnLogin = _uiCoverPanel.transform.Find("BtnLogin");
        _btnLogin = uiBtnLogin.GetComponent<Button>();
        _btnLogin.onClick.AddListener(onClickCB);
    }
    /// <summary>
    /// 按钮回调
    /// </summary>
    private void onClickCB()
    {
        AppMain.instance.OnClickLogin();
    }

    /// <summary>
    /// 销毁自己物体 解除自己数据绑定
    /// </summary>
    public void clear()
    {
        // Assumes the constructor has run, since _btnLogin is only set there.
        _btnLogin.onClick.RemoveAllListeners();
        Appdelegete.getInstance()._uiMgr.DestroyPanel(Define.PanelName.CoverPanel);
    }
}
