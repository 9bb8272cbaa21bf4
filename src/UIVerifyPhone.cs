/*
 * Drives the phone-entry panel. The constructor opens the panel and wires the back and next
 * buttons and the phone field. Each edit checks only the text length: at or above the phone limit
 * the text is cached and BtnNext is shown, otherwise the cache is emptied and BtnNext is hidden.
 * Next passes the cached number to AppMain, Back calls AppMain's back handler, and clear() removes
 * the three listeners and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

// 手机验证界面
public class UIVerifyPhone {
    private GameObject _uiVerifyPhone;

    private Button _btnBack;

    private Transform transformNext;
    private Button _btnNext;

    private InputField _inputFieldPhone;        // 输入手机号码的 InputField

    /// <summary>
    /// Holds the full text only while it meets the length limit; otherwise it is empty.
    /// </summary>
    private string cellNum = string.Empty;      // 缓存手机号码字符串

    /// <summary>
    /// 构造
    /// </summary>
    public UIVerifyPhone() {
        Debuger.Log("创建手机验证界面");
        openBasePanel();
        addButtonCallBack();
        // Next's visibility is not set here, so it keeps the prefab's state until the first edit.
        addInputFieldCallBack();
    }

    /// <summary>
    /// 析构
    /// </summary>
    ~UIVerifyPhone() {

    }

    /// <summary>
    /// 打开手机验证界面
    /// </summary>
    public void openBasePanel() {
        _uiVerifyPhone = Appdelegete.getInstance()._uiMgr.OpenPanel(Define.PanelName.VerifyPhone);
        _uiVerifyPhone.transform.SetSiblingIndex(2);
    }

    /// <summary>
    /// 添加按钮回调
    /// </summary>
    private void addButtonCallBack() {
        Transform btnBack = _uiVerifyPhone.transform.Find("BtnBack");
        transformNext = _uiVerifyPhone.transform.Find("BtnNext");
        _btnBack = btnBack.GetComponent<Button>();
        _btnNext = transformNext.GetComponent<Button>();
        _btnBack.onClick.RemoveAllListeners();
        _btnNext.onClick.RemoveAllListeners();
        _btnBack.onClick.AddListener(onClickCBBack);
        _btnNext.onClick.AddListener(onClickCBNext);
    }

    /// <summary>
    /// 添加输入框回调
    /// </summary>
    private void addInputFieldCallBack() {
        Transform inputFieldPhoneTran = _uiVerifyPhone.transform.Find("InputFieldPhone");
        _inputFieldPhone = inputFieldPhoneTran.GetComponent<InputField>();
        _inputFieldPhone.onValueChanged.AddListener(onValueChangedCB);
    }

    private void onClickCBBack() {
        AppMain.instance.OnClickVerifyPhoneBack();
    }

    private void onClickCBNext() {
        AppMain.instance.OnClickVerifyPhoneNext(cellNum);
    }
    /// <summary>
    /// 输入框输入字符发生变化回调
    /// </summary>
    /// <param name="content"></param>
    private void onValueChangedCB(string content) {

        // 检测字符长度是否满足需求
        if (content.Length >= AppConfig.InputFieldConfig.InputPhoneLimit) {
            // With the limit of 11, ten characters empty the cache and hide Next, and the eleventh
            // caches the whole text. Letters count too, since only the length is checked.
            cellNum = content;
            setButtonNextVisible(true);
        }
        else {
            cellNum = string.Empty;
            setButtonNextVisible(false);
        }
        
    }
    /// <summary>
    /// 检测手机号规范后，打开下一步按钮
    /// </summary>
    /// <param name="isVisible"></param>
    public void setButtonNextVisible(bool isVisible) {
        // Deactivating the whole BtnNext object also stops it from receiving clicks.
        transformNext.gameObject.SetActive(isVisible);
    }

    // 清理界面
    public void clear() {
        _btnBack.onClick.RemoveAllListeners();
        _btnNext.onClick.RemoveAllListeners();
        _inputFieldPhone.onValueChanged.RemoveAllListeners();
        Appdelegete.getInstance()._uiMgr.DestroyPanel(Define.PanelName.VerifyPhone);
    }

}
