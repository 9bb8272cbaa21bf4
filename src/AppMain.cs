/*
 * Acts as the application's main controller: it fetches remote configuration over HTTP, opens a
 * websocket connection, walks the user through the login and registration screens, and keeps the
 * connection alive with a heartbeat. Start calls requestCDN, and httpCallBack either blocks the
 * app with an update prompt or stores the server address and texts before calling initNetWork.
 * After onConnected, user actions call request* methods, which build a packet with MessageBuilder
 * (a test packet when AppConfig.Config.isDebug is set) and send it. receiveCallBack then switches
 * on MsgId and MsgCode to cache data in UserData, save or clear login data, and create the next
 * screen. Update runs the heartbeat state machine once per frame, and m_nState tells onClosed
 * whether to return to the cover screen before reconnecting.
 */
using UnityEngine;
using AppNet.Interface;

/// <summary>
/// Registered with NetWorkManager as a listener in initNetWork, so server packets reach this object
/// only after the CDN configuration has been applied.
/// </summary>
public class AppMain : MonoBehaviour, INetListener
{
	/// <summary>
	/// Connection intent read by onClosed: IDLE ignores a close, REQUEST_LOGOUT goes back to the
	/// cover screen and reconnects, and NET_DISCONNECT reconnects while keeping the current screen.
	/// </summary>
	private const int STATE_IDLE = 0;
	private const int STATE_REQUEST_LOGOUT = 1;
	private const int STATE_NET_DISCONNECT = 2;

	/// <summary>
	/// Heartbeat states: REC means a reply arrived and the counter runs toward the next send; WAIT
	/// means a beat was sent and the counter runs toward a timeout; SEND sends on the next Update;
	/// IDLE keeps the counter at zero.
	/// </summary>
	private const int HEARTBEAT_REC = 0;
	private const int HEARTBEAT_WAIT = 1;
	private const int HEARTBEAT_SEND = 2;
	private const int HEARTBEAT_IDLE = 3;
	/// <summary>
	/// Measured in seconds and converted to Update calls by multiplying by AppConfig.Config.Fps, so
	/// at an Fps of 30 both the resend delay and the timeout are 900 frames.
	/// </summary>
	private const int HEARTBEAT_INTERVAL_LENGTH = 30;

	/// <summary>
	/// Static handle assigned in Awake; if several AppMain components awaken, the last one assigned
	/// is kept.
	/// </summary>
	public static AppMain instance;
	/// <summary>
	/// Screen objects. Each create* method calls clearAllUICover first, so after any create call
	/// only one of these fields is non-null. onConnected uses which one is set to decide whether to
	/// log in again.
	/// </summary>
	private UICover uiCover;
	private UIVerifyPhone uiVerifyPhone;
	private UIVerifyCode uiVerifyCode;
	private UIVerifyIdentity uiIdentity;
	private UIVerifyInviteCode uiInviteCode;
	private UINickName uiNickName;
	private UIMain uiMain;
	/// <summary>
	/// Holds one of the STATE_* values; it is set just before the connection is closed on purpose
	/// and reset to STATE_IDLE in onClosed.
	/// </summary>
	private int m_nState = 0;

	public AppMain ()
	{

	}

	void Awake ()
	{
		instance = this;
		// Called only for its side effect, so the user cache is touched before any callback writes
		// to it; the return value is discarded.
		UserCache.UserData.getInstance ();
	}

	void Start () 
	{
		// The websocket is not opened here, because the server address and port arrive in the HTTP
		// reply handled by httpCallBack.
		requestCDN();
	}

	/// <summary>
	/// Starts IDLE so that no heartbeat is sent or timed before the first onConnected calls
	/// openHeartBeat.
	/// </summary>
	private int m_nHeartBeatState = HEARTBEAT_IDLE;
	private int m_nHeartBeatInterval = 0;
	/// <summary>
	/// Runs once per frame. SEND sends a beat and moves to WAIT. A HeartBeat_s2c reply moves WAIT
	/// to REC and resets the counter. REC counts to the interval, sends again and returns to WAIT.
	/// If WAIT reaches the limit with no reply, the heartbeat stops and the connection is closed so
	/// that onClosed can reconnect.
	/// </summary>
	void Update () 
	{
		switch(m_nHeartBeatState)
		{
		case HEARTBEAT_IDLE:
		{
			m_nHeartBeatInterval = 0;
		}
		break;
		case HEARTBEAT_SEND:
		{
			requestHeartBeat();
			m_nHeartBeatInterval = 0;
			m_nHeartBeatState = HEARTBEAT_WAIT;
		}
		break;
		case HEARTBEAT_REC:
		{
			m_nHeartBeatInterval++;
			// In REC the next beat is sent only after a full interval, so beats go out at most
			// once per interval.
			if(m_nHeartBeatInterval >= HEARTBEAT_INTERVAL_LENGTH*AppConfig.Config.Fps)
			{
				m_nHeartBeatInterval = 0;
				// The state changes to WAIT with the counter at zero, so the timeout is counted
				// from this send.
				m_nHeartBeatState = HEARTBEAT_WAIT;
				requestHeartBeat();
			}
		}
		break;
		case HEARTBEAT_WAIT:
		{
			m_nHeartBeatInterval++;
			// WAIT reaching the limit means no reply came within the interval, for example 900
			// frames at 30 Fps.
			if(m_nHeartBeatInterval >= HEARTBEAT_INTERVAL_LENGTH*AppConfig.Config.Fps)
			{
				Debuger.Log("心跳没有收到");
				closeHeartBeat();
				// This is assigned before close() so that onClosed, when it runs for this close,
				// sees NET_DISCONNECT and reconnects instead of ignoring the close.
				m_nState = STATE_NET_DISCONNECT;
				AppNet.Manager.NetWorkManager.getInstance().close();
			}
		}
		break;
		default:
			Debuger.Log("Error HeartBeatState error!");
		break;
		}
	}

	#region UICover

	/// <summary>
	/// Shows the entry screen after clearing every other screen. It is reached from the back
	/// buttons, a logout-triggered close, and several login replies.
	/// </summary>
	private void createUICover ()
	{
		/// <0> 清理界面
		clearAllUICover();

		/// <1> 生成界面
		uiCover = new UICover ();
		AppSDK.SDKManager.getInstance().SetStatusBar(Color.white);
	}

