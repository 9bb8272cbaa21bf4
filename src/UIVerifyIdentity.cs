/*
 * Drives the identity panel, where a name and an ID number are entered. The constructor opens the
 * panel, shows the phone number and wires the finish button and both fields. It then hides the
 * finish button and prepares the notice. Checks run when either field ends editing: the edited
 * text is validated and cached only if it passes, and the other field's cached value is rechecked.
 * The finish button appears only when both pass. Finish sends the two cached strings to AppMain,
 * and clear() removes every listener and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

// 身份验证界面
public class UIVerifyIdentity {

    private GameObject _uiVerifyIdentity;

    private GameObject _btnFinishObj;
    private Button _btnFinish;


    private GameObject _imgFinishObj;

    private InputField _inputFieldName;
    private InputField _inputFieldIdentity;
    private GameObject _imgNoticeObj;
    private Text _txtNotice;
    private Text _txtCell;
    /// <summary>
    /// These hold only text that passed checkInputName or checkInputIdentity; otherwise they are
    /// empty.
    /// </summary>
    private string _name = string.Empty;
    private string _identity = string.Empty;




    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="cellNum">手机号 string</param>
    public UIVerifyIdentity(string cellNum) {
        Debuger.Log("UIVerifyIdentity ctor");
        openBasePanel();
        setBaseText(cellNum);
        addButtonCallBack();
        addInputFieldCallBack();
        // Both calls read objects looked up just above, so they must follow openBasePanel and
        // addButtonCallBack.
        closeFinishBtn();
        closeNotice();
    }

    /// <summary>
    /// 析构
    /// </summary>
    ~UIVerifyIdentity() {

    }

    /// <summary>
    /// 打开身份验证界面
    /// </summary>
    public void openBasePanel() {
        _uiVerifyIdentity = Appdelegete.getInstance()._uiMgr.OpenPanel(Define.PanelName.VerifyIdentity);
        _uiVerifyIdentity.transform.SetSiblingIndex(2);
    }

    public void setBaseText(string cellNum) {
        Transform txtCellTran = _uiVerifyIdentity.transform.Find("TxtCell");
        _txtCell = txtCellTran.GetComponent<Text>();
        _txtCell.text = cellNum;
    }

    /// <summary>
    /// 添加按钮回调
    /// </summary>
    private void addButtonCallBack() {
        _btnFinishObj = _uiVerifyIdentity.transform.Find("BtnFinish").gameObject;
        _btnFinish = _btnFinishObj.transform.GetComponent<Button>();
        _btnFinish.onClick.RemoveAllListeners();
        _btnFinish.onClick.AddListener(onClickCB);

        _imgFinishObj = _uiVerifyIdentity.transform.Find("ImgFinish").gameObject;
    }

    /// <summary>
    /// 添加输入框回调
    /// </summary>
    private void addInputFieldCallBack() {
        Transform inputFieldNameTran = _uiVerifyIdentity.transform.Find("InputFieldName");
        _inputFieldName = inputFieldNameTran.GetComponent<InputField>();
        _inputFieldName.onValueChanged.AddListener(onValueChangedNameCB);
        _inputFieldName.onEndEdit.AddListener(onValueEndNameCB);
        

        Transform inputFieldIdentityTran = _uiVerifyIdentity.transform.Find("InputFieldIdentity");
        _inputFieldIdentity = inputFieldIdentityTran.GetComponent<InputField>();
        _inputFieldIdentity.onValueChanged.AddListener(onValueChangedIdentityCB);
        _inputFieldIdentity.onEndEdit.AddListener(onValueEndIdentityCB);
    }

    /// <summary>
    /// 打开警告
    /// </summary>
    /// <param name="notice"></param>
    private void openNotice(string notice) {
        // Each part is skipped while closeNotice has not yet looked up the notice objects.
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
    private void closeNotice() {
        // The lookup, text reset and hiding run only while _imgNoticeObj is null, which means on
        // the first call. Once the object is found, later calls leave the notice unchanged.
        if (_imgNoticeObj == null) {
            _imgNoticeObj = _uiVerifyIdentity.transform.Find("ImgNotice").gameObject;
            _txtNotice = _imgNoticeObj.transform.Find("Text").GetComponent<Text>();
            _txtNotice.text = string.Empty;
            _imgNoticeObj.SetActive(false);
        }
    }

    /// <summary>
    /// 打开完成按钮
    /// </summary>
    private void openFinishBtn() {
        _imgFinishObj.SetActive(false);
        _btnFinishObj.SetActive(true);
    }

    /// <summary>
    /// 关闭完成按钮
    /// </summary>
    private void closeFinishBtn() {
        _imgFinishObj.SetActive(true);
        _btnFinishObj.SetActive(false);
    }

    // 点击验证按钮验证身份
    private void onClickCB() {
        // Sends the cached values, which are empty for any field whose last edit failed its check.
        AppMain.instance.OnClickVerifyFinish(_name, _identity);
    }

    private void onValueChangedNameCB(string content) {

    }

    private void onValueEndNameCB(string name) {
        Debuger.Log("名字输入完毕:" + name);
        // Cleared first so that a failing name also drops an earlier accepted one.
        _name = string.Empty;
        bool nameOK = false;
        bool identityOK = false;
        if (checkInputName(name)) {
            nameOK = true;
            _name = name;
        }

        // Rechecks the cached ID, which stays empty until an ID edit passes. For example, a valid
        // name entered first fails here on length 0 and keeps finish hidden.
        if (checkInputIdentity(_identity)) {
            identityOK = true;
        }

        if (nameOK && identityOK) {
            Debuger.Log("身份证姓名都符合");
            openFinishBtn();
        }
        else {
            Debuger.Log("身份证 [" + identityOK + "] 姓名 [" + nameOK + "]");
            closeFinishBtn();
        }
    }

    private void onValueChangedIdentityCB(string content) {

    }

    private void onValueEndIdentityCB(string identity) {
        Debuger.Log("身份证输入完毕:" + identity);
        // Mirrors the name handler: reset, cache only a passing ID, then pair it with the cached
        // name.
        _identity = string.Empty;
        bool nameOK = false;
        bool identityOK = false;
        if (checkInputName(_name)) {
            nameOK = true;
        }
        if (checkInputIdentity(identity)) {
            identityOK = true;
            _identity = identity;
        }

        if (nameOK && identityOK) {
            Debuger.Log("身份证姓名都符合");
            openFinishBtn();
        }
        else {
            Debuger.Log("身份证 [" + identityOK + "] 姓名 [" + nameOK + "]");
            closeFinishBtn();
        }
    }

    // 清理界面
    public void clear() {
        // Removes all five listeners added in the constructor before the panel is destroyed.
        _btnFinish.onClick.RemoveAllListeners();
        _inputFieldName.onValueChanged.RemoveAllListeners();
        _inputFieldName.onEndEdit.RemoveAllListeners();
        _inputFieldIdentity.onValueChanged.RemoveAllListeners();
        _inputFieldIdentity.onEndEdit.RemoveAllListeners();

        Appdelegete.getInstance()._uiMgr.DestroyPanel(Define.PanelName.VerifyIdentity);
    }


    /// <summary>
    /// Returns true only when both the name and the ID pass their checks.
    /// </summary>
    private bool checkInputAllContentOK(string name, string identity) {
        if (checkInputName(name) && checkInputIdentity(identity)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 检测输入身份证合法性
    /// </summary>
    /// <param name="identity">输入身份证号 string</param>
    /// <returns></returns>
    private bool checkInputIdentity(string identity) {
        // Text shorter than 15 characters fails before AppGlobal.CheckIDCard18 is called; a
        // 14-character entry, for example, returns false at once.
        if (identity.Length < AppConfig.InputFieldConfig.InputIdentityLimit) {
            Debuger.Log("检测身份ID： [" + identity + "] 身份证长度小于 " + AppConfig.InputFieldConfig.InputIdentityLimit);
            return false;
        }

        // For 15 or more characters, this call alone decides the result.
        bool isOk = AppGlobal.CheckIDCard18(identity);

        
        if (isOk) {
            return true;
        }

        Debuger.Log("检测身份ID： 正则失败");
        return false;
    }

    /// <summary>
    /// 检测输入姓名合法性
    /// </summary>
    /// <param name="name">输入姓名 string</param>
    /// <returns></returns>
    private bool checkInputName(string name) {
        // Fewer than 2 characters fails; otherwise AppGlobal.isLegalName decides.
        if (name.Length < AppConfig.InputFieldConfig.InputNameLimit) {
            return false;
        }

        if (AppGlobal.isLegalName(name)) {
            return true;
        }

        return false;
    }


}
