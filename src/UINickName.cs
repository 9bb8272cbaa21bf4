/*
 * Drives the nickname panel. The constructor opens the panel through the UI manager and finds its
 * buttons and input by child name. It starts with BtnConfirm hidden and ImgConfirm shown in its
 * place. Each edit checks the text length: at or above the nickname limit the text is cached and
 * the confirm button appears, otherwise the button is hidden again. Confirm hands the cached
 * nickname to AppMain, and Pass calls AppMain's skip handler. clear() removes every listener added
 * here and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

// 昵称设置界面
public class UINickName {
    private GameObject _uiNickNameSet;
    private GameObject _btnConfirmObj;
    private Button _btnConfirm;

    private GameObject _imgConfirmObj;
    private Button _btnPass;

    private InputField _inputFieldNickName;
    private string _nickName = string.Empty;



    /// <summary>
    /// 构造
    /// </summary>
    public UINickName() {
        Debuger.Log("创建昵称设置界面");
        openBasePanel();
        addButtonCallBack();
        addInputFieldCallBack();
        // This must run after addButtonCallBack, which looks up the two objects it toggles.
        closeBtnFinish();
    }

    /// <summary>
    /// 析构
    /// </summary>
    ~UINickName() {

    }

    /// <summary>
    /// 打开昵称输入界面
    /// </summary>
    public void openBasePanel() {
        _uiNickNameSet = Appdelegete.getInstance()._uiMgr.OpenPanel(Define.PanelName.NickNameSet);
        // Sibling index 2 fixes the panel's draw order; in Unity UI, later siblings render on top
        // of earlier ones.
        _uiNickNameSet.transform.SetSiblingIndex(2);
    }

    /// <summary>
    /// 添加按钮回调
    /// </summary>
    private void addButtonCallBack() {
        _btnConfirmObj = _uiNickNameSet.transform.Find("BtnConfirm").gameObject;
        _btnConfirm = _btnConfirmObj.transform.GetComponent<Button>();
        // Clearing first leaves this handler as the button's only listener.
        _btnConfirm.onClick.RemoveAllListeners();
        _btnConfirm.onClick.AddListener(onClickConfirmCB);

        _imgConfirmObj = _uiNickNameSet.transform.Find("ImgConfirm").gameObject;

        Transform btnPassTran = _uiNickNameSet.transform.Find("BtnPass");
        _btnPass = btnPassTran.GetComponent<Button>();
        _btnPass.onClick.RemoveAllListeners();
        _btnPass.onClick.AddListener(onClickPassCB);
    }

    private void addInputFieldCallBack() {
        Transform inputFieldNickNameTran = _uiNickNameSet.transform.Find("InputFieldNickName");
        _inputFieldNickName = inputFieldNickNameTran.GetComponent<InputField>();
        _inputFieldNickName.onValueChanged.AddListener(onValueChangedCB);
        _inputFieldNickName.onEndEdit.AddListener(onValueEndNameCB);
    }

    private void onClickConfirmCB() {
        AppMain.instance.OnClickNickNameConfirm(_nickName);
    }

    private void onClickPassCB() {
        AppMain.instance.OnClickNickNamePass();
    }

    private void onValueChangedCB(string content) {
        // 检测昵称格式是否符合规则
        if (content.Length >= AppConfig.InputFieldConfig.InputNickNameLimit) {
            // With the limit of 2, "a" hides confirm, while "ab" is cached and shows the button. A
            // shorter later edit keeps the previous cached value but hides the button.
            _nickName = content;
            openBtnFinish();
        }
        else {
            closeBtnFinish();
        }
    }

    private void onValueEndNameCB(string content) {
        // Stores the final text whatever its length; only the value-change check sets the button's
        // visibility.
        _nickName = content;
    }

    private void openBtnFinish() {
        _imgConfirmObj.SetActive(false);
        _btnConfirmObj.SetActive(true);
    }

    private void closeBtnFinish() {
        _imgConfirmObj.SetActive(true);
        _btnConfirmObj.SetActive(false);
    }

    // 清理界面
    public void clear() {
        _btnConfirm.onClick.RemoveAllListeners();
        _btnPass.onClick.RemoveAllListeners();
        _inputFieldNickName.onValueChanged.RemoveAllListeners();
        _inputFieldNickName.onEndEdit.RemoveAllListeners();

        Appdelegete.getInstance()._uiMgr.DestroyPanel(Define.PanelName.NickNameSet);
    }
}