	/// <summary>
	/// Does nothing when no cover exists, so clearAllUICover can call it at any time.
	/// </summary>
	public void clearUICover ()
	{
		if (uiCover != null) {
			uiCover.clear ();
			uiCover = null;
			Debuger.Log ("清理uiCover");
		}
	}
	
	/// <summary>
	/// Login moves on to phone entry; no request is sent until a phone number is submitted.
	/// </summary>
	public void OnClickLogin ()
	{
		createUIVerifyPhone();
	}

	#endregion

	#region UIVerifyPhone

	/// <summary>
	/// Replaces any open screen with phone number entry.
	/// </summary>
	private void createUIVerifyPhone ()
	{
		clearAllUICover();
		uiVerifyPhone = new UIVerifyPhone ();
		AppSDK.SDKManager.getInstance().SetStatusBar(Color.white);
	}

	/// <summary>
	/// Does nothing when the screen is already gone; the other clear* methods behave the same way.
	/// </summary>
	private void clearUIVerifyPhone ()
	{
		if (uiVerifyPhone != null) {
			uiVerifyPhone.clear ();
			uiVerifyPhone = null;
			Debuger.Log ("清理uiVerifyPhone");		
		}
	}

	/// <summary>
	/// Back returns to the cover screen and discards the phone entry screen.
	/// </summary>
	public void OnClickVerifyPhoneBack ()
	{
		Debuger.Log("验证手机返回");
		createUICover();
	}

	/// <summary>
	/// The loading dialog stays open until the ReqVerifyCode_s2c handler closes it.
	/// </summary>
	public void OnClickVerifyPhoneNext (string phone)
	{
		Debuger.Log ("输入手机完成，下一步");
		AppCommonUI.UICommon.getInstance().openDialogLoading();
		requestVerifyCode(phone);
	}

	#endregion

	#region UIVerifyCode

	/// <summary>
	/// The code entered is sent for checking; the CheckVerifyCode_s2c handler picks the next
	/// screen.
	/// </summary>
	public void OnInputVerifyCodeFinish(string content)
	{
		Debuger.Log("输入验证码完毕");
		AppCommonUI.UICommon.getInstance().openDialogLoading();
		requestCheckVerifyCode(content);
	}

	/// <summary>
	/// Receives the phone number so the screen can show which number the code was sent to.
	/// </summary>
	private void createUIVerifyCode(string cellNum)
	{
		clearAllUICover();
		uiVerifyCode = new UIVerifyCode(cellNum);
		AppSDK.SDKManager.getInstance().SetStatusBar(Color.white);
	}

	/// <summary>
	/// Back goes straight to the cover screen, not to phone entry.
	/// </summary>
	public void OnClickVerifyCodeBack ()
	{
		createUICover();
	}

	private void clearUIVerifyCode ()
	{
		if (uiVerifyCode != null) {
			uiVerifyCode.clear ();
			uiVerifyCode = null;
			Debuger.Log ("清理uiVerifyCode");		
		}
	}
	
	#endregion

	#region UIIdentity
	/// <summary>
	/// Reads the phone number from UserData, which was set either by requestVerifyCode or from the
	/// saved login in onConnected.
	/// </summary>
	private void createUIIdentity()
	{
		clearAllUICover();
		uiIdentity = new UIVerifyIdentity(UserCache.UserData.getInstance().CellNum);
		AppSDK.SDKManager.getInstance().SetStatusBar(Color.white);
	}

	private void clearUIIdentity ()
	{
		if (uiIdentity != null) {
			uiIdentity.clear ();
			uiIdentity = null;
			Debuger.Log ("uiIdentity");
		}
	}

	/// <summary>
	/// Sends the name and identity number; the CheckIdentity_s2c handler either moves on to invite
	/// code entry or shows an error dialog.
	/// </summary>
	public void OnClickVerifyFinish(string name, string identity)
	{
		Debuger.Log("验证身份证完毕");
		AppCommonUI.UICommon.getInstance().openDialogLoading();
		requestCheckIdentity(name, identity);
	}

	/// <summary>
	/// Same pattern as createUIIdentity: the phone number is taken from UserData.
	/// </summary>
	private void createUIInviteCode()
	{
		clearAllUICover();
		uiInviteCode = new UIVerifyInviteCode(UserCache.UserData.getInstance().CellNum);
		AppSDK.SDKManager.getInstance().SetStatusBar(Color.white);
	}

	private void clearUIInviteCode()
	{
		if(uiInviteCode != null)
		{
			uiInviteCode.clear();
			uiInviteCode = null;
			Debuger.Log("uiInviteCode");
		}
	}

	/// <summary>
	/// The entered invite code is sent through the same request that skipping uses.
	/// </summary>
	public void OnClickInviteCodeFinish(string inviteCode)
	{
		AppCommonUI.UICommon.getInstance().openDialogLoading();
		requestCheckInviteCode(inviteCode);
	}
	#endregion

	#region UIInviteCode

	/// <summary>
	/// Skipping sends string.Empty as the invite code, and the reply goes through the same
	/// CheckInviteCode_s2c handler.
	/// </summary>
	public void OnClickInviteCodePass()
	{
		AppCommonUI.UICommon.getInstance().openDialogLoading();
		requestCheckInviteCode(string.Empty);
	}

	#endregion


	#region UINickName

	/// <summary>
	/// Unlike the earlier screens, this one leaves the status bar colour as it is.
	/// </summary>
	private void createUINickNameSet()
	{
		clearAllUICover();
		uiNickName = new UINickName();
	}

	private void clearUINickNameSet()
	{
		if(uiNickName != null)
		{
			uiNickName.clear();
			uiNickName = null;
			Debuger.Log("清理uiNickName");
		}
	}

	/// <summary>
	/// The loading dialog opened here is not closed by SetNickName_s2c; it stays open through
	/// requestMyWorld until the RankList_s2c handler closes it.
	/// </summary>
	public void OnClickNickNameConfirm(string nickName)
	{
		Debuger.Log("昵称设置完成等待服务器验证");
		requestSetNickName(nickName);
		AppCommonUI.UICommon.getInstance().openDialogLoading();
	}

	/// <summary>
	/// Skipping sends string.Empty as the nickname and then follows the same reply path as a
	/// confirmed name.
	/// </summary>
	public void OnClickNickNamePass()
	{
		Debuger.Log("跳过设置昵称");
		requestSetNickName(string.Empty);

		AppCommonUI.UICommon.getInstance().openDialogLoading();
	}

