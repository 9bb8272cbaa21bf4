/*
 * Carries out one scene change from inside the loading scene. SceneMgr adds this component after
 * switching to the loading scene. Start takes the plain path unless SceneMgr.isOpenAssetBunlde is
 * set; that path goes from the open-UI state straight to the immediate-change state, which removes
 * the previous scene script and starts an asynchronous load that is held back from activating.
 * FixedUpdate polls the load, then either leaves activation to a callback registered on SceneMgr
 * or activates the scene itself. The complete state attaches the new scene script, records the new
 * screen type and, a frame later, tears the loading component down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    /// <summary>
    /// The values are not in step order: the plain path runs 0, then 4, then 3, while 1 and 2 only
    /// appear on the asset bundle path.
    /// </summary>
    public const int STATE_LOADING_OPEN_UI = 0;
    public const int STATE_LOADING_ASEETBUNDLE_WITHOUT_SCENE = 1;
    public const int STATE_LOADING_ASSETBUDNLE_SYN_SCENE = 2;
    public const int STATE_LOAIDNG_COMPLETE = 3;
    public const int STATE_LOADING_IMMEDIATE_CHANGE_SCENE = 4;

    /// <summary>
    /// -1 matches no case in FixedUpdate, so nothing is polled until startCommonChange or
    /// startLoadAssetBundle sets a state.
    /// </summary>
    public int curState = -1;   //当前状态
    public int all_process;     //进程

    /// <summary>
    /// SceneMgr.loadingScreen sets this right after adding the component, before Start runs; it is
    /// false for the very first screen.
    /// </summary>
    public bool isOpenUI;       //是否打开prefabUI

    private List<Text> playerProcess = new List<Text>(4);

    private Transform loadingPanel;
    private Slider proSlider;       //进程条
    private Text proText;           //进程文本
    private DatasManager datasManager;

    //Tips百科小程序提示
    private Text tips;

    #region 不开UIprefab显示loading场景

    /// <summary>
    /// 异步场景管理对象
    /// </summary>
    private AsyncOperation m_AsyncOperation;

    #endregion

    #region 开UIprefab

    private void Start()
    {
        datasManager = DatasManager.getDataInstance();

        if (SceneMgr.isOpenAssetBunlde)
        {
            startLoadAssetBundle(STATE_LOADING_OPEN_UI);
        }
        else
        {
            startCommonChange(STATE_LOADING_OPEN_UI);
        }
    }

    /// <summary>
    /// common->加载场景流程
    /// </summary>
    /// <param name="_loadingState"></param>
    public void startCommonChange(int _loadingState)
    {
        curState = _loadingState;

        switch (curState)
        {
            case STATE_LOADING_OPEN_UI: //common->开界面状态
                Debuger.Log("准备加载的场景: " + SceneMgr.curSceneName);
                // The open-UI state only logs the target scene and moves straight on to the change
                // state in the same call.
                startCommonChange(STATE_LOADING_IMMEDIATE_CHANGE_SCENE);
                break;
            case STATE_LOADING_IMMEDIATE_CHANGE_SCENE:  //common->即使切换场景
                DeleteSceneScript(SceneMgr.curAddScriptName);
                StopCoroutine(loadingNextScene());
                // The coroutine starts the load and then stops waiting at 0.8 progress; the
                // operation itself keeps running, and FixedUpdate finishes the job.
                StartCoroutine(loadingNextScene());
                break;
            case STATE_LOAIDNG_COMPLETE:  //common->加载完成
                AddSceneScript(SceneMgr.curAddScriptName);
                // Copying nextScreenType into curScreenType makes SceneMgr.createScreen treat a
                // later request for the same type as no screen change.
                SceneMgr.getInstance().curScreenType = SceneMgr.getInstance().nextScreenType;
                // Teardown runs in a coroutine, so it starts no earlier than the next frame.
                StartCoroutine(deleteUILoadingScreen());
                break;
        }
    }

    /// <summary>
    /// isOpenAssetBunlde->加载场景流程
    /// </summary>
    /// <param name="_loadingState"></param>
    public void startLoadAssetBundle(int _loadingState)
    {
        // Every case only records the state; no loading starts on this path.
        curState = _loadingState;

        switch (curState)
        {
            case STATE_LOADING_OPEN_UI:
                break;
            case STATE_LOADING_ASEETBUNDLE_WITHOUT_SCENE:
                break;
            case STATE_LOADING_ASSETBUDNLE_SYN_SCENE:
                break;
            case STATE_LOAIDNG_COMPLETE:
                break;
        }
    }

    /// <summary>
    /// 为场景添加脚本组件
    /// </summary>
    private void AddSceneScript(string _scriptName)
    {
        // Only the name "AppMain" attaches a component; for any other name _curSceneScript stays
        // null after DeleteSceneScript cleared it.
        if (_scriptName.Equals("AppMain"))
        {
            SceneMgr.getInstance()._curSceneScript = SceneMgr.getInstance()._GlobalObj.AddComponent<AppMain>();
        }
    }

    /// <summary>
    /// 删除场景脚本组件
    /// </summary>
    private void DeleteSceneScript(string _scriptName)
    {
        // Removes whatever script is current; the name passed in is not checked.
        if (null != SceneMgr.getInstance()._curSceneScript)
        {
            //删除当前脚本组件
            Destroy(SceneMgr.getInstance()._curSceneScript);
            SceneMgr.getInstance()._curSceneScript = null;
        }
    }

    /// <summary>
    /// 协程函数异步加载游戏场景
    /// </summary>
    IEnumerator loadingNextScene()
    {
        m_AsyncOperation = SceneManager.LoadSceneAsync(SceneMgr.curSceneName);//异步读取场景。
        // While activation is held back, Unity stops the reported progress at 0.9 and isDone stays
        // false until allowSceneActivation is set, which is why FixedUpdate treats 0.9 as
        // finished.
        m_AsyncOperation.allowSceneActivation = false;//阻止当加载完成自动切换

        // The UI prefabs for the incoming screen type are loaded while the scene streams in.
        UIManager.instance.LoadUIPrefabs(SceneMgr.getInstance().nextScreenType);    //切换场景之前加载对应预制件

        yield return 0;//每一帧执行一次
        while (!m_AsyncOperation.isDone && m_AsyncOperation.progress < 0.8f)//判断是否加载完毕
        {
            yield return m_AsyncOperation;//返回加载进度
        }
    }

    private void FixedUpdate()
    {
        switch (curState)
        {
            case STATE_LOADING_OPEN_UI: //开界面
                break;
            case STATE_LOADING_ASEETBUNDLE_WITHOUT_SCENE:
                break;
            case STATE_LOADING_IMMEDIATE_CHANGE_SCENE:
                // Until loadingNextScene has run, there is no operation to poll.
                if (null == m_AsyncOperation)
                {
                    return;
                }
                
                // Progress is scaled to 0–100 and reaches 100 at 0.9: 0.45 gives 45, and 0.9 gives
                // 100.
                all_process = m_AsyncOperation.progress < 0.9f ? (int)(m_AsyncOperation.progress * 100) : 100;
                // The bar is only updated when the UI flag is set and a slider is present.
                if (isOpenUI && proSlider != null)
                {
                    proSlider.value = all_process / 100f;
                    proText.text = proSlider.value * 100f + "%";    //进制百分比
                }

                if (all_process >= 100)
                {
                    // While a callback is registered, activation is left to it, for example
                    // through sceneActivation; the callback is invoked on every fixed step for as
                    // long as this state lasts.
                    if (null != SceneMgr._instance._loadSceneCallBack)
                    {
                        SceneMgr._instance._loadSceneCallBack();
                    }
                    else
                    {
                        // The scene activates on a later frame, so isDone is usually still false
                        // on the first pass; the next passes retry until it is true and then
                        // switch to the complete state, which ends this case.
                        m_AsyncOperation.allowSceneActivation = true;
                        if (m_AsyncOperation.isDone)
                            startCommonChange(STATE_LOAIDNG_COMPLETE);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 协程函数：卸载loading场景资源
    /// </summary>
    /// <returns></returns>
    IEnumerator deleteUILoadingScreen()
    {
        yield return 0;

        // Clears SceneMgr's callback, so the next load activates its scene from FixedUpdate on its
        // own.
        SceneMgr.getInstance().dispatchLoadSceneCallBack();

        if (isOpenUI)
        {
            CancelInvoke("ShowTips");
            isOpenUI = false;

            // The panel is destroyed only when the UI flag is set.
            Destroy(loadingPanel.gameObject);
        }
        if (null != SceneMgr.getInstance()._loadingScene)
        {
            // _loadingScene is this component, so the LoadingScreen destroys itself; Destroy takes
            // effect at the end of the frame, so the unload and garbage collection below still
            // run.
            Destroy(SceneMgr.getInstance()._loadingScene);
            SceneMgr.getInstance()._loadingScene = null;
            Resources.UnloadUnusedAssets();//卸载资源
            System.GC.Collect();//垃圾回收
        }
    }

    public void sceneActivation()
    {
        // Throws if called before loadingNextScene has started, since m_AsyncOperation is null
        // until then; if the scene is not done yet, the complete state is left to later calls.
        m_AsyncOperation.allowSceneActivation = true;
        if (m_AsyncOperation.isDone)
            startCommonChange(STATE_LOAIDNG_COMPLETE);
    }
    #endregion
}
