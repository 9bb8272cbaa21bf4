/*
 * Builds and drives the main lobby screen of a Unity UI. It opens the MainPanel prefab through the
 * UI manager, looks up its child objects by fixed paths, wires button callbacks and fills static
 * texts from UserCache.UserData. Public update methods copy cached user data into the widgets,
 * rebuild the floating new-coin icons, the two ten-row rank lists and the trade-record list, and
 * restart the scrolling notice tween. Clicks either toggle sub-panels and the status bar colour
 * through SDKManager, or forward requests to AppMain.instance, whose replies are expected to come
 * back through these update methods. The constructor must finish before any update call, and
 * clear() releases listeners, tweens and the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using AppSDK;
using AppCommonUI;
using AppNet;
using AppNet.MessageDefine;
using AppAudio;
// 大厅系统

public class UIMain
{
	/// <summary>
	/// Live new-coin icons keyed by DID, with the key "0" reserved for the generating placeholder;
	/// stays null until the first updateNewCoin call creates it.
	/// </summary>
	private Dictionary<string, GameObject> _dicCoin;
	/// <summary>
	/// Size of NewCoinPanel, captured once in initWorldPanel; updateNewCoin uses it as the area in
	/// which coin positions are picked.
	/// </summary>
	private Vector2 _newCoinPanelSize = Vector2.zero;

	/// <summary>
	/// Ten row objects per list (ImgCell0 to ImgCell9), filled by initRankPanel; the rank update
	/// methods index into them and never write more than ten rows.
	/// </summary>
	private List<GameObject> _listWorldRankImgObj;
	private List<GameObject> _listFriendRankImgObj;


	// base
	private GameObject _uiMainPanel;
	// world panel
	private GameObject _srWorldObj;
	private GameObject _btnToWorldObj;
	private Button _btnToWorld;
	private GameObject _btnIsWorldObj;
	private Button _btnIsWorld;


	/// <summary>
	/// Scrolling notice text, clipped by the RectMask2D below; updateNotice uses the mask width as
	/// the text's start position.
	/// </summary>
	private Text _txtNotice;
	private RectMask2D _maskNotice;
	// home
	private Text _txtCoin1;
	/// <summary>
	/// _txtCoin1 shows ShowCoin1 from the ImgCoin node and this one shows ShowCoin2 from the
	/// ImgEnergy node; both stay empty until updateShowCoin runs.
	/// </summary>
	private Text _txtCoin2;
	private RectTransform _newCoinPanel;
	// rank
	private GameObject _rankWorldPanelObj;
	private GameObject _rankFriendPanelObj;
	private GameObject _btnWorldRankObj;
	private Button _btnWorldRank;
	private GameObject _btnFriendRankObj;
	private Button _btnFriendRank;
	private GameObject _txtWorldRankObj;
	private GameObject _txtFriendRankObj;
	/// <summary>
	/// Shows the cached AppTC00 text under the rank area.
	/// </summary>
	private Text _worldTxtLimit;

	// mine panel
	private GameObject _srMineObj;
	private GameObject _btnToMineObj;
	private Button _btnToMine;
	private GameObject _btnIsMineObj;
	private Button _btnIsMine;
	// setting
	private Button _btnOpition;
	private Text _mineTxtNickName;
	private Text _mineTxtContent;

	private GameObject _srOpitionObj;
	private Text _opitionTxtAccount;
	private Text _opitionTxtName;
	private Text _opitionTxtIdentity;
	private Text _opitionTxtConact;
	private Text _opitionTxtVersion;
	private Button _opitionBtnBack;
	private Button _opitionLogOut;
	// introduce
	private Button _btnIntoduce;
	private GameObject _srIntroduceObj;
	private Button _introduceBtnBack;
	private Text _introduceTxtInfo1;
	private Text _introduceTxtInfo2;
	private Text _introduceTxtTotal;
	private Text _introduceTxtYesterday;
	private Text _introduceCt00Title;
	private Text _introduceCt00Content00;
	private Text _introduceCt00Content01;
	private Text _introduceCt00Content02;
	private Text _introduceCt00Content03;
	private Text _introduceCt00Content04;
	private Text _introduceCt00Content05;
	private Text _introduceCt00Content06;
	private Text _introduceCt00Content07;
	private Text _introduceCt01Title;
	private Text _introduceCt01Title00;
	private Text _introduceCt01Title00Ct;
	private Text _introduceCt01Title01;
	private Text _introduceCt01Title01Ct;
	private Text _introduceCt01Title02;
	private Text _introduceCt01Title02Ct;
	private Text _introduceCt02Title;
	private Text _introduceCt02Title00;
	private Text _introduceCt02Title00Ct;
	private Text _introduceCt02Title01;
	private Text _introduceCt02Title01Ct;
	private Text _introduceCt02Title02;
	private Text _introduceCt02Title02Ct;
	// brief
	private Button _btnDescript;
	private GameObject _srDescriptObj;
	private Button _descriptBtnBack;
	private Text _descriptTxtInfo1;
	private Text _descriptTxtInfo2;
	private Text _descriptTxtInfo3;

	private Button _btnTradeRecord;
	private GameObject _srTradeRecordObj;
	/// <summary>
	/// Scroll content and viewport of the trade-record panel; updateTradeRecord sizes the content
	/// either to the viewport or to the height of the laid-out rows.
	/// </summary>
	private RectTransform _tradeRecordContent;
	private RectTransform _tradeRecordViewPort;
	private Button _tradeRecordBtnBack;
	private Text _txtTradeRecordCoin;
	private Text _txtTradeRecordInfo;
	/// <summary>
	/// Parent of the instantiated trade-record rows; removeAllUIRecordCells destroys its children
	/// before each rebuild.
	/// </summary>
	private GameObject _cellsObj;
	/// <summary>
	/// Marker placed directly under the last record row, hidden when there are no records.
	/// </summary>
	private Image _imgTradeBottom;

	private Button _btnInvite;
	private GameObject _srInviteObj;
	private Button _inviteBtnBack;
	private Button _inviteBtnCopy;
	private Text _inviteTxtCount;
	private Text _inviteTxtTotal;
	private Text _inviteTxtCode;



	private Button _btnTask;
	private Button _btnSpeedUp;
	private GameObject _srTaskObj;
	private Button _taskBtnBack;
	private Button _taskBtnInvite;
	private Text _taskTextInviteTotal;
	private Text _taskTextInviteCode;
	/// <summary>
	/// Status icons on the invite task button: the in-progress one shows while InviteCount is above
	/// zero, the OK one once it reaches zero or below.
	/// </summary>
	private GameObject _taskInviteGoingObj;
	private GameObject _taskInviteOKObj;

	private Button _taskBtnDailyLogin;
	private Button _taskBtnShare;
	private Button _taskBtnStore;
	private Button _taskBtnExchange;
	private Button _taskBtnShopping;

	private Button _btnNickNameSet;
	private GameObject _srNickName;
	private InputField _nickNameInput;
	private Button _nickNameBtnOK;
	private Button _nickNameBtnCancel;


	/// <summary>
	/// The looping notice scroll; kept so it can be killed before a new one starts and in clear().
	/// </summary>
	private Sequence seqNotice = null;


	/// <summary>
	/// Records which button opened the invite panel, 1 from the world page and 2 from the task
	/// panel; closeInvite picks the status bar colour from it.
	/// </summary>
	private int m_nInviteType;
	/// <summary>
	/// Latest nickname typed into the input field; onClickNickNameOK sends this value.
	/// </summary>
	private string strNickName = string.Empty;

	private int m_nCoinsRemainCount = 0; // 本轮新币列表剩余的币个数


	// ------------------------------------------------------------ //
	// ------------------------------------------------------------ //
	public UIMain()
	{
		// Order matters: openBasePanel must run first because every later lookup searches under
		// _uiMainPanel, and initWorldPanel must precede initRankPanel, which reads the rank panel
		// objects it finds. Each sub-panel is hidden right after it is wired, passing
		// Define.PanelState.First as the flag that makes the close method leave the status bar
		// alone; closeNickName takes no flag and never touches the status bar. The world page with
		// its world rank tab is shown last.
		Debuger.Log("创建大厅界面");
		openBasePanel ();
		addBaseButtonCB ();
		initWorldPanel ();
		initMinePanel ();
		initRankPanel ();
		initOpitionPanel ();
		closeOpition (Define.PanelState.First);

		initIntroducePanel ();
		closeIntroduce (Define.PanelState.First);

		initDescriptPanel ();
		closeDescript (Define.PanelState.First);

		initTradeRecordPanel ();
		closeTradeRecord (Define.PanelState.First);

		initInvitePanel ();
		closeInvite (Define.PanelState.First);

		initTaskPanel ();
		closeTask (Define.PanelState.First);

		initNickNamePanel ();
		closeNickName ();

		openWorld ();
		openWorldRankPanel ();
	}
	~UIMain()
	{
	}

	public void openBasePanel () {
		// Opens the MainPanel prefab through the UI manager and moves it to sibling index 2 under
		// its parent, which fixes its draw order relative to the siblings.
		_uiMainPanel = Appdelegete.getInstance()._uiMgr.OpenPanel(Define.PanelName.MainPanel);
		_uiMainPanel.transform.SetSiblingIndex (2);
	}

	private void addBaseButtonCB() {
		// Each bottom tab has two buttons: a To button shown while that page is hidden and an Is
		// button shown while it is active; openWorld and openMine toggle which one of each pair is
		// visible. Listeners are cleared before adding so only one handler stays bound.
		_btnToWorldObj = _uiMainPanel.transform.Find ("Basic/BtnToWorld").gameObject;
		_btnToWorld = _btnToWorldObj.transform.GetComponent<Button> ();
		_btnToWorld.onClick.RemoveAllListeners ();
		_btnToWorld.onClick.AddListener (onClickToWorldCB);

		_btnIsWorldObj = _uiMainPanel.transform.Find ("Basic/BtnIsWorld").gameObject;
		_btnIsWorld = _btnIsWorldObj.transform.GetComponent<Button> ();
		_btnIsWorld.onClick.RemoveAllListeners ();
		_btnIsWorld.onClick.AddListener (onClickIsWorldCB);


		_btnToMineObj = _uiMainPanel.transform.Find ("Basic/BtnToMine").gameObject;
		_btnToMine = _btnToMineObj.transform.GetComponent<Button> ();
		_btnToMine.onClick.RemoveAllListeners ();
		_btnToMine.onClick.AddListener(onClickToMineCB);


		_btnIsMineObj = _uiMainPanel.transform.Find ("Basic/BtnIsMine").gameObject;
		_btnIsMine = _btnIsMineObj.transform.GetComponent<Button> ();
		_btnIsMine.onClick.RemoveAllListeners ();
		_btnIsMine.onClick.AddListener(onClickIsMineCB);
	}
	private void initWorldPanel() {
		// Transform.Find returns null when a path is missing, and the chained gameObject or
		// GetComponent access then throws, so these fixed paths must match the MainPanel prefab
		// hierarchy.
		_srWorldObj = _uiMainPanel.transform.Find ("SRWorld").gameObject;
		_maskNotice = _srWorldObj.transform.Find ("Viewport/Content/Bg/ImgNotice/MaskNotice").GetComponent<RectMask2D>();
		_txtNotice = _srWorldObj.transform.Find ("Viewport/Content/Bg/ImgNotice/MaskNotice/TxtNotice").GetComponent<Text> ();

		// The notice text is set here without the scroll; updateNotice later resizes it and starts
		// the tween.
		_txtNotice.text = UserCache.UserData.getInstance().Notice;

		_txtCoin1 = _srWorldObj.transform.Find ("Viewport/Content/Bg/ImgCoin/TxtCoin").GetComponent<Text> ();
		_txtCoin1.text = string.Empty;

		_txtCoin2 = _srWorldObj.transform.Find ("Viewport/Content/Bg/ImgEnergy/TxtEnergy").GetComponent<Text>();
		_txtCoin2.text = string.Empty;

		_newCoinPanel = _srWorldObj.transform.Find ("Viewport/Content/Bg/NewCoinPanel") as RectTransform;
		// Read before any coin icon is parented to the panel and reused for every later coin
		// layout.
		_newCoinPanelSize = _newCoinPanel.sizeDelta;
		_rankWorldPanelObj = _srWorldObj.transform.Find ("Viewport/Content/RankWorld").gameObject;
		_rankFriendPanelObj = _srWorldObj.transform.Find ("Viewport/Content/RankFriend").gameObject;
		_btnWorldRankObj = _srWorldObj.transform.Find ("Viewport/Content/Bg/Rank/BtnType/BtnRankWorld").gameObject;
		_btnWorldRank = _btnWorldRankObj.transform.GetComponent<Button> ();
		_btnWorldRank.onClick.RemoveAllListeners ();
		_btnWorldRank.onClick.AddListener(onClickWorldRank);
		_btnFriendRankObj = _srWorldObj.transform.Find ("Viewport/Content/Bg/Rank/BtnType/BtnRankFriend").gameObject;
		_btnFriendRank = _btnFriendRankObj.transform.GetComponent<Button> ();
		_btnFriendRank.onClick.RemoveAllListeners ();
		_btnFriendRank.onClick.AddListener(onClickFriendRank);
		_txtWorldRankObj = _srWorldObj.transform.Find ("Viewport/Content/Bg/Rank/BtnType/TxtRankWorld").gameObject;
		_txtFriendRankObj = _srWorldObj.transform.Find ("Viewport/Content/Bg/Rank/BtnType/TxtRankFriend").gameObject;

		// brief
		_btnDescript = _srWorldObj.transform.Find( "Viewport/Content/Bg/BtnDescript").GetComponent<Button>();
		_btnDescript.onClick.RemoveAllListeners ();
		_btnDescript.onClick.AddListener (onClickDescript);
		// invite
		_btnInvite = _srWorldObj.transform.Find ( "Viewport/Content/Bg/BtnInvite").GetComponent<Button>();
		_btnInvite.onClick.RemoveAllListeners ();
		_btnInvite.onClick.AddListener (onClickInvite);
		// task
		_btnTask = _srWorldObj.transform.Find ( "Viewport/Content/Bg/BtnTask").GetComponent<Button>();
		_btnTask.onClick.RemoveAllListeners ();
		_btnTask.onClick.AddListener (onClickTask);

		_worldTxtLimit = _srWorldObj.transform.Find("Viewport/Content/Bg/Rank/TxtNoticeTime").GetComponent<Text>();
		// AppTC01, AppTC02 and the other AppTC texts are likewise copied once at setup and not
		// refreshed by updateMyWorld.
		_worldTxtLimit.text = UserCache.UserData.getInstance().AppTC00;
	}

	private void initMinePanel() {
		// The speed-up button here and the task button on the world page both open the same task
		// panel through onClickTask.
		_srMineObj = _uiMainPanel.transform.Find ("SRMine").gameObject;
		// setting
		_btnOpition = _srMineObj.transform.Find ("Viewport/Content/Bg/BtnOpition").GetComponent<Button>();
		_btnOpition.onClick.RemoveAllListeners ();
		_btnOpition.onClick.AddListener (onClickOpition);
		// introduce
		_btnIntoduce = _srMineObj.transform.Find ("Viewport/Content/Bg/BtnIntroduce").GetComponent<Button>();
		_btnIntoduce.onClick.RemoveAllListeners ();
		_btnIntoduce.onClick.AddListener (onClickIntroduce);
		_btnTradeRecord = _srMineObj.transform.Find ("Viewport/Content/Bg/BtnMyAssets").GetComponent<Button>();
		_btnTradeRecord.onClick.RemoveAllListeners ();
		_btnTradeRecord.onClick.AddListener (onClickTradeRecord);
		// task
		_btnSpeedUp = _srMineObj.transform.Find ("Viewport/Content/Bg/BtnSpeedUp").GetComponent<Button>();
		_btnSpeedUp.onClick.RemoveAllListeners ();
		_btnSpeedUp.onClick.AddListener (onClickTask);
		// nickName
		_btnNickNameSet = _srMineObj.transform.Find ("Viewport/Content/Bg/BtnSetNickName").GetComponent<Button>();
		_btnNickNameSet.onClick.RemoveAllListeners ();
		_btnNickNameSet.onClick.AddListener (onClickNickName);

		_mineTxtNickName = _srMineObj.transform.Find("Viewport/Content/Bg/TxtNickName").GetComponent<Text>();
		_mineTxtNickName.text = string.Empty;

		_mineTxtContent = _srMineObj.transform.Find("Viewport/Content/Bg/ImgContent/TxtContent").GetComponent<Text>();
		_mineTxtContent.text = UserCache.UserData.getInstance().AppTC01;
	}
	private void initRankPanel() {
		_listWorldRankImgObj = new List<GameObject>();
		_listFriendRankImgObj = new List<GameObject> ();
		// Both loops expect each rank panel to hold exactly the children ImgCell0 to ImgCell9; a
		// missing child makes the gameObject access throw.
		for (int i = 0; i < 10; ++i)
		{
			GameObject imgObj = _rankWorldPanelObj.transform.Find ("ImgCell" + i).gameObject;
			_listWorldRankImgObj.Add (imgObj);
		}
		for (int i = 0; i < 10; ++i)
		{
			GameObject imgObj = _rankFriendPanelObj.transform.Find ("ImgCell" + i).gameObject;
			_listFriendRankImgObj.Add (imgObj);
		}
	}
	private void initOpitionPanel() {
		// Account, name, identity and the AppConfig version are filled once here; only the contact
		// text is refreshed later, by updateOpition.
		_srOpitionObj = _uiMainPanel.transform.Find ("SROpition").gameObject;
		_opitionBtnBack = _srOpitionObj.transform.Find ("ImgTitle/BtnBack").GetComponent<Button>();
		_opitionBtnBack.onClick.RemoveAllListeners ();
		_opitionBtnBack.onClick.AddListener (onClickOpitionBack);
		_opitionLogOut = _srOpitionObj.transform.Find ("Viewport/Content/Bg/BtnLogOut").GetComponent<Button>();
		_opitionLogOut.onClick.RemoveAllListeners ();
		_opitionLogOut.onClick.AddListener (onClickOpitionLogOut);

		_opitionTxtAccount = _srOpitionObj.transform.Find ("Viewport/Content/Bg/TxtAcount/TxtCotent").GetComponent<Text>();
		_opitionTxtName = _srOpitionObj.transform.Find ("Viewport/Content/Bg/TxtName/TxtCotent").GetComponent<Text>();
		_opitionTxtIdentity = _srOpitionObj.transform.Find ("Viewport/Content/Bg/TxtIdentity/TxtCotent").GetComponent<Text>();
		_opitionTxtVersion= _srOpitionObj.transform.Find ("Viewport/Content/Bg/TxtVersion/TxtCotent").GetComponent<Text>();
		_opitionTxtConact = _srOpitionObj.transform.Find ("Viewport/Content/Bg/TxtConnact/TxtCotent").GetComponent<Text>();
		_opitionTxtAccount.text = UserCache.UserData.getInstance().CellNum;
		_opitionTxtName.text = UserCache.UserData.getInstance().Name;
		_opitionTxtIdentity.text = UserCache.UserData.getInstance().Identity;
		_opitionTxtVersion.text = AppConfig.Config.version;
	}
	private void initIntroducePanel() {
		// Total and yesterday values start empty and are filled by updateIntroduce; every other
		// text takes the cached AppTC06 to AppTC30 strings in a fixed order.
		_srIntroduceObj = _uiMainPanel.transform.Find ("SRIntroduce").gameObject;
		_introduceBtnBack = _srIntroduceObj.transform.Find( "ImgTitle/BtnBack").GetComponent<Button>();
		_introduceBtnBack.onClick.RemoveAllListeners ();
		_introduceBtnBack.onClick.AddListener (onClickIntroduceBack);

		_introduceTxtTotal = _srIntroduceObj.transform.Find ("Viewport/Content/Bg/TxtTotal/TxtContent").GetComponent<Text>();
		_introduceTxtTotal.text = string.Empty;
		_introduceTxtYesterday = _srIntroduceObj.transform.Find ("Viewport/Content/Bg/TxtYesterDay/TxtContent").GetComponent<Text>();
		_introduceTxtYesterday.text = string.Empty;



		_introduceTxtInfo1 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/TxtNameInfo00").GetComponent<Text>();
		_introduceTxtInfo1.text = UserCache.UserData.getInstance().AppTC06;
		_introduceTxtInfo2 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/TxtNameInfo01").GetComponent<Text>();
		_introduceTxtInfo2.text = UserCache.UserData.getInstance().AppTC07;

		_introduceCt00Title = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt00/TxtTitle").GetComponent<Text>();
		_introduceCt00Title.text = UserCache.UserData.getInstance().AppTC08;
		_introduceCt00Content00 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt00/ImgContent00/TxtContent").GetComponent<Text>();
		_introduceCt00Content00.text = UserCache.UserData.getInstance().AppTC09;
		_introduceCt00Content01 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt00/ImgContent01/TxtContent").GetComponent<Text>();
		_introduceCt00Content01.text = UserCache.UserData.getInstance().AppTC10;
		_introduceCt00Content02 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt00/ImgContent02/TxtContent").GetComponent<Text>();
		_introduceCt00Content02.text = UserCache.UserData.getInstance().AppTC11;
		_introduceCt00Content03 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt00/ImgContent03/TxtContent").GetComponent<Text>();
		_introduceCt00Content03.text = UserCache.UserData.getInstance().AppTC12;
		_introduceCt00Content04 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt00/ImgContent04/TxtContent").GetComponent<Text>();
		_introduceCt00Content04.text = UserCache.UserData.getInstance().AppTC13;
		_introduceCt00Content05 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt00/ImgContent05/TxtContent").GetComponent<Text>();
		_introduceCt00Content05.text = UserCache.UserData.getInstance().AppTC14;
		_introduceCt00Content06 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt00/ImgContent06/TxtContent").GetComponent<Text>();
		_introduceCt00Content06.text = UserCache.UserData.getInstance().AppTC15;
		_introduceCt00Content07 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt00/ImgContent07/TxtContent").GetComponent<Text>();
		_introduceCt00Content07.text = UserCache.UserData.getInstance().AppTC16;

		_introduceCt01Title = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt01/TxtTitle").GetComponent<Text>();
		_introduceCt01Title.text = UserCache.UserData.getInstance().AppTC17;
		_introduceCt01Title00 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt01/ImgContent00/ImgBg/Txt").GetComponent<Text>();
		_introduceCt01Title00.text = UserCache.UserData.getInstance().AppTC18;
		_introduceCt01Title00Ct = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt01/ImgContent00/TxtContent").GetComponent<Text>();
		_introduceCt01Title00Ct.text = UserCache.UserData.getInstance().AppTC19;
		_introduceCt01Title01 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt01/ImgContent01/ImgBg/Txt").GetComponent<Text>();
		_introduceCt01Title01.text = UserCache.UserData.getInstance().AppTC20;
		_introduceCt01Title01Ct = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt01/ImgContent01/TxtContent").GetComponent<Text>();
		_introduceCt01Title01Ct.text = UserCache.UserData.getInstance().AppTC21;
		_introduceCt01Title02 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt01/ImgContent02/ImgBg/Txt").GetComponent<Text>();
		_introduceCt01Title02.text = UserCache.UserData.getInstance().AppTC22;
		_introduceCt01Title02Ct = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt01/ImgContent02/TxtContent").GetComponent<Text>();
		_introduceCt01Title02Ct.text = UserCache.UserData.getInstance().AppTC23;

		_introduceCt02Title = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt02/TxtTitle").GetComponent<Text>();
		_introduceCt02Title.text = UserCache.UserData.getInstance().AppTC24;
		_introduceCt02Title00 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt02/ImgContent00/TxtTitle").GetComponent<Text>();
		_introduceCt02Title00.text = UserCache.UserData.getInstance().AppTC25;
		_introduceCt02Title00Ct = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt02/ImgContent00/TxtContent").GetComponent<Text>();
		_introduceCt02Title00Ct.text = UserCache.UserData.getInstance().AppTC26;
		_introduceCt02Title01 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt02/ImgContent01/TxtTitle").GetComponent<Text>();
		_introduceCt02Title01.text = UserCache.UserData.getInstance().AppTC27;
		_introduceCt02Title01Ct = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt02/ImgContent01/TxtContent").GetComponent<Text>();
		_introduceCt02Title01Ct.text = UserCache.UserData.getInstance().AppTC28;
		_introduceCt02Title02 = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt02/ImgContent02/TxtTitle").GetComponent<Text>();
		_introduceCt02Title02.text = UserCache.UserData.getInstance().AppTC29;
		_introduceCt02Title02Ct = _srIntroduceObj.transform.Find("Viewport/Content/Bg/ImgCt02/ImgContent02/TxtContent").GetComponent<Text>();
		_introduceCt02Title02Ct.text = UserCache.UserData.getInstance().AppTC30;
	}

	private void initDescriptPanel() {
		// Fills the three description blocks with AppTC03, AppTC04 and AppTC05.
		_srDescriptObj = _uiMainPanel.transform.Find ("SRDescript").gameObject;
		_descriptBtnBack = _srDescriptObj.transform.Find( "ImgTitle/BtnBack").GetComponent<Button>();
		_descriptBtnBack.onClick.RemoveAllListeners ();
		_descriptBtnBack.onClick.AddListener (onClickDescriptBack);

		_descriptTxtInfo1 = _srDescriptObj.transform.Find("Viewport/Content/Bg/ImgTitle00/TxtContent").GetComponent<Text>();
		_descriptTxtInfo1.text = UserCache.UserData.getInstance().AppTC03;
		_descriptTxtInfo2 = _srDescriptObj.transform.Find("Viewport/Content/Bg/ImgTitle01/TxtContent").GetComponent<Text>();
		_descriptTxtInfo2.text = UserCache.UserData.getInstance().AppTC04;
		_descriptTxtInfo3 = _srDescriptObj.transform.Find("Viewport/Content/Bg/ImgTitle02/TxtContent").GetComponent<Text>();
		_descriptTxtInfo3.text = UserCache.UserData.getInstance().AppTC05;
	}

	private void initTradeRecordPanel() {
		// Only looks up nodes; rows are created by updateTradeRecord once AppMain delivers the
		// record data.
		_srTradeRecordObj = _uiMainPanel.transform.Find ("SRTradeRecord").gameObject;
		_tradeRecordBtnBack = _srTradeRecordObj.transform.Find( "ImgTitle/BtnBack").GetComponent<Button>();
		_tradeRecordBtnBack.onClick.RemoveAllListeners ();
		_tradeRecordBtnBack.onClick.AddListener (onClickTradeRecordBack);

		_txtTradeRecordCoin = _srTradeRecordObj.transform.Find("Viewport/Content/Bg/TxtTotal/Text").GetComponent<Text>();
		_txtTradeRecordInfo = _srTradeRecordObj.transform.Find("Viewport/Content/Bg/TxtIntroduct/TxtContent").GetComponent<Text>();
		_txtTradeRecordInfo.text = UserCache.UserData.getInstance().AppTC02;
		_cellsObj = _srTradeRecordObj.transform.Find("Viewport/Content/Bg/Cells").gameObject;
		_imgTradeBottom = _srTradeRecordObj.transform.Find ("Viewport/Content/Bg/ImgBottom").GetComponent<Image> ();

		_tradeRecordContent = _srTradeRecordObj.transform.Find ("Viewport/Content").GetComponent<RectTransform> ();
		_tradeRecordViewPort = _srTradeRecordObj.transform.Find ("Viewport").GetComponent<RectTransform> ();
	}

	private void initInvitePanel() {
		// Count, total and code start empty and are filled by updateInviteCount and
		// updateInviteCode.
		_srInviteObj = _uiMainPanel.transform.Find ("SRInvite").gameObject;
		_inviteBtnBack = _srInviteObj.transform.Find("ImgTitle/BtnBack").GetComponent<Button>();
		_inviteBtnBack.onClick.RemoveAllListeners ();
		_inviteBtnBack.onClick.AddListener (onClickInviteBack);
		_inviteBtnCopy = _srInviteObj.transform.Find("Viewport/Content/Bg/BtnCopy").GetComponent<Button>();
		_inviteBtnCopy.onClick.RemoveAllListeners ();
		_inviteBtnCopy.onClick.AddListener (onClickInviteCopy);
		_inviteTxtCount = _srInviteObj.transform.Find("Viewport/Content/Bg/TxtInviteCount").GetComponent<Text>();
		_inviteTxtCount.text = string.Empty;
		_inviteTxtTotal = _srInviteObj.transform.Find("Viewport/Content/Bg/TxtTotalCount").GetComponent<Text>();
		_inviteTxtTotal.text = string.Empty;
		_inviteTxtCode = _srInviteObj.transform.Find("Viewport/Content/Bg/TxtInviteCode").GetComponent<Text>();
		_inviteTxtCode.text = string.Empty;
	}

	private void initTaskPanel() {
		// The six task buttons are BtnDaily0 to BtnDaily5; BtnDaily0 is the invite task and
		// carries its own title, content and status icons.
		_srTaskObj = _uiMainPanel.transform.Find ("SRTask").gameObject;
		_taskBtnBack = _srTaskObj.transform.Find("ImgTitle/BtnBack").GetComponent<Button>();
		_taskBtnBack.onClick.RemoveAllListeners ();
		_taskBtnBack.onClick.AddListener (onClickTaskBack);


		_taskBtnInvite = _srTaskObj.transform.Find("Viewport/Content/Bg/BtnDaily0").GetComponent<Button>();
		_taskBtnInvite.onClick.RemoveAllListeners ();
		_taskBtnInvite.onClick.AddListener (onClickTaskInvite);
		_taskTextInviteTotal = _taskBtnInvite.transform.Find ("TxtTitle").GetComponent<Text>();
		_taskTextInviteTotal.text = string.Empty;
		_taskTextInviteCode = _taskBtnInvite.transform.Find ("TxtContent").GetComponent<Text>();
		_taskTextInviteCode.text = string.Empty;

		_taskBtnDailyLogin = _srTaskObj.transform.Find("Viewport/Content/Bg/BtnDaily1").GetComponent<Button>();
		_taskBtnDailyLogin.onClick.RemoveAllListeners ();
		_taskBtnDailyLogin.onClick.AddListener (onClickTaskDailyLogin);

		_taskBtnShare = _srTaskObj.transform.Find("Viewport/Content/Bg/BtnDaily2").GetComponent<Button>();
		_taskBtnShare.onClick.RemoveAllListeners ();
		_taskBtnShare.onClick.AddListener (onClickTaskShare);

		_taskBtnStore = _srTaskObj.transform.Find("Viewport/Content/Bg/BtnDaily3").GetComponent<Button>();
		_taskBtnStore.onClick.RemoveAllListeners ();
		_taskBtnStore.onClick.AddListener (onClickTaskStore);

		_taskBtnExchange = _srTaskObj.transform.Find("Viewport/Content/Bg/BtnDaily4").GetComponent<Button>();
		_taskBtnExchange.onClick.RemoveAllListeners ();
		_taskBtnExchange.onClick.AddListener (onClickTaskExchange);

		_taskBtnShopping = _srTaskObj.transform.Find("Viewport/Content/Bg/BtnDaily5").GetComponent<Button>();
		_taskBtnShopping.onClick.RemoveAllListeners ();
		_taskBtnShopping.onClick.AddListener (onClickTaskShopping);

		_taskInviteGoingObj = _srTaskObj.transform.Find ("Viewport/Content/Bg/BtnDaily0/ImgIcon1").gameObject;
		_taskInviteOKObj = _srTaskObj.transform.Find ("Viewport/Content/Bg/BtnDaily0/ImgIcon2").gameObject;
	}
	private void initNickNamePanel() {
		// Both onValueChanged and onEndEdit write strNickName, so OK sends whatever the field last
		// held.
		_srNickName = _uiMainPanel.transform.Find ("SRNickName").gameObject;
		_nickNameBtnOK = _srNickName.transform.Find ("BtnOK").GetComponent<Button>();
		_nickNameBtnOK.onClick.RemoveAllListeners ();
		_nickNameBtnOK.onClick.AddListener (onClickNickNameOK);
		_nickNameBtnCancel = _srNickName.transform.Find ("BtnCancel").GetComponent<Button>();
		_nickNameBtnCancel.onClick.RemoveAllListeners ();
		_nickNameBtnCancel.onClick.AddListener (onClickNickNameCancel);
		_nickNameInput = _srNickName.transform.Find ("InputField").GetComponent<InputField>();
		_nickNameInput.onValueChanged.RemoveAllListeners ();
		_nickNameInput.onValueChanged.AddListener (onClickNickNameInputChanged);
		_nickNameInput.onEndEdit.RemoveAllListeners ();
		_nickNameInput.onEndEdit.AddListener (onClickNickNameInputEnd);
	}

    //----------创建新币----------//
	private void createNewCoin(int type, string did, string name, string count, Vector2 pos) {
        // Loads the prefab for the coin type, parents it to NewCoinPanel at pos with half its
        // prefab size, shows count, binds a click that passes did to onClickNewCoin, starts a
        // bobbing tween and records the icon in _dicCoin. COIN_TYPE_3 selects the luck prefab;
        // types 1 and 2 and any other value use the plain coin prefab. _dicCoin must already
        // exist, and since Dictionary.Add throws on an existing key, each did within a round must
        // be distinct. The name argument is not shown on the icon.
        if (null == _newCoinPanel)
		{
			Debuger.LogError("transform is null!");
		}
	
        //需要的类型
        string fileStr = "Prefabs/UISystem/UIMain/UICoin";
        if (type == MessageDefine.COIN_TYPE_1)
        {
            fileStr = "Prefabs/UISystem/UIMain/UICoin";
        }
        else if (type == MessageDefine.COIN_TYPE_2)
        {
            fileStr = "Prefabs/UISystem/UIMain/UICoin";
        }
        else if (type == MessageDefine.COIN_TYPE_3)
        {
            fileStr = "Prefabs/UISystem/UIMain/UICoinLuck";
        }
        // Resources.Load takes a path relative to a Resources folder, without the file extension.
        GameObject coinObj = UnityEngine.Object.Instantiate(Resources.Load(fileStr)) as GameObject;
        RectTransform coinRect = coinObj.GetComponent<RectTransform>();
        coinRect.SetParent(_newCoinPanel);
        coinRect.localScale = Vector3.one;
        coinRect.anchoredPosition = pos;
        // Halves both dimensions of the prefab size: for example, a 200 by 240 prefab becomes 100
        // by 120.
        coinRect.sizeDelta = new Vector2(coinRect.sizeDelta.x * 0.5f, coinRect.sizeDelta.y * 0.5f);
	
        Text txtCount = coinObj.transform.Find("TxtCount").GetComponent<Text>();
        txtCount.text = count;
        Button coinButton = coinObj.GetComponent<Button>();
        coinButton.onClick.RemoveAllListeners();
        // The lambda captures did, so each icon reports its own DID when clicked.
        coinButton.onClick.AddListener(() =>
        {
            onClickNewCoin(did);
        });
        // icon anim
        Image coinImg = coinObj.GetComponent<Image>();
        // Moves the image 10 units up over one second and back, forever; SetUpdate(true) makes it
        // ignore Time.timeScale and SetAutoKill(false) keeps it alive between loops, so it has to
        // be killed explicitly when the icon is removed.
        coinImg.rectTransform.DOBlendableMoveBy(new Vector3(0, 10, 0), 1.0f).SetUpdate(true).SetAutoKill(false).SetLoops(-1, LoopType.Yoyo);
		// dic coin
		_dicCoin.Add(did, coinObj);
	}
	private void removeNewCoinByDid(string did) {
		// Removes the coin from the cached list first, then destroys its icon if one is
		// registered; a DID with no icon only changes the cache.
		UserCache.UserData.getInstance().RemoveNewCoin (did);
		// ui
		GameObject coinObj = null;
		if (_dicCoin.TryGetValue (did, out coinObj)) {
			Button coinButton = coinObj.GetComponent<Button>();
			coinButton.onClick.RemoveAllListeners();
			// The icon's endless tween is killed with the coin.
			coinObj.transform.DOKill();
			// Destroy takes effect at the end of the frame, so the entry is dropped from _dicCoin
			// right away and the same DID can't be found again in the meantime.
			UnityEngine.Object.Destroy (coinObj);
			coinObj = null;
			_dicCoin.Remove (did);
		}
	}

	private void removeAllNewCoin() {
		// Returns early before the first updateNewCoin, while _dicCoin is still null.
		if (_dicCoin == null) {
			return;
		}

		// Iterates over a copy of the keys because removing from a Dictionary while enumerating it
		// throws. Unlike removeNewCoinByDid, this clears only the icons and leaves the cached coin
		// list untouched.
		foreach (string did in new List<string>(_dicCoin.Keys)) {
			GameObject coinObj = null;
			if (_dicCoin.TryGetValue (did, out coinObj)) {
				coinObj.transform.DOKill();
				UnityEngine.Object.Destroy (coinObj);
				coinObj = null;
				_dicCoin.Remove (did);
			}
		}
	}

	private void createEmptyNewCoin() {
		// Shows one full-size placeholder coin at the fixed position (560, 460) with a generating
		// message and its button disabled so it can't be clicked; it is stored under the key "0"
		// so the next removeAllNewCoin clears it.
		if (null == _newCoinPanel)
		{
			Debuger.LogError("transform is null!");
		}

		GameObject coinObj = UnityEngine.Object.Instantiate (Resources.Load ("Prefabs/UISystem/UIMain/UICoin")) as GameObject;
		RectTransform coinRect = coinObj.GetComponent<RectTransform>();
		coinRect.SetParent(_newCoinPanel);
		coinRect.localScale = Vector3.one;
		coinRect.anchoredPosition = new Vector2(560, 460);

		Text txtCount = coinObj.transform.Find ("TxtCount").GetComponent<Text>();
		txtCount.text = "正在生成中...";
		// The count text is moved below the icon, widened to 400 and enlarged so the longer
		// message fits in white.
		txtCount.rectTransform.anchoredPosition = new Vector2(21, -155);
		txtCount.rectTransform.sizeDelta = new Vector2(400, 50);
		txtCount.fontSize = 44;
		txtCount.color = Color.white;
		Button coinButton = coinObj.GetComponent<Button>();
		coinButton.enabled = false;
		// icon anim
		Image coinImg = coinObj.GetComponent<Image> ();
		// Same endless bobbing tween as the real coins; it is killed with the icon in
		// removeAllNewCoin.
		coinImg.rectTransform.DOBlendableMoveBy (new Vector3 (0, 10, 0), 1.0f).SetUpdate (true).SetAutoKill (false).SetLoops (-1, LoopType.Yoyo);

		// dic coin
		_dicCoin.Add ("0", coinObj);
	}

	// row 185
	private float createUIRecordCell(int index, int type, long timeStamp, string content) {
		// Instantiates one record row under Cells at a y of -400 minus 185 per index, so index 0
		// sits at -400 and index 2 at -770. Types other than RECORD_TYPE_1 and RECORD_TYPE_2 leave
		// the title empty. Returns the row's bottom edge, taking the anchored position as its
		// centre: a 170-high row at index 2 gives -770 - 85 = -855, which updateTradeRecord uses
		// to place what follows.
		string typeStr = string.Empty;
		if (type == MessageDefine.RECORD_TYPE_1) {
			typeStr = "日常领取";
		} else if (type == MessageDefine.RECORD_TYPE_2) {
			typeStr = "幸运金";
		}
		GameObject cellObj = UnityEngine.Object.Instantiate (Resources.Load ("Prefabs/UISystem/UIMain/UIRecordCell")) as GameObject;
		RectTransform cellRect = cellObj.GetComponent<RectTransform>();
		cellRect.SetParent(_cellsObj.transform);
		cellRect.localScale = Vector3.one;
		cellRect.anchoredPosition = new Vector2 (0, -400 - (index * 185));

		Text txtTitle = cellRect.Find ("TxtTitle").GetComponent<Text> ();
		txtTitle.text = typeStr;
		Text txtTime = cellRect.Find ("TxtTime").GetComponent<Text> ();
		// The raw timestamp is turned into display text by TimeUtil.NormalizeTimpstamp.
		txtTime.text = TimeUtil.NormalizeTimpstamp (timeStamp);
		Text txtContent = cellRect.Find ("TxtContent").GetComponent<Text> ();
		txtContent.text = content;

		return cellRect.anchoredPosition.y - (cellRect.sizeDelta.y * 0.5f);
	}
	private void removeAllUIRecordCells() {
		if (_cellsObj != null) {
			// Destroy only takes effect at the end of the frame, so childCount and GetChild(i)
			// stay stable while this loop walks every child.
			for (int i = 0; i < _cellsObj.transform.childCount; i++) {
				UnityEngine.Object.Destroy (_cellsObj.transform.GetChild(i).gameObject);
			}
		}
	}

	public void updateMyWorld() {
		// Refreshes every data-driven part of the lobby from UserCache in one pass; the rank lists
		// and trade records are left out because they take their data as arguments.
		updateShowCoin ();
		updateNewCoin ();
		updateUserIndex ();
		updateNickName ();
		updateNotice ();
		updateInviteCount ();
		updateInviteCode ();
		updateIntroduce ();
		updateOpition ();
		updateTask ();
	}

	public void updateShowCoin() {
        if (null != _txtCoin1)
        {
            _txtCoin1.text = UserCache.UserData.getInstance().ShowCoin1;
        }
        if (null != _txtCoin2)
        {
            _txtCoin2.text = UserCache.UserData.getInstance().ShowCoin2;
        }
	}

	public void updateNewCoin()
    {
        // Each call throws away the current icons, including a placeholder, and starts a fresh
        // round with a new dictionary.
        removeAllNewCoin();
		_dicCoin = new Dictionary<string, GameObject> ();

		// Filled through the ref argument below with positions for the coins to show.
		List<Vector2> listPos = new List<Vector2>();
		// set new coin
		List<NewCoin> newCoins = UserCache.UserData.getInstance().NewCoins;
        //区域均分算法
        float width = 241f;
        // Half of this 241 by 315 cell size, 120.5 by 157.5, is passed to getRandomPositionInSize
        // together with the panel size captured in initWorldPanel.
        float height = 315f;
        int num = 0;
        //按照顺序排序
        UserCache.UserData.getInstance().ReSortNewCoins();

        // Shows at most MaxShowCount coins: with 7 cached coins and a limit of 5, num is 5 and the
        // other 2 wait for a later round.
        if (newCoins.Count > 0)
        {
            //确定数量
            if (newCoins.Count <= AppConfig.NewCoinConfig.MaxShowCount)
            {
                num = newCoins.Count;
            }
            else
            {
                num = AppConfig.NewCoinConfig.MaxShowCount;
            }

            // 本轮新币列表剩余的币个数
            m_nCoinsRemainCount = num;
            // listPos must end up holding at least num entries, since the loop reads listPos[i]
            // for each coin shown.
            AppGlobal.getRandomPositionInSize(new Vector2(width * 0.5f, height * 0.5f), _newCoinPanelSize, ref listPos, num);
            for (int i = 0; i < num; ++i)
            {
                NewCoin newCoin = newCoins[i];
                createNewCoin(newCoin.type, newCoin.DID, newCoin.Name, newCoin.Count, listPos[i]);
            }
        }
        else
        {
            // 本轮新币列表剩余的币个数
            m_nCoinsRemainCount = 0;
            // With no coins the remaining count is 0 and only the placeholder is shown; it has no
            // click handler, so only another updateNewCoin call leaves this state.
            createEmptyNewCoin();
        }
    }
	public void updateWorldRank (List<RankCellData> _listWorld) {
		// A null list only logs and leaves the rows unchanged. At most ten rows are written,
		// matching the ten cells from initRankPanel; if fewer entries arrive, later rows keep what
		// they showed before. Ranks 1 to 3 show the ImgIndex badge with an empty number text, any
		// other rank hides the badge and prints the number, so RankIndex 7 shows 7.
		if (_listWorld == null) {
			Debuger.LogError ("UIMain UpdareWorldRank error, data list is null");
			return;
		}

		for (int i = 0; i < (_listWorld.Count < 10 ? _listWorld.Count : 10); i++) {
			RankCellData data = _listWorld [i];
			GameObject cell = _listWorldRankImgObj [i];
			Text txtNickName = cell.transform.Find ("TxtNickName").GetComponent<Text> ();
			txtNickName.text = data.NickName;
			Text txtCoin1 = cell.transform.Find ("TxtCoin1").GetComponent<Text> ();
			txtCoin1.text = data.CountCoin1;
			Text txtCoin2 = cell.transform.Find ("TxtCoin2").GetComponent<Text> ();
			txtCoin2.text = data.CountCoin2;
			Text txtCoin3 = cell.transform.Find ("TxtCoin3").GetComponent<Text> ();
			txtCoin3.text = data.CountCoin3;
			// index
			Text txtIndex = cell.transform.Find ("TxtIndex").GetComponent<Text> ();
			txtIndex.text = string.Empty;
			if (data.RankIndex == 1 || data.RankIndex == 2 || data.RankIndex == 3) {
				GameObject imgObj = cell.transform.Find ("ImgIndex").gameObject;
				if (imgObj != null) {
					imgObj.SetActive (true);
				}
			} else {
				// Find returns null when a cell has no ImgIndex child, so reading gameObject would
				// throw; the catch ignores that and the rank number is still written below.
				try {
					GameObject imgObj = cell.transform.Find ("ImgIndex").gameObject;
					if (imgObj != null) {
						imgObj.SetActive (false);
					}
				} catch (System.Exception)
				{
				}

				txtIndex.text = data.RankIndex.ToString();
			}
		}
	}
	public void updateFriendRank (List<RankCellData> _listFriend) {
		// Same rules as updateWorldRank (null check, ten-row cap, badge for ranks 1 to 3), applied
		// to the friend cells.
		if (_listFriend == null) {
			Debuger.LogError ("UIMain UpdareFriendRank error, data list is null");
			return;
		}

		for (int i = 0; i < (_listFriend.Count < 10 ? _listFriend.Count : 10); i++) {
			RankCellData data = _listFriend [i];
			GameObject cell = _listFriendRankImgObj [i];
			Text txtNickName = cell.transform.Find ("TxtNickName").GetComponent<Text> ();
			txtNickName.text = data.NickName;
			Text txtCoin1 = cell.transform.Find ("TxtCoin1").GetComponent<Text> ();
			txtCoin1.text = data.CountCoin1;
			Text txtCoin2 = cell.transform.Find ("TxtCoin2").GetComponent<Text> ();
			txtCoin2.text = data.CountCoin2;
			Text txtCoin3 = cell.transform.Find ("TxtCoin3").GetComponent<Text> ();
			txtCoin3.text = data.CountCoin3;
			// index
			Text txtIndex = cell.transform.Find ("TxtIndex").GetComponent<Text> ();
			txtIndex.text = string.Empty;
			if (data.RankIndex == 1 || data.RankIndex == 2 || data.RankIndex == 3) {
				GameObject imgObj = cell.transform.Find ("ImgIndex").gameObject;
				if (imgObj != null) {
					imgObj.SetActive (true);
				}
			} else {
				try {
					GameObject imgObj = cell.transform.Find ("ImgIndex").gameObject;
					if (imgObj != null) {
						imgObj.SetActive (false);
					}
				} catch (System.Exception)
				{
				}

				txtIndex.text = data.RankIndex.ToString();
			}
		}
	}
	public void updateUserIndex() {
		// Wraps the cached Index in the resident-number sentence; the text node is looked up on
		// every call instead of being kept in a field.
		string index = UserCache.UserData.getInstance().Index;
		index = "您是品牌星球第" + index + "位居民";
		Text txtIndex = _srMineObj.transform.Find ("Viewport/Content/Bg/TxtIndex").GetComponent<Text> ();
		txtIndex.text = index;
	}
	public void updateNickName() {
		_mineTxtNickName.text = UserCache.UserData.getInstance().NickName;
	}
    // 更新交易记录
	public void updateTradeRecord(MyTradeRecord myTradeRecord) {
		// Rebuilds the record list: old rows are destroyed, the total is shown, and rows are laid
		// out top to bottom. The scroll content is then sized either to the viewport, when
		// everything fits, or to a height that reaches past the lowest element. myTradeRecord and
		// its RecordList must not be null.
		removeAllUIRecordCells ();
		_txtTradeRecordCoin.text = myTradeRecord.Total;
		if (myTradeRecord.RecordList.Count <= 0) {
			Debuger.Log ("没有交易记录");

			Debuger.Log ("1 |||||||||||||| " + _tradeRecordContent.sizeDelta.ToString ("f3"));
			Debuger.Log ("2 |||||||||||||| " + _tradeRecordContent.anchoredPosition.ToString ("f3"));

			// adjust content size
			_tradeRecordContent.sizeDelta = new Vector2 (_tradeRecordViewPort.sizeDelta.x, _tradeRecordViewPort.sizeDelta.y);
			// Anchors the content at plus half its own height, so a content height of 960 gives a
			// y of 480.
			_tradeRecordContent.anchoredPosition = new Vector2 (0, _tradeRecordContent.sizeDelta.y * 0.5f);
			// adjust bottom icon
			_imgTradeBottom.rectTransform.anchoredPosition = new Vector2 (0, -540);
			// The bottom marker is parked at -540 and hidden when there is nothing to mark.
			_imgTradeBottom.enabled = false;
		} else {
			float posY = 0.0f;
			for (int i = 0; i < myTradeRecord.RecordList.Count; i++) {
				RecordCellData recordCellData = myTradeRecord.RecordList [i];
				// Only the value from the last row is kept, so posY ends as the bottom edge of the
				// lowest row.
				posY = createUIRecordCell (i, recordCellData.Type, recordCellData.TimeStamp, recordCellData.Content);
			}
			// adjust bottom tip
			_imgTradeBottom.rectTransform.anchoredPosition = new Vector2(0, posY - _imgTradeBottom.rectTransform.sizeDelta.y * 0.5f); 
			// The marker sits directly under the last row, its centre half its height below posY.
			_imgTradeBottom.enabled = true;
			// posY now marks the bottom of the marker, the lowest point of the list.
			posY -= _imgTradeBottom.rectTransform.sizeDelta.y;
			// 960 - 134 = 826
			if (posY >= -826) {
				// adjust content size
				_tradeRecordContent.sizeDelta = new Vector2 (_tradeRecordViewPort.sizeDelta.x, _tradeRecordViewPort.sizeDelta.y);
				// Everything fits, so the content takes the viewport size, as in the empty case.
				_tradeRecordContent.anchoredPosition = new Vector2 (0, _tradeRecordContent.sizeDelta.y * 0.5f);
			} else {
				// Content grows to the lowest point plus 960. Example: five rows of height 170 end
				// at -1140 - 85 = -1225; a 60-high marker moves posY to -1285, so the height is
				// 2245 and the content is anchored at -1122.5.
				float height = - posY + 960;
				// adjust content size
				_tradeRecordContent.sizeDelta = new Vector2 (_tradeRecordViewPort.sizeDelta.x, height);
				_tradeRecordContent.anchoredPosition = new Vector2 (0, - _tradeRecordContent.sizeDelta.y * 0.5f);
			}
		}
	}

	private void updateNotice() {
		// Sizes the text to one font size per character, starts it at the right edge of the mask
		// and scrolls it left at 50 units per second until it has fully passed the left edge, then
		// pauses 2 seconds and repeats forever. For 20 characters at font size 30 the width is 600
		// and one pass takes 12 seconds.
		_txtNotice.text = UserCache.UserData.getInstance().Notice;
		// 设置文本长度
		_txtNotice.rectTransform.sizeDelta = new Vector2 (_txtNotice.text.Length * _txtNotice.fontSize, _txtNotice.fontSize);
		// 设置一开始的文本位置
		_txtNotice.rectTransform.anchoredPosition = new Vector2(_maskNotice.rectTransform.sizeDelta.x, 0);

		// 设置匀速移动所需要的时间
		float speed = 50;
		float duration = _txtNotice.rectTransform.sizeDelta.x / speed;
		// loop
		if (seqNotice != null) {
			// Kill(true) completes the old sequence before killing it, so only one scroll ever
			// runs on the text.
			seqNotice.Kill(true);
			seqNotice = null;
		}
		// Ends at minus the text width; the start value is the position set above.
		Tweener scroll = _txtNotice.rectTransform.DOAnchorPosX(_txtNotice.rectTransform.sizeDelta.x * -1, duration).SetEase(Ease.Linear);
		seqNotice = DOTween.Sequence()
			.Append(scroll)
				.AppendInterval(2)
				.SetLoops(-1);
	}
	public void updateInviteCount() {
		// Both texts are rebuilt from InviteCount and InviteTotal on every call.
		_inviteTxtCount.text = "剩余邀请次数" + UserCache.UserData.getInstance().InviteCount.ToString () + "次";
		_inviteTxtTotal.text = "总共可邀请" + UserCache.UserData.getInstance().InviteTotal.ToString () + "位好友加入品牌星球，每邀请一位好友注册并实名后，您将获得10能量值的奖励。";
	}
	public void updateInviteCode() {
		_inviteTxtCode.text = UserCache.UserData.getInstance().InviteCode;
	}
	public void updateTask() {
		_taskTextInviteTotal.text = "邀请" + UserCache.UserData.getInstance().InviteTotal + "名好友";
		_taskTextInviteCode.text = "激活码" + UserCache.UserData.getInstance().InviteCode;

		// Zero or fewer remaining invites switches the invite task to its OK icon; otherwise the
		// in-progress icon shows.
		if (UserCache.UserData.getInstance().InviteCount <= 0) {
			_taskInviteOKObj.SetActive (true);
			_taskInviteGoingObj.SetActive (false);
		} else {
			_taskInviteOKObj.SetActive (false);
			_taskInviteGoingObj.SetActive (true);
		}
	}
	public void updateOpition() {
		_opitionTxtConact.text = UserCache.UserData.getInstance().AppConnact;
	}
	public void updateIntroduce() {
		_introduceTxtTotal.text = UserCache.UserData.getInstance().AppTotalOut;
		_introduceTxtYesterday.text = UserCache.UserData.getInstance().AppYesterdayOut;
	}

	private void openWorldRankPanel() {
		// Shows the world rank rows and swaps the tab pair so the world label replaces its button
		// and the friend button is offered; openFriendRankPanel does the reverse.
		if (_rankWorldPanelObj != null) {
			_rankWorldPanelObj.SetActive (true);
		}
		if (_rankFriendPanelObj != null) {
			_rankFriendPanelObj.SetActive (false);
		}
		_txtWorldRankObj.SetActive (true);
		_btnWorldRankObj.SetActive (false);
		_txtFriendRankObj.SetActive (false);
		_btnFriendRankObj.SetActive (true);
	}
	private void openFriendRankPanel() {
		if (_rankWorldPanelObj != null) {
			_rankWorldPanelObj.SetActive (false);
		}
		if (_rankFriendPanelObj != null) {
			_rankFriendPanelObj.SetActive (true);
		}
		_txtWorldRankObj.SetActive (false);
		_btnWorldRankObj.SetActive (true);
		_txtFriendRankObj.SetActive (true);
		_btnFriendRankObj.SetActive (false);
	}

	private void openWorld() {
		// The two tab pairs, the two page objects and a white status bar are switched together;
		// openMine does the mirror image.
		_btnToMineObj.SetActive(true);
		_btnIsMineObj.SetActive(false);
		_btnToWorldObj.SetActive(false);
		_btnIsWorldObj.SetActive(true);
		_srWorldObj.SetActive( true);
		_srMineObj.SetActive (false);
        SDKManager.getInstance().SetStatusBar(Color.white);
    }
	private void openMine() {
		_btnToMineObj.SetActive(false);
		_btnIsMineObj.SetActive(true);
		_btnToWorldObj.SetActive(true);
		_btnIsWorldObj.SetActive(false);
		_srWorldObj.SetActive ( false);
		_srMineObj.SetActive( true);
        SDKManager.getInstance().SetStatusBar(Color.white);
    }
	private void openOpition() {
		// Each full-screen sub-panel sets a black status bar on open, and its close method sets
		// white again unless the first-close flag is passed, in which case it only hides the
		// panel.
		_srOpitionObj.SetActive (true);
        SDKManager.getInstance().SetStatusBar(Color.black);
    }
	private void closeOpition(bool isFirst = false) {
		_srOpitionObj.SetActive (false);
        if (!isFirst)
        {
            SDKManager.getInstance().SetStatusBar(Color.white);
        }
    }
	private void openIntroduce () {
		_srIntroduceObj.SetActive (true);
        SDKManager.getInstance().SetStatusBar(Color.black);
    }
	private void closeIntroduce (bool isFrist = false) {
		_srIntroduceObj.SetActive (false);
        if (!isFrist)
        {
            SDKManager.getInstance().SetStatusBar(Color.white);
        }
    }
	private void openDescript () {
		_srDescriptObj.SetActive (true);
        SDKManager.getInstance().SetStatusBar(Color.black);
    }
	private void closeDescript (bool isFrist = false) {
		_srDescriptObj.SetActive (false);
        if (!isFrist)
        {
            SDKManager.getInstance().SetStatusBar(Color.white);
        }
    }
	private void openTradeRecord () {
		_srTradeRecordObj.SetActive (true);
		// Blanks the old total before asking AppMain for fresh records; the reply is expected to
		// arrive through updateTradeRecord.
		if (_txtTradeRecordCoin != null) {
			_txtTradeRecordCoin.text = string.Empty;
		}

		AppMain.instance.OnClickOpenTradeRecord ();
        SDKManager.getInstance().SetStatusBar(Color.black);
    }
	private void closeTradeRecord (bool isFirst = false) {
		_srTradeRecordObj.SetActive (false);
        if (!isFirst)
        {
            SDKManager.getInstance().SetStatusBar(Color.white);
        }
    }
	private void openInvite (int inviteType) {
		m_nInviteType = inviteType;
		_srInviteObj.SetActive (true);
        SDKManager.getInstance().SetStatusBar(Color.black);
    }
	private void closeInvite (bool isFrist = false) {
		_srInviteObj.SetActive (false);
        if (!isFrist)
        {
            // Opened from the task panel (type 2), the panel underneath is still the task panel,
            // so the black status bar stays; opened from the world page it goes back to white.
            if (m_nInviteType == 2)
            {
                SDKManager.getInstance().SetStatusBar(Color.black);
            }
            else
            {
                SDKManager.getInstance().SetStatusBar(Color.white);
            }
        }
	}

	private void openTask () {
		_srTaskObj.SetActive (true);
        SDKManager.getInstance().SetStatusBar(Color.black);
    }
	private void closeTask (bool isFrist = false) {
		_srTaskObj.SetActive (false);
        if (!isFrist)
        {
            SDKManager.getInstance().SetStatusBar(Color.white);
        }
    }
	private void openNickName () {
		// The nickname dialog leaves the status bar unchanged.
		_srNickName.SetActive (true);
	}
	private void closeNickName () {
		_srNickName.SetActive (false);
		// Clearing the input on every close makes each opening start empty.
		_nickNameInput.text = string.Empty;
	}


    // ------------------------------ CB ------------------------------ //
    // new coin cb
    private void onClickNewCoin (string did) {
        // Plays the click sound, drops the coin from cache and screen, asks AppMain to claim it,
        // then counts down the round. When the count reaches zero, for example after the fifth
        // click in a round of five, updateNewCoin starts a new round from whatever remains in the
        // cache.
        AppAudio.AudioMgr.getInstance().playEffect("Audio/click");
		// remove
		removeNewCoinByDid (did);
		// send req
		AppMain.instance.OnClickNewCoin (did);

		// 什么时候开始重新刷新各组新币
		m_nCoinsRemainCount--;
		Debuger.Log ("这一轮剩余待拾取的新币子 " + m_nCoinsRemainCount);
		if (m_nCoinsRemainCount <= 0) {
			updateNewCoin ();
		}
	}
	// baseBtn cbs
	private void onClickToWorldCB () {
        openWorld ();
	}

	private void onClickToMineCB () {
        openMine ();
	}

	private void onClickIsWorldCB () {
        // Pressing the tab of the page already shown asks AppMain to reload the world data instead
        // of switching pages.
        AppMain.instance.OnClickRequestWorldInfo ();
	}

	private void onClickIsMineCB () {
        AppMain.instance.OnClickRequestWorldInfo ();
	}
	// rank cbs
	private void onClickWorldRank () {
        openWorldRankPanel ();
	}

	/// <summary>
	/// The friend tab only shows a notice dialog; it doesn't switch to the friend rank panel.
	/// </summary>
	private void onClickFriendRank () {
        // dialog
        UICommon.getInstance().createDialog("即将开放好友系统，敬请期待！", null, "default");
	}
	// opition cbs
	private void onClickOpition () {
        openOpition ();
	}
	private void onClickOpitionBack () {
        closeOpition ();
	}
	private void onClickOpitionLogOut () {
        AppMain.instance.OnClickLogOut ();
	}
    // introduce cbs
    private void onClickIntroduce()
    {
        openIntroduce();
    }
	private void onClickIntroduceBack () {
        closeIntroduce ();
	}

	private void onClickDescript () {
        openDescript ();
    }
	private void onClickDescriptBack () {
        closeDescript ();
	}

	private void onClickTradeRecord () {
        openTradeRecord ();
	}
	private void onClickTradeRecordBack () {
        closeTradeRecord ();
	}

	private void onClickInvite () {
        // Type 1 marks the world-page entry; see closeInvite for how it is used.
        openInvite (1);
	}
	private void onClickInviteBack () {
        closeInvite ();
	}
	private void onClickInviteCopy () {
        // InviteContent is used as a format string: {0} receives the nickname and {1} the invite
        // code. The result goes to the clipboard through SDKManager, and a short confirmation
        // dialog follows.
        string shareText = string.Format (UserCache.UserData.getInstance().InviteContent, UserCache.UserData.getInstance().NickName, UserCache.UserData.getInstance().InviteCode);
		SDKManager.getInstance ().SetClipBoard (shareText);


		UICommon.getInstance ().createAutoDialog ("复制成功", Define.CommonPanelType.ClipBoard);
	}

	private void onClickTask () {
        openTask ();
	}
	private void onClickTaskBack () {
        closeTask ();
	}
	private void onClickTaskInvite () {
        // Type 2 marks that the invite panel sits on top of the task panel.
        openInvite (2);
	}
	private void onClickTaskDailyLogin () {
        // The daily login task only shows an explanatory dialog.
        UICommon.getInstance().createDialog("每日登陆品牌星球APP，自动获取2能量", null, "default");
	}
	private void onClickTaskShare () {
    }
	private void onClickTaskExchange () {
    }
	private void onClickTaskStore () {
    }
	private void onClickTaskShopping () {
    }
	private void onClickNickName () {
        openNickName ();
	}
	private void onClickNickNameOK () {
        // Sends the last text captured by the input callbacks, then closes, which also clears the
        // field.
        AppMain.instance.OnClickNickNameOK (strNickName);
		closeNickName ();
	}
	private void onClickNickNameCancel () {
        closeNickName ();
	}
	private void onClickNickNameInputChanged (string content) {
		// Every keystroke overwrites strNickName; onEndEdit stores the final value again.
		strNickName = content;
		Debuger.Log ("昵称输入Changed:::  " + content);
	}
	private void onClickNickNameInputEnd (string content) {
		strNickName = content;
		Debuger.Log ("昵称输入Ended:::  " + content);
	}

	//=============================

	public void clear() {
		// Tears down the lobby: removes button and input listeners, destroys coin icons and their
		// tweens, kills the notice sequence, drops the rank cell lists and finally destroys
		// MainPanel through the UI manager. After this the widget fields point at destroyed
		// objects, so no update method should be called on this instance.
		_btnToWorld.onClick.RemoveAllListeners ();
		_btnWorldRank.onClick.RemoveAllListeners ();
		_btnFriendRank.onClick.RemoveAllListeners ();

		_btnToMine.onClick.RemoveAllListeners ();
		_btnOpition.onClick.RemoveAllListeners ();
		_opitionBtnBack.onClick.RemoveAllListeners ();
		_opitionLogOut.onClick.RemoveAllListeners ();
		_btnIntoduce.onClick.RemoveAllListeners ();
		_introduceBtnBack.onClick.RemoveAllListeners ();
		_btnDescript.onClick.RemoveAllListeners ();
		_descriptBtnBack.onClick.RemoveAllListeners ();
		_btnTradeRecord.onClick.RemoveAllListeners ();
		_tradeRecordBtnBack.onClick.RemoveAllListeners ();
		_btnInvite.onClick.RemoveAllListeners ();
		_inviteBtnBack.onClick.RemoveAllListeners ();
		_inviteBtnCopy.onClick.RemoveAllListeners ();
		_btnTask.onClick.RemoveAllListeners ();
		_btnSpeedUp.onClick.RemoveAllListeners ();
		_taskBtnBack.onClick.RemoveAllListeners ();
		_taskBtnInvite.onClick.RemoveAllListeners ();
		_taskBtnDailyLogin.onClick.RemoveAllListeners ();
		_taskBtnShare.onClick.RemoveAllListeners ();
		_taskBtnStore.onClick.RemoveAllListeners ();
		_taskBtnExchange.onClick.RemoveAllListeners ();
		_taskBtnShopping.onClick.RemoveAllListeners ();
		_nickNameBtnOK.onClick.RemoveAllListeners ();
		_nickNameBtnCancel.onClick.RemoveAllListeners ();
		_nickNameInput.onValueChanged.RemoveAllListeners ();
		_nickNameInput.onEndEdit.RemoveAllListeners ();

		// Coin icons are removed before the panel is destroyed, so their endless tweens are killed
		// while their transforms still exist.
		removeAllNewCoin ();

		if (seqNotice != null) {
			// Here the sequence is killed without being completed first.
			seqNotice.Kill();
			seqNotice = null;
		}

		if (_listWorldRankImgObj != null) {
			_listWorldRankImgObj.Clear ();
			_listWorldRankImgObj.TrimExcess ();
			_listWorldRankImgObj = null;
		}

		if (_listFriendRankImgObj != null) {
			_listFriendRankImgObj.Clear ();
			_listFriendRankImgObj.TrimExcess ();
			_listFriendRankImgObj = null;
		}


		Appdelegete.getInstance()._uiMgr.DestroyPanel(Define.PanelName.MainPanel);
	}


}