	#endregion

	#region UIMain
	
	/// <summary>
	/// Main screen creation happens only from the MyWorldInfo_s2c handler, and only when no main
	/// screen exists yet.
	/// </summary>
	private void createUIMain()
	{
		clearAllUICover();
		uiMain = new UIMain();
	}

	/// <summary>
	/// Refreshes world data; the reply updates the existing main screen and then requests the rank
	/// lists.
	/// </summary>
	public void OnClickRequestWorldInfo()
	{
		requestMyWorld();
	}

	public void OnClickNewCoin(string did)
	{
		requestGetNewCoin(did);
	}

	/// <summary>
	/// The loading dialog is closed by the TradeRecord_s2c handler when it reports Success.
	/// </summary>
	public void OnClickOpenTradeRecord()
	{
		requestTransactionRecord();
		AppCommonUI.UICommon.getInstance().openDialogLoading();
	}

	/// <summary>
	/// The LogOut_s2c handler clears saved login data and closes the connection, and onClosed then
	/// returns to the cover screen.
	/// </summary>
	public void OnClickLogOut()
	{
		AppCommonUI.UICommon.getInstance().openDialogLoading();
		requestLogOut();
	}

	/// <summary>
	/// Renaming from the main screen opens no loading dialog. Because uiMain is set, the
	/// SetNickName_s2c handler only refreshes the displayed name.
	/// </summary>
	public void OnClickNickNameOK(string nickname)
	{
		requestSetNickName(nickname);
	}
	
	private void clearUIMain ()
	{
		if (uiMain != null) {
			uiMain.clear ();
			uiMain = null;
			Debuger.Log ("清理uiMain");		
		}
	}

	#endregion

	#region

	/// <summary>
	/// Clears every screen in turn. Each clear is a no-op when its screen is null, so this can be
	/// called whatever is currently shown.
	/// </summary>
	private void clearAllUICover()
	{
		clearUICover();
		clearUIVerifyPhone();
		clearUIVerifyCode();
		clearUIIdentity();
		clearUIInviteCode();
		clearUINickNameSet();
		clearUIMain();
	}

	#endregion

	/// <summary>
	/// 网络
	/// </summary>
	#region NetWork

	private void initNetWork()
	{
		// The listener is added before connecting so packets arriving right after the connect are
		// delivered; the loading dialog is closed in onConnected.
		AppNet.Manager.NetWorkManager.getInstance().addNetListener(this);
		connectNetWork();
		AppCommonUI.UICommon.getInstance().openDialogLoading();
	}

	private void connectNetWork()
	{
		Debuger.Log("|||||||||||||||||||||连接服务器||||||||||||||||||||||");
		// Uses the Url and Port written by httpCallBack; the three callbacks on this object handle
		// success, close and error.
		AppNet.Manager.NetWorkManager.getInstance().connectWS(AppConfig.Config.Url, AppConfig.Config.Port, onConnected, onClosed, onError);
		Debuger.Log("||||||||||||||||||||连接发起完毕||||||||||||||||||||||");

	}

	/// <summary>
	/// Runs on the first connection and on every reconnect. With no screen open, it reads the saved
	/// phone number and uid to choose between automatic login and the cover screen. If an identity,
	/// invite, nickname or main screen is open, it logs in again to restore the session. A cover or
	/// verification screen gets no request. The heartbeat is restarted in every case.
	/// </summary>
	public void onConnected()
	{
		Debuger.Log("|||||||||||||||||||||服务器连接成功! |||||||||||||||||||||");
		Debuger.Log("服务器地址: " + AppConfig.Config.Url);
		Debuger.Log("服务器端口: " + AppConfig.Config.Port);
		Debuger.Log("||||||||||||||||||||||||||||||||||||||||||||||||||||||||||||");
		// Closes the loading dialog opened by initNetWork, onError's retry, or the logout path.
		AppCommonUI.UICommon.getInstance().closeDialogLoading();
		if(uiCover == null
		   && uiVerifyPhone == null
		   && uiVerifyCode == null
		   && uiIdentity == null
		   && uiInviteCode == null
		   && uiNickName == null
		   && uiMain == null
		   )
		{
			Debuger.Log("---------------------------读档---------------------------");
			string cellNum = AppFileMgr.FileManager.getInstance().readUserInfo(AppConfig.SaveConfig.CellKey);
			string uid = AppFileMgr.FileManager.getInstance().readUserInfo(AppConfig.SaveConfig.Uid);
			// A saved login needs at least 11 characters of phone number and a non-empty uid; for
			// example, 11 digits with uid "u1" logs in, while a 10-character number shows the
			// cover screen.
			if(cellNum.Length >= 11 && uid.Length > 0)
			{
				//常规登录
				UserCache.UserData.getInstance().CellNum = cellNum;
				UserCache.UserData.getInstance().Uid = uid;
				Debuger.Log("有存档");
				Debuger.Log("---------------------------读档完毕------------------------");
				requestLogin();
			}
			else
			{
				//回到选择界面，并关闭等待
				Debuger.Log("无存档");
				Debuger.Log("---------------------------读档完毕------------------------");
				createUICover();
				AppCommonUI.UICommon.getInstance().closeDialogLoading();
			}

		}
		else if(uiIdentity != null)
		{
			requestLogin();
		}
		else if(uiInviteCode != null)
		{
			requestLogin();
		}
		else if(uiNickName != null)
		{
			requestLogin();
		}
		else if(uiMain != null)
		{
			requestLogin();
		}

		//心跳开
		openHeartBeat();
	}
	
	/// <summary>
	/// Both branches reset m_nState to STATE_IDLE before reconnecting, so a later close that was
	/// not requested is ignored.
	/// </summary>
	public void onClosed()
	{
		Debuger.Log("AppMain onClosed!");
		if(m_nState == STATE_REQUEST_LOGOUT)
		{
			m_nState = STATE_IDLE;
			createUICover();
			connectNetWork();
		}
		else if(m_nState == STATE_NET_DISCONNECT)
		{
			m_nState = STATE_IDLE;
			connectNetWork();
		}

	}

