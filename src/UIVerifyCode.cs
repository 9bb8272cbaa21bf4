/*
 * Drives the verification-code panel. The constructor opens the panel, shows the given phone
 * number, wires BtnBack to AppMain's back handler and watches the code field. Any change that
 * leaves the text at or above the code limit passes the whole text to AppMain as a finished entry.
 * clearInputCode empties the field, and clear() removes both listeners and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

// 输入验证码界面
public class UIVerifyCode {
    private GameObject _uiVerifyCode;

    private Button _btnBack;

    private Text _txtPhone;         // 手机号码文本 Ext

    private InputField _inputFieldCode; // 输入验证码 InputField 

    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="cellNum">手机号码文本 string </param>
    public UIVerifyCode(string cellNum) {
        Debuger.Log("创建验证码界面");
        openBasePanel();
        setBaseText(cellNum);
        addButtonCallBack();
        addInputFieldCallBack();
    }

    /// <summary>
    /// 析构
    /// </summary>
    ~UIVerifyCode() {

    }

    /// <summary>
    /// 打开验证码界面
    /// </summary>
    private void openBasePanel() {
        _uiVerifyCode = Appdelegete.getInstance()._uiMgr.OpenPanel(Define.PanelName.VerifyCode);
        // Index 2 places the panel among its siblings; later siblings draw on top.
        _uiVerifyCode.transform.SetSiblingIndex(2);
    }

    private void setBaseText(string cellNum) {
        _txtPhone = _uiVerifyCode.transform.Find("TxtCelNum").GetComponent<Text>();
        // The number is shown exactly as passed in, with no formatting.
        _txtPhone.text = cellNum;
    }

    /// <summary>
    /// 添加按钮回调
    /// </summary>
    private void addButtonCallBack() {
        Transform btnBack = _uiVerifyCode.transform.Find("BtnBack");
        _btnBack = btnBack.GetComponent<Button>();
        _btnBack.onClick.RemoveAllListeners();
        _btnBack.onClick.AddListener(onClickCB);
    }

    /// <summary>
    /// 添加输入框回调
    /// </summary>
    private void addInputFieldCallBack() {
        Transform inputFieldCodeTran = _uiVerifyCode.transform.Find("InputFieldCode");
        _inputFieldCode = inputFieldCodeTran.GetComponent<InputField>();
        _inputFieldCode.onValueChanged.AddListener(onValueChangedCB);
    }

    private void onClickCB() {
        AppMain.instance.OnClickVerifyCodeBack();
    }

    private void onValueChangedCB(string content) {
        // 输入完毕
        if (content.Length >= AppConfig.InputFieldConfig.InputCodeLimit) {
            // With the limit of 4, "123" is ignored and "1234" is reported. Each further change
            // that still leaves 4 or more characters is reported again.
            onInputFinish(content);
        }
    }

    /// <summary>
    /// 输入完毕
    /// </summary>
    /// <param name="content"></param>
    private void onInputFinish(string content) {
        AppMain.instance.OnInputVerifyCodeFinish(content);
    }


    /// <summary>
    /// 清空输入的验证码
    /// </summary>
    public void clearInputCode() {
        // An empty string is below the limit, so any change callback this triggers reports
        // nothing.
        _inputFieldCode.text = string.Empty;
    }

    // 清理界面
    public void clear() {
        _inputFieldCode.onValueChanged.RemoveAllListeners();
        _btnBack.onClick.RemoveAllListeners();
        Appdelegete.getInstance()._uiMgr.DestroyPanel(Define.PanelName.VerifyCode);
    }


}
