/*
 * Drives the invite-code panel. The constructor opens the panel, shows the phone number, wires the
 * finish and pass buttons and the code field, then hides the notice. Every edit and end of edit
 * caches the text as typed, with no length or format check, and hides any notice. Finish sends the
 * cached code to AppMain and Pass calls AppMain's skip handler, both hiding the notice first.
 * openNotice displays a message, and clear() removes all four listeners and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

// 输入邀请码界面
public class UIVerifyInviteCode {
    private GameObject _uiVerifyInviteCode;

    private Button _btnFinish;
    private Button _btnPass;


    private InputField _inputFieldInviteCode;

    private GameObject _imgNoticeObj;
    private Text _txtNotice;
    private Text _txtCell;
    private string _inviteCode = string.Empty;

    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="cellNum">手机号 string</param>
    public UIVerifyInviteCode(string cellNum) {
        Debuger.Log("UIVerifyInviteCode ctor");
        openBasePanel();
        setBaseText(cellNum);
        addButtonCallBack();
        addInputFieldCallBack();
        // closeNotice uses the notice objects without null checks, so it must follow
        // addButtonCallBack, which finds them.
        closeNotice();
    }

    /// <summary>
    /// 析构
    /// </summary>
    ~UIVerifyInviteCode() {

    }

    /// <summary>
    /// 打开邀请码界面
    /// </summary>
    public void openBasePanel() {
        _uiVerifyInviteCode = Appdelegete.getInstance()._uiMgr.OpenPanel(Define.PanelName.VerifyInviteCode);
        _uiVerifyInviteCode.transform.SetSiblingIndex(2);
    }

    public void setBaseText(string cellNum) {
        Transform txtCellTran = _uiVerifyInviteCode.transform.Find("TxtCell");
        _txtCell = txtCellTran.GetComponent<Text>();
        _txtCell.text = cellNum;
    }

    /// <summary>
    /// 添加按钮回调
    /// </summary>
    private void addButtonCallBack() {
        Transform btnFinishTran = _uiVerifyInviteCode.transform.Find("BtnFinish");
        _btnFinish = btnFinishTran.GetComponent<Button>();
        _btnFinish.onClick.RemoveAllListeners();
        _btnFinish.onClick.AddListener(onClickCB);

        Transform btnPassTran = _uiVerifyInviteCode.transform.Find("BtnPass");
        _btnPass = btnPassTran.GetComponent<Button>();
        _btnPass.onClick.RemoveAllListeners();
        _btnPass.onClick.AddListener(onClickPassCB);

        _imgNoticeObj = _uiVerifyInviteCode.transform.Find("ImgNotice").gameObject;
        _txtNotice = _imgNoticeObj.transform.Find("Text").GetComponent<Text>();
    }

    /// <summary>
    /// 添加输入框回调
    /// </summary>
    private void addInputFieldCallBack() {
        Transform inputFieldInviteCodeTran = _uiVerifyInviteCode.transform.Find("InputFieldCode");
        _inputFieldInviteCode = inputFieldInviteCodeTran.GetComponent<InputField>();
        _inputFieldInviteCode.onValueChanged.AddListener(onValueChangedInviteCodeCB);
        _inputFieldInviteCode.onEndEdit.AddListener(onValueEndInviteCodeCB);
    }

    /// <summary>
    /// 清空输入的邀请码
    /// </summary>
    public void clearInputInviteCode() {
        // Does nothing if the field has not been looked up yet.
        if (_inputFieldInviteCode != null) {
            // Any change callback this raises hides the notice and sets the cached code to empty.
            _inputFieldInviteCode.text = string.Empty;
        }
    }

    /// <summary>
    /// 打开警告
    /// </summary>
    /// <param name="notice"></param>
    public void openNotice(string notice) {
        // Each part is skipped if its object is still unassigned.
        if (_imgNoticeObj != null) {
            _imgNoticeObj.SetActive(true);
        }

        if (_txtNotice != null) {
            _txtNotice.text = notice;
        }
    }

    /// <summary>
    /// 关闭警告
    /// </summary>
    public void closeNotice() {
        _txtNotice.text = string.Empty;
        _imgNoticeObj.SetActive(false);
    }

    // 点击验证按钮验证验证码
    private void onClickCB() {
        closeNotice();
        // The cached code may be empty if nothing was typed; it is passed on unchanged.
        AppMain.instance.OnClickInviteCodeFinish(_inviteCode);
    }

    // 点击跳过
    private void onClickPassCB() {
        closeNotice();
        AppMain.instance.OnClickInviteCodePass();
    }

    private void onValueChangedInviteCodeCB(string content) {
        closeNotice();
        // Caches the raw text; an emptied field caches an empty string.
        _inviteCode = content;
    }

    private void onValueEndInviteCodeCB(string content) {
        closeNotice();
        _inviteCode = content;
    }

    // 清理界面
    public void clear() {
        _btnFinish.onClick.RemoveAllListeners();
        _btnPass.onClick.RemoveAllListeners();
        _inputFieldInviteCode.onValueChanged.RemoveAllListeners();
        _inputFieldInviteCode.onEndEdit.RemoveAllListeners();
        Appdelegete.getInstance()._uiMgr.DestroyPanel(Define.PanelName.VerifyInviteCode);
    }

}