	/// <summary>
	/// The heartbeat is stopped so Update does not time out and close the connection again while
	/// the dialog is shown; the dialog button retries the connection, and m_nState is left
	/// unchanged.
	/// </summary>
	public void onError()
	{
		Debuger.Log("AppMain onError!");
		closeHeartBeat();
		AppCommonUI.UICommon.getInstance().createDialog("检测不到您的网络", ()=>{
			connectNetWork();
		}, "重新连接");
	}

	private void removeNetListener()
	{
		// Reverses the registration done in initNetWork.
		AppNet.Manager.NetWorkManager.getInstance().removeListener(this);
	}
//心跳包开关
	private void openHeartBeat()
	{
		m_nHeartBeatState = HEARTBEAT_SEND;
		m_nHeartBeatInterval = 0;
		Debuger.Log("开启心跳");
	}

	/// <summary>
	/// In IDLE, Update keeps the counter at zero and HeartBeat_s2c replies are ignored.
	/// </summary>
	private void closeHeartBeat()
	{
		m_nHeartBeatState = HEARTBEAT_IDLE;
		m_nHeartBeatInterval = 0;
		Debuger.Log("关闭心跳");
	}
	#region  Request

	/// <summary>
	/// The number is stored in UserData before sending because the reply handler, the later screens
	/// and the saved login all read it from there. In debug mode the test packet does not use the
	/// number.
	/// </summary>
	private void requestVerifyCode(string cellNum)
	{
		UserCache.UserData.getInstance().CellNum = cellNum;
		string strPacket = string.Empty;
		if(AppConfig.Config.isDebug)
		{
			strPacket = MessageBuilder.buildTestReqVerifyCodePacket();
		}
		else
		{
			strPacket = MessageBuilder.buildReqVerifyCodePacket(cellNum);
		}

		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求给用户发送验证码\n" + strPacket);		
	}

	/// <summary>
	/// In debug mode the entered code is ignored and the test packet is sent instead.
	/// </summary>
	private void requestCheckVerifyCode(string verifyCode)
	{
		string strPacket = string.Empty;
		if(AppConfig.Config.isDebug)
		{
			strPacket = MessageBuilder.buildTestCheckVerifyCode();
		}
		else
		{
			strPacket = MessageBuilder.buildCheckVerifyCode(verifyCode);
		}
	
		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求校验验证码");
	}


	/// <summary>
	/// In debug mode the name and identity number are ignored and the test packet is sent.
	/// </summary>
	private void requestCheckIdentity(string name, string identity)
	{
		string strPacket = string.Empty;
		if(AppConfig.Config.isDebug)
		{
			strPacket = MessageBuilder.buildTestCheckIdentity();
		}
		else
		{
			strPacket = MessageBuilder.buildCheckIdentity(name, identity);
		}
		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求校验验证码");
	}

	private void requestCheckInviteCode(string inviteCode)
	{
		// Always uses the real builder, whatever isDebug is set to; string.Empty stands for a
		// skipped code.
		string strPacket = MessageBuilder.buildCheckInviteCode(inviteCode);
		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求校验邀请码\n" + strPacket);
	}

	/// <summary>
	/// Serves registration confirm, registration skip and renaming from the main screen; the reply
	/// handler tells these apart by whether uiMain exists.
	/// </summary>
	private void requestSetNickName(string nickname)
	{
		string strPacket = string.Empty;
		if(AppConfig.Config.isDebug)
		{
			strPacket = MessageBuilder.buildTestSetNickName();
		}
		else
		{
			strPacket = MessageBuilder.buildSetNickName(nickname);
		}

		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求设置昵称\n" + strPacket);
	}

	/// <summary>
	/// Sends the cached CellNum and Uid, which were filled from saved data in onConnected or from
	/// the Uid in a CheckVerifyCode_s2c reply.
	/// </summary>
	private void requestLogin()
	{
		string strPacket = string.Empty;
		if(AppConfig.Config.isDebug)
		{
			strPacket = MessageBuilder.buildTestLoginPacket();
		}
		else
		{
			strPacket = MessageBuilder.buildLoginPacket(UserCache.UserData.getInstance().CellNum, UserCache.UserData.getInstance().Uid);
		}

		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求登录");
	}

	/// <summary>
	/// Entry point to the main screen: the reply fills UserData, creates or refreshes uiMain, and
	/// chains requestRankList.
	/// </summary>
	private void requestMyWorld()
	{
		string strPacket = string.Empty;
		if(AppConfig.Config.isDebug)
		{
			strPacket = MessageBuilder.buildTestMyWorldInfoPacket();
		}
		else
		{
			strPacket = MessageBuilder.buildMyWorldInfoPacket();
		}

		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求我的世界数据\n" + strPacket);	
	}

	/// <summary>
	/// Called only from the MyWorldInfo_s2c handler, and its reply closes the loading dialog used
	/// by the world request.
	/// </summary>
	private void requestRankList()
	{
		string strPacket = string.Empty;
		if(AppConfig.Config.isDebug)
		{
			strPacket = MessageBuilder.buildTestRankListPacket();
		}
		else
		{
			strPacket = MessageBuilder.buildRankListPacket();
		}

		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求排行榜列表\n" + strPacket);
	}

	/// <summary>
	/// Passes the id received from the main screen through to the packet in both modes.
	/// </summary>
	private void requestGetNewCoin(string did)
	{
		string strPacket = string.Empty;
		if(AppConfig.Config.isDebug)
		{
			strPacket = MessageBuilder.buildTestGetNewCoin(did);
		}
		else
		{
			strPacket = MessageBuilder.buildGetNewCoin(did);
		}

		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求获取新生成的币子\n" + strPacket);
	}

	/// <summary>
	/// Outside debug mode the packet carries the coin type and count; a Success reply triggers a
	/// world refresh.
	/// </summary>
	private void requestAddNewCoin(int type, int count)
	{
		string strPacket = string.Empty;
		if(AppConfig.Config.isDebug)
		{
			
		}
		else
		{
			strPacket = MessageBuilder.buildAddNewCoin(type, count);
		}
		
		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求生成新的币子\n" + strPacket);
	}

	/// <summary>
	/// The connection is closed only after the server confirms, in the LogOut_s2c handler.
	/// </summary>
	private void requestLogOut()
	{
		string strPacket = string.Empty;
		if(AppConfig.Config.isDebug)
		{
			strPacket = MessageBuilder.buildTestLogOut();
		}
		else
		{
			strPacket = MessageBuilder.buildLogOut();
		}
		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求注销\n" + strPacket);
	}

	/// <summary>
	/// The reply's records are sorted newest first before being handed to uiMain.
	/// </summary>
	private void requestTransactionRecord()
	{
		string strPacket = string.Empty;
		if(AppConfig.Config.isDebug)
		{
			strPacket = MessageBuilder.buildTestTransactionRecord();
		}
		else
		{
			strPacket = MessageBuilder.buildTransactionRecord();
		}

		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求交易记录\n" + strPacket);
	}

	/// <summary>
	/// Has no test variant; the reply moves the heartbeat state machine from WAIT to REC.
	/// </summary>
	private void requestHeartBeat()
	{
		string strPacket = MessageBuilder.buildHeartBeat();

		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求心跳\n" + strPacket);
	}

	/// <summary>
	/// The reply is only logged on Success.
	/// </summary>
	private void requestCommitTextContent(int type, string content)
	{
		string strPacket = MessageBuilder.buildCommitTextContent(type, content);
		AppNet.Manager.NetWorkManager.getInstance().sendPacket(strPacket);
		Debuger.Log("请求上传文字内容\n" + strPacket);
	}

	/// <summary>
	/// Parses the packet with LitJson and reads MsgId. A parse or lookup failure is caught and
	/// leaves msgId at 0, and 0 is treated as invalid, so such packets are logged and dropped. Each
	/// case then compares MsgCode with known codes, and a code that matches no branch does nothing.
	/// </summary>
	public void receiveCallBack(string packet)
	{
		Debuger.Log("REC: " + packet);
		LitJson.JsonData jsonPacket = null;
		int msgId = 0;
		try{
			jsonPacket = LitJson.JsonMapper.ToObject(packet);
			msgId = (int)jsonPacket["MsgId"];
		}
		catch(System.Exception ex)
		{
			Debuger.LogError("AppMain Receive Error!  Exception caught " + ex);
		}

		if(jsonPacket == null || msgId == 0)
		{
			Debuger.LogError("AppMain Receive Error! " + jsonPacket + "  id " + msgId);
			return;
		}

		switch(msgId)
		{
			// On Success the phone number cached by requestVerifyCode moves into the code entry
			// screen; on ReqVerifyCode_Limit an error dialog is shown.
			case AppNet.MessageDefine.MessageID.ReqVerifyCode_s2c:
			{
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Success)
				{
					Debuger.Log("发送验证码请求成功");
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
					createUIVerifyCode(UserCache.UserData.getInstance().CellNum);
				}
				else if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.ReqVerifyCode_Limit)
				{
					Debuger.Log("超出可获取验证码的次数");
					AppCommonUI.UICommon.getInstance().createDialog("您的账号已被锁定！", null);
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
				}
			}
			break;
			// Three codes carry a Uid: LogOut_Done, Login_Done and VerifyIdentity_None. Each saves
			// the phone number and Uid to file storage, so onConnected can log in automatically on
			// the next launch. The first two go to the main screen through requestMyWorld, and the
			// third goes to identity entry.
			case AppNet.MessageDefine.MessageID.CheckVerifyCode_s2c:
			{
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.LogOut_Done)
				{
					//注销
					Debuger.Log("校验验证码成功");
					AppCommonUI.UICommon.getInstance().createAutoDialog("校验验证码成功", 0);
					UserCache.UserData.getInstance().Uid = (string)jsonPacket["Uid"];
					Debuger.Log("---------------------------存档---------------------------");
					AppFileMgr.FileManager.getInstance().writeSaveData(AppConfig.SaveConfig.CellKey, UserCache.UserData.getInstance().CellNum);
					AppFileMgr.FileManager.getInstance().writeSaveData(AppConfig.SaveConfig.Uid, UserCache.UserData.getInstance().Uid);
					Debuger.Log("---------------------------存档完毕------------------------");
					Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
					Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
					Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
					requestMyWorld();
				}
				else if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Login_Done)
				{
					Debuger.Log("校验验证码成功");
					UserCache.UserData.getInstance().Uid = (string)jsonPacket["Uid"];
					Debuger.Log("---------------------------存档---------------------------");
					AppFileMgr.FileManager.getInstance().writeSaveData(AppConfig.SaveConfig.CellKey, UserCache.UserData.getInstance().CellNum);
					AppFileMgr.FileManager.getInstance().writeSaveData(AppConfig.SaveConfig.Uid, UserCache.UserData.getInstance().Uid);
					Debuger.Log("---------------------------存档完毕------------------------");
					Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
					Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
					Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
					requestMyWorld();
				}
				else if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.VerifyIdentity_None)
				{
					Debuger.Log("没完成身份验证");
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
					UserCache.UserData.getInstance().Uid = (string)jsonPacket["Uid"];
					Debuger.Log("---------------------------存档---------------------------");
					AppFileMgr.FileManager.getInstance().writeSaveData(AppConfig.SaveConfig.CellKey, UserCache.UserData.getInstance().CellNum);
					AppFileMgr.FileManager.getInstance().writeSaveData(AppConfig.SaveConfig.Uid, UserCache.UserData.getInstance().Uid);
					Debuger.Log("---------------------------存档完毕------------------------");
					Debuger.Log("进入身份验证界面");
					createUIIdentity();
				}
				else if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.VerifyCode_Error)
				{
					Debuger.Log("验证码输入错误");
					// Calls uiVerifyCode without a null check, so this relies on the code entry
					// screen still being open, as it is when the request came from
					// OnInputVerifyCodeFinish.
					uiVerifyCode.clearInputCode();
					AppCommonUI.UICommon.getInstance().createAutoDialog("验证码错误", 0);
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.CheckIdentity_s2c:
			{
				// VerifyInviteCode_None here means the identity was accepted and invite code entry
				// comes next; the returned Name is cached first.
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.VerifyInviteCode_None)
				{
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
					UserCache.UserData.getInstance().Name = (string)jsonPacket["Name"];
					Debuger.Log("身份验证成功!");
					Debuger.Log("||||||||||||||||||||||||进入邀请码||||||||||||||||||||||||");
					Debuger.Log("||||||||||||||||||||||||进入邀请码||||||||||||||||||||||||");
					Debuger.Log("||||||||||||||||||||||||进入邀请码||||||||||||||||||||||||");
					createUIInviteCode();
				}
				else if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.VerifyIdentity_Error)
				{
					Debuger.Log("身份验证失败!");
					AppCommonUI.UICommon.getInstance().createDialog("请输入正确的身份信息", null);
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.CheckInviteCode_s2c:
			{
				// Success leads to nickname entry; InviteCode_Error keeps the invite screen,
				// clears its input and shows a notice on it.
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Success)
				{
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
					Debuger.Log("邀请验证完成!");
					Debuger.Log("||||||||||||||||||||||||进入昵称||||||||||||||||||||||||");
					Debuger.Log("||||||||||||||||||||||||进入昵称||||||||||||||||||||||||");
					Debuger.Log("||||||||||||||||||||||||进入昵称||||||||||||||||||||||||");
					createUINickNameSet();
				}
				else if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.InviteCode_Error)
				{
					Debuger.Log("验证邀请码错误!");
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
					uiInviteCode.clearInputInviteCode();
					uiInviteCode.openNotice("验证码错误，请重新输入或跳过");
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.SetNickName_s2c:
			{
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Success)
				{
					UserCache.UserData.getInstance().NickName = (string)jsonPacket["NickName"];
					Debuger.Log("昵称设置成功!");
					// A null uiMain means the rename came from registration, so the user proceeds
					// to the main screen; otherwise only the displayed nickname is refreshed.
					if(uiMain == null)
					{
						Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
						Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
						Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
						requestMyWorld();
					}
					else
					{
						uiMain.updateNickName();
					}
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.Login_s2c:
			{
				// Each code maps to a screen. Login_1st and LogOut_Done show the cover screen,
				// Login_Done goes to the main screen, the two *_None codes resume registration,
				// and Login_NoRegister wipes saved data.
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Login_1st)
				{
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
					Debuger.Log("新人首次登录");
					createUICover();
				}
				else if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Login_Done)
				{
					Debuger.Log("已经登录了");
					// Login_Done during nickname entry, which happens when a reconnect re-sends
					// the login, keeps the nickname screen so registration can finish.
					if(uiNickName != null)
					{
						AppCommonUI.UICommon.getInstance().closeDialogLoading();
						Debuger.Log("但是昵称界面没完成");
					}
					else
					{
						Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
						Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
						Debuger.Log("||||||||||||||||||||||||进入大厅||||||||||||||||||||||||");
						AppCommonUI.UICommon.getInstance().openDialogLoading();
						requestMyWorld();
					}
				}
				else if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.LogOut_Done)
				{
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
					Debuger.Log("不是新人没登录了");
					createUICover();
				}
				else if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.VerifyIdentity_None)
				{
					Debuger.Log("身份验证没完成");
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
					// After a reconnect the identity screen may already be open; it is not
					// recreated so the user's input is kept.
					if(uiIdentity == null)
					{
						createUIIdentity();
					}
				}
				else if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.VerifyInviteCode_None)
				{
					Debuger.Log("邀请码验证没完成");
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
					if(uiInviteCode == null)
					{
						createUIInviteCode();
					}
				}
				else if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Login_NoRegister)
				{
					Debuger.Log("用户不存在!");
					// Saved data is removed so the next launch does not try to log in
					// automatically with an unknown user.
					AppFileMgr.FileManager.getInstance().clearAllSaveData();
					createUICover();
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.MyWorldInfo_s2c:
			{
				// Copies the profile and counters into UserData. initNewCoins runs before the loop
				// that adds this reply's coins, and only then is the main screen created or
				// refreshed. requestRankList is chained, and its reply closes the loading dialog.
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Success)
				{
					Debuger.Log("收到我的世界数据");
					UserCache.UserData.getInstance().NickName = (string)jsonPacket["NickName"];
					UserCache.UserData.getInstance().Name = (string)jsonPacket["Name"];
					UserCache.UserData.getInstance().Identity = (string)jsonPacket["Identity"];
					UserCache.UserData.getInstance().Index = (string)jsonPacket["Index"];
					UserCache.UserData.getInstance().InviteCode = (string)jsonPacket["InviteCode"];
					UserCache.UserData.getInstance().InviteCount = (int)jsonPacket["InviteCount"];
					UserCache.UserData.getInstance().InviteTotal = (int)jsonPacket["InviteTotal"];
					UserCache.UserData.getInstance().ShowCoin1 = (string)jsonPacket["ShowCoin1"];
					UserCache.UserData.getInstance().ShowCoin2 = (string)jsonPacket["ShowCoin2"];
					UserCache.UserData.getInstance().AppConnact = (string)jsonPacket["AppConnact"];
					UserCache.UserData.getInstance().AppTotalOut = (string)jsonPacket["AppTotalOut"];
					UserCache.UserData.getInstance().AppYesterdayOut = (string)jsonPacket["AppYesterdayOut"];
					UserCache.UserData.getInstance().initNewCoins();
					// Text01 is only logged and is not stored.
					Debuger.Log("json text : " + (string)jsonPacket["Text01"]);
					LitJson.JsonData newCoins = jsonPacket["NewCoin"];
					for(int i = 0; i < newCoins.Count; i ++)
					{
						NewCoin newCoin = new NewCoin();
						newCoin.Name = (string)newCoins[i]["Name"];
						newCoin.Count = (string)newCoins[i]["Count"];
						newCoin.DID = (string)newCoins[i]["DID"];
						newCoin.type = (int)newCoins[i]["Type"];
						UserCache.UserData.getInstance().AddNewCoin(newCoin);
					}
					// A refresh reuses the existing main screen; only the first world reply
					// creates one.
					if(uiMain == null)
					{
						createUIMain();
					}
					uiMain.updateMyWorld();
					requestRankList();
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.RankList_s2c:
			{
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Success)
				{
					Debuger.Log("世界排行榜列表数据");
					Debuger.Log("好友排行榜列表数据");
					// Both lists are built from the reply in server order; RankIndex comes from
					// each entry's Index field.
					System.Collections.Generic.List<RankCellData> worldData = new System.Collections.Generic.List<RankCellData>();
					System.Collections.Generic.List<RankCellData> friendData = new System.Collections.Generic.List<RankCellData>();
					LitJson.JsonData worldRank = jsonPacket["WorldList"];
					for(int i = 0; i < worldRank.Count; i ++)
					{
						RankCellData rankCell = new RankCellData();
						rankCell.RankIndex = (int)worldRank[i]["Index"];
						rankCell.NickName = (string)worldRank[i]["NickName"];
						rankCell.CountCoin1 = (string)worldRank[i]["Coin1"];
						rankCell.CountCoin2 = (string)worldRank[i]["Coin2"];
						rankCell.CountCoin3 = (string)worldRank[i]["Coin3"];
						worldData.Add(rankCell);
					}
					
					LitJson.JsonData friendRank = jsonPacket["FriendList"];
					for(int i = 0; i < friendRank.Count; i ++)
					{
						RankCellData rankCell = new RankCellData();
						rankCell.RankIndex = (int)friendRank[i]["Index"];
						rankCell.NickName = (string)friendRank[i]["NickName"];
						rankCell.CountCoin1 = (string)friendRank[i]["Coin1"];
						rankCell.CountCoin2 = (string)friendRank[i]["Coin2"];
						rankCell.CountCoin3 = (string)friendRank[i]["Coin3"];
						friendData.Add(rankCell);
					}
					
					// The lists reach the screen only when uiMain exists, but the loading dialog
					// is closed in either case.
					if(uiMain != null)
					{
						uiMain.updateWorldRank(worldData);
						uiMain.updateFriendRank(friendData);
					}
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.GetNewCoin_s2c:
			{
				// Updates only the two ShowCoin values; the main screen is refreshed if it exists.
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Success)
				{
					Debuger.Log("获取新币子成功");
					UserCache.UserData.getInstance().ShowCoin1 = (string)jsonPacket["ShowCoin1"];
					UserCache.UserData.getInstance().ShowCoin2 = (string)jsonPacket["ShowCoin2"];
					if(uiMain != null)
					{
						uiMain.updateShowCoin();
					}
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.LogOut_s2c:
			{
				// Saved login data is cleared and the heartbeat stopped so no timeout fires.
				// STATE_REQUEST_LOGOUT is set before close() so onClosed shows the cover screen
				// and reconnects. The loading dialog opened here is closed by the next
				// onConnected.
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Success)
				{
					Debuger.Log("登出成功!");
					AppFileMgr.FileManager.getInstance().clearAllSaveData();
					closeHeartBeat();
					m_nState = STATE_REQUEST_LOGOUT;
					AppNet.Manager.NetWorkManager.getInstance().close();
					AppCommonUI.UICommon.getInstance().openDialogLoading();
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.AddNewCoin_s2c:
			{
				// A new coin is followed by a full world refresh with the loading dialog open,
				// which the rank list reply closes.
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Success)
				{
					Debuger.Log("生成新币子成功!");
					AppCommonUI.UICommon.getInstance().openDialogLoading();
					requestMyWorld();
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.TradeRecord_s2c:
			{
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Success)
				{
					AppCommonUI.UICommon.getInstance().closeDialogLoading();
					MyTradeRecord myTrade = new MyTradeRecord();
					myTrade.Total = (string)jsonPacket["Total"];
					LitJson.JsonData recordInfos = jsonPacket["RecordList"];
					for(int i = 0; i < recordInfos.Count; i ++)
					{
						RecordCellData record = new RecordCellData();
						record.Content = (string)recordInfos[i]["Content"];
						// TimeStamp arrives as a string and is converted with long.Parse, so it
						// must hold a plain integer.
						record.TimeStamp = long.Parse((string)recordInfos[i]["TimeStamp"]);
						record.Type = (int)recordInfos[i]["Type"];
						myTrade.RecordList.Add(record);
					}
					// The comparer orders records by descending TimeStamp, so the newest comes
					// first; for example, timestamps 5, 9, 7 end up as 9, 7, 5.
					myTrade.RecordList.Sort(delegate(RecordCellData x, RecordCellData y)
					                      {
						if(x.TimeStamp < y.TimeStamp)
						{
							return 1;
						}
						else if(x.TimeStamp == y.TimeStamp)
						{
							return 0;
						}
						else
						{
							return -1;
						}
					}                       
					                      );

					if(uiMain != null)
					{
						uiMain.updateTradeRecord(myTrade);
					}
					else
					{
						Debuger.LogError("uiMain is null !");
					}
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.HeartBeat_s2c:
			{
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Success)
				{
					Debuger.Log("接收心跳");
					// A beat arriving after closeHeartBeat is ignored. Returning early keeps the
					// state IDLE, so a late reply cannot restart timing after a logout or error.
					if(m_nHeartBeatState == HEARTBEAT_IDLE)
					{
						Debuger.LogError("心跳没开");
						return;
					}
					// Any reply received in WAIT or REC restarts the interval, so the next beat
					// goes out one full interval after this reply.
					m_nHeartBeatState = HEARTBEAT_REC;
					m_nHeartBeatInterval = 0;
				}
			}
			break;
			case AppNet.MessageDefine.MessageID.CommitTextContent_s2c:
			{
				if((int)jsonPacket["MsgCode"] == AppNet.MessageDefine.MessageCode.Success)
				{
					Debuger.Log("接受上传文字");
				}
			}
			break;
			default:
			Debuger.LogError("收到未知ID\n" + packet);
			break;
		}
	}


	/// <summary>
	/// Called from Start and from the retry buttons in httpCallBack; the reply goes to
	/// httpCallBack.
	/// </summary>
	private void requestCDN()
	{
		AppNet.Manager.NetWorkManager.getInstance().sendHttpRequest(AppConfig.Config.CDNUrl, httpCallBack);
	}

	/// <summary>
	/// Handles only the Success and Failure states; any other state value does nothing.
	/// </summary>
	public void httpCallBack(int state, string data)
	{
		switch (state)
		{
		case AppNet.Manager.HttpState.Success:
		{
			LitJson.JsonData jsonPacket = null;

			// A single try block covers the parse, every field read and the version comparison, so
			// a missing key or a malformed version string ends in the catch with a retry dialog.
			try{
				jsonPacket = LitJson.JsonMapper.ToObject(data);
				Debuger.Log("httpcallback \n" + data);
				UserCache.UserData.getInstance().AppVersion = (string)jsonPacket["Version"];
				UserCache.UserData.getInstance().AppDownLoadUrl = (string)jsonPacket["DownUrl"];
				// System.Version compares each component numerically, so a remote "1.2.10" is
				// newer than a local "1.2.9". When the local version is lower, the screens and
				// saved data are cleared, the download link is offered, and the network is never
				// started.
				System.Version bigVer = new System.Version(UserCache.UserData.getInstance().AppVersion);
				System.Version localVer = new System.Version(AppConfig.Config.version);
				if(localVer < bigVer)
				{
					//提示客户更新
					clearAllUICover();
					AppFileMgr.FileManager.getInstance().clearAllSaveData();
					AppCommonUI.UICommon.getInstance().createDialog("您APP当前版本过低，请安装最新版本", ()=>{
						clearAllUICover();
						AppSDK.SDKManager.getInstance().OpenUrl(UserCache.UserData.getInstance().AppDownLoadUrl);
					}, "去下载");
				}
				else
				{
					// The scheme is prefixed here, so the Server field carries only the host part.
					// Url and Port must be set before initNetWork, because connectNetWork reads
					// them.
					AppConfig.Config.Url = "wss://" + (string)jsonPacket["Server"];
					AppConfig.Config.Port = (int)jsonPacket["Port"];
					
					UserCache.UserData.getInstance().Notice = (string)jsonPacket["Notice"];
					UserCache.UserData.getInstance().InviteContent = (string)jsonPacket["InviteContent"];

					UserCache.UserData.getInstance().AppTC00 = (string)jsonPacket["TextWorld00"];
					UserCache.UserData.getInstance().AppTC01 = (string)jsonPacket["TextMine00"];
					UserCache.UserData.getInstance().AppTC02 = (string)jsonPacket["TextTrade00"];
					UserCache.UserData.getInstance().AppTC03 = (string)jsonPacket["TextDescript00"];
					UserCache.UserData.getInstance().AppTC04 = (string)jsonPacket["TextDescript01"];
					UserCache.UserData.getInstance().AppTC05 = (string)jsonPacket["TextDescript02"];
					UserCache.UserData.getInstance().AppTC06 = (string)jsonPacket["TextIntroduce00"];
					UserCache.UserData.getInstance().AppTC07 = (string)jsonPacket["TextIntroduce01"];
					UserCache.UserData.getInstance().AppTC08 = (string)jsonPacket["TextIntroduce02"];
					UserCache.UserData.getInstance().AppTC09 = (string)jsonPacket["TextIntroduce03"];
					UserCache.UserData.getInstance().AppTC10 = (string)jsonPacket["TextIntroduce04"];
					UserCache.UserData.getInstance().AppTC11 = (string)jsonPacket["TextIntroduce05"];
					UserCache.UserData.getInstance().AppTC12 = (string)jsonPacket["TextIntroduce06"];
					UserCache.UserData.getInstance().AppTC13 = (string)jsonPacket["TextIntroduce07"];
					UserCache.UserData.getInstance().AppTC14 = (string)jsonPacket["TextIntroduce08"];
					UserCache.UserData.getInstance().AppTC15 = (string)jsonPacket["TextIntroduce09"];
					UserCache.UserData.getInstance().AppTC16 = (string)jsonPacket["TextIntroduce10"];
					UserCache.UserData.getInstance().AppTC17 = (string)jsonPacket["TextIntroduce11"];
					UserCache.UserData.getInstance().AppTC18 = (string)jsonPacket["TextIntroduce12"];
					UserCache.UserData.getInstance().AppTC19 = (string)jsonPacket["TextIntroduce13"];
					UserCache.UserData.getInstance().AppTC20 = (string)jsonPacket["TextIntroduce14"];
					UserCache.UserData.getInstance().AppTC21 = (string)jsonPacket["TextIntroduce15"];
					UserCache.UserData.getInstance().AppTC22 = (string)jsonPacket["TextIntroduce16"];
					UserCache.UserData.getInstance().AppTC23 = (string)jsonPacket["TextIntroduce17"];
					UserCache.UserData.getInstance().AppTC24 = (string)jsonPacket["TextIntroduce18"];
					UserCache.UserData.getInstance().AppTC25 = (string)jsonPacket["TextIntroduce19"];
					UserCache.UserData.getInstance().AppTC26 = (string)jsonPacket["TextIntroduce20"];
					UserCache.UserData.getInstance().AppTC27 = (string)jsonPacket["TextIntroduce21"];
					UserCache.UserData.getInstance().AppTC28 = (string)jsonPacket["TextIntroduce22"];
					UserCache.UserData.getInstance().AppTC29 = (string)jsonPacket["TextIntroduce23"];
					UserCache.UserData.getInstance().AppTC30 = (string)jsonPacket["TextIntroduce24"];
					
					// The key read from UMAndroid is stored and passed to SDKManager.initUmeng
					// before the network starts.
					UserCache.UserData.getInstance().AppUmengKey = (string)jsonPacket["UMAndroid"];

					AppSDK.SDKManager.getInstance().initUmeng(UserCache.UserData.getInstance().AppUmengKey);
							
					// Reached only when every read above succeeded; any failure goes to the retry
					// dialog instead of connecting.
					initNetWork();
				}

			}
			catch(System.Exception ex)
			{
				Debuger.LogError("AppMain Http Receive Error!  Exception caught " + ex);

				AppCommonUI.UICommon.getInstance().createDialog("检测到未知错误，请重新下载", ()=>{
					requestCDN();
				});
			}
			
			// jsonPacket is null only when the parse itself threw, so that case logs and returns.
			// A later failure leaves jsonPacket set and falls through to break, with the retry
			// dialog already shown either way.
			if(jsonPacket == null)
			{
				Debuger.LogError("AppMain Http Receive Error! " + jsonPacket);
				return;
			}
		}
			break;
		case AppNet.Manager.HttpState.Failure:
		{
			// The retry button reissues the whole HTTP request, so the configuration and version
			// check run again.
			AppCommonUI.UICommon.getInstance().createDialog("检测不到您的网络", ()=>{
				requestCDN();
			}, "重新连接");
		}
			break;
		}
	}

	/// <summary>
	/// Emits "/u" followed by lowercase hexadecimal for each char; for example, "A" becomes "/u41".
	/// Each char is converted on its own, so a surrogate half makes ConvertToUtf32 throw
	/// ArgumentException, and input must contain only characters outside the surrogate range.
	/// </summary>
	private string ConvertToUnicode(string strGB)
	{
		char[] gb = strGB.ToCharArray();
		string unicode = string.Empty;
		foreach(char ch in gb)
		{
			unicode = unicode + "/u" + char.ConvertToUtf32(ch.ToString(), 0).ToString("x");
		}
		return unicode;
	}

	#endregion
	#endregion
}
