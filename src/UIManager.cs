/*
 * Keeps the UI panels for the current screen. LoadUIPrefabs reads a comma-separated prefab path
 * list for a screen type from DatasManager and caches each prefab under the PanelName value taken
 * from its file name. OpenPanel reuses a shown panel, moves a hidden one back to shown, or
 * instantiates the cached prefab under Appdelegete's UI root. Each panel name sits in at most one
 * of showedPanels and hidedPanels, and the methods move entries between the two without changing
 * whether the objects are active. The back stack only changes for full-screen panels, and
 * IsFullScreenPanel as written accepts none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake sets this; later instances leave it pointing at the first.
    /// </summary>
    public static UIManager instance;

    private TextAsset panelsPathConfig;
    /// <summary>
    /// A field initializer, so the DatasManager instance is fetched when the component is created,
    /// before Awake.
    /// </summary>
    private DatasManager datasManager = DatasManager.getDataInstance();

    //预制体对象池
    private Dictionary<Define.PanelName, GameObject> prefabsDict = new Dictionary<Define.PanelName, GameObject>();

    //创建显示的面板 
    public Dictionary<Define.PanelName, GameObject> showedPanels = new Dictionary<Define.PanelName, GameObject>();

    //关闭的面板 
    public Dictionary<Define.PanelName, GameObject> hidedPanels = new Dictionary<Define.PanelName, GameObject>();

    //管理界面，实现界面回退
    private Stack<List<Define.PanelName>> uiStack = new Stack<List<Define.PanelName>>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {

    }
    void Update()
    {
        
    }

    /// <summary>
    /// 加载场景预制件
    /// </summary>
    public void LoadUIPrefabs(int screenType = 0)
    {
        //切换不同场景读取不同预制体路径集合
        DataDefine.SceneRes sceneData = new DataDefine.SceneRes();
        // Only types 2, 3 and 4 are looked up; any other type sets sceneData to null and loads
        // nothing.
        switch (screenType)
        {
            case 2:
                sceneData = datasManager.GetSceneResData(2);
                break;
            case 3:
                sceneData = datasManager.GetSceneResData(3);
                break;
            case 4:
                sceneData = datasManager.GetSceneResData(4);
                break;
            default:
                sceneData = null;
                break;
        }
        // A UIPrefabs value of "0" means the screen has no prefabs to load.
        if (null != sceneData && sceneData.UIPrefabs != "0")
        {
            string[] pathArr = sceneData.UIPrefabs.Split(',');

            //把面板预设体加载到perfabsDict
            Define.PanelName tempPanelData = 0;
            Debuger.Log("--------------------------------------------------------------------");
            for (int i = 0; i < pathArr.Length; i++)
            {
                string[] pathRes = pathArr[i].Split('/');
                // For "Main/UIShop", the last segment is "UIShop", Replace drops every "UI" in it
                // and leaves "Shop", and Enum.Parse maps that to the PanelName member; a name with
                // no matching member throws.
                tempPanelData = (Define.PanelName)System.Enum.Parse(typeof(Define.PanelName), pathRes[pathRes.Length - 1].Replace("UI", System.String.Empty));
                // Names already cached are skipped and nothing is removed, so prefabs from earlier
                // screens stay in the cache.
                if (!prefabsDict.ContainsKey(tempPanelData))
                {
                    // The path is relative to a Resources folder; a missing asset is logged and
                    // skipped without stopping the loop.
                    Object obj = Resources.Load("Prefabs/UISystem/" + pathArr[i]);
                    if (obj == null)
                    {
                        Debuger.Log("PanelPerfab is missing: " + tempPanelData);
                        continue;
                    }
                    else
                    {
                        // If the asset is not a GameObject, the as cast gives null and that null
                        // is stored.
                        prefabsDict.Add(tempPanelData, obj as GameObject);
                    }
                }
            }
            Debuger.Log("--------------------------------------------------------------------");
        }
    }

    public void Init()
    {
        // Destroys every panel object and empties the back stack; the prefab cache keeps its
        // entries.
        DestroyAllPanels();
    }

    /// <summary>
    /// 打开具体的界面
    /// </summary>
    /// <param name="panelName">界面枚举值</param>
    /// <param name="args">参数</param>
    /// <returns></returns>
    public GameObject OpenPanel(Define.PanelName panelName, params object[] args)
    {
        GameObject gameObj = OpenCurPanel(panelName, args);
        // The new panel is opened first, so ClosePrePanel can skip it by name while it collects
        // the panels to hide.
        ClosePrePanel(panelName);
        return gameObj;
    }

    /// <summary>
    /// 关闭具体的界面
    /// </summary>
    /// <param name="panelName">具体要关闭的界面枚举值</param>
    /// <param name="args">参数</param>
    public void ClosePanel(Define.PanelName panelName, params object[] args)
    {
        // Panels saved on the stack are restored before the current one moves to the hidden set.
        OpenPrePanel(panelName);
        CloseCurPanel(panelName, args);
    }


    /// <summary>
    /// 是否显示当前界面
    /// </summary>
    /// <param name="panelName">当前界面枚举值</param>
    /// <param name="args">参数</param>
    private GameObject OpenCurPanel(Define.PanelName panelName, params object[] args)
    {
        GameObject gameObj = null;

        //如果字典中存在该界面，则返回指定的gameobject
        if (showedPanels.ContainsKey(panelName))
        {
            gameObj = showedPanels[panelName];
        }
        else if (hidedPanels.ContainsKey(panelName))
        {
            // Moves the entry back into showedPanels; the object's active state is not touched.
            gameObj = ShowPanel(panelName, args);
        }
        else
        {
            gameObj = CreatePanel(panelName, args);
        }

        return gameObj;
    }

    /// <summary>
    /// 显示一个面板
    /// </summary>
    /// <param name="panelName"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    private GameObject ShowPanel(Define.PanelName panelName, params object[] args)
    {
        // The indexer throws KeyNotFoundException for an absent name; OpenCurPanel checks
        // hidedPanels before calling this.
        GameObject gameObj = hidedPanels[panelName];
        //把要显示面板对象放入到showedPanels
        showedPanels.Add(panelName, gameObj);
        //把该面板从hidedPanels中移除
        hidedPanels.Remove(panelName);
        return gameObj;
    }

    /// <summary>
    /// 打開一个面板
    /// </summary>
    /// <param name="panelName"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    private GameObject CreatePanel(Define.PanelName panelName, params object[] args)
    {
        if (prefabsDict.ContainsKey(panelName))
        {
            GameObject openGameObj = prefabsDict[panelName];

            //实例化
            GameObject panelObj = GameObject.Instantiate(openGameObj);
            //获取要打开的面板对象
            Transform trans = Appdelegete.getInstance()._uiRoot.transform;
            RectTransform panelTransform = panelObj.GetComponent<RectTransform>();
            // Zero offsets make the panel match its anchor rectangle, which fills the UI root when
            // the prefab's anchors stretch.
            panelTransform.SetParent(trans);
            panelTransform.localScale = Vector3.one;
            panelTransform.offsetMin = Vector2.zero;
            panelTransform.offsetMax = Vector2.zero;

            //把该面板对象缓存进showPanels
            showedPanels.Add(panelName, panelObj);

            return panelObj;
        }
        Debuger.Log(panelName + "不存在！");
        // An unknown panel still gets an object back: a new empty GameObject that is not stored in
        // either dictionary.
        return new GameObject();
    }

    //关闭当前界面
    /// <summary>
    /// 控制当前界面
    /// </summary>
    private void CloseCurPanel(Define.PanelName panelName, params object[] args)
    {
        //如果字典中已经存在指定面板，则将该面板移入hidePanels
        if (showedPanels.ContainsKey(panelName))
        {
            GameObject panelObj = showedPanels[panelName];
            //把该面板缓存进hidePanels
            hidedPanels.Add(panelName, panelObj);
            showedPanels.Remove(panelName);
        }
        else
        {
            return;
        }
    }

    //关闭所有界面
    /// <summary>
    /// 关闭所有界面
    /// </summary>
    public void CloseAllPanels()
    {
        foreach (KeyValuePair<Define.PanelName, GameObject> showPanel in showedPanels)
        {
            // Entries only move to the hidden set; no object is hidden or destroyed.
            hidedPanels.Add(showPanel.Key, showPanel.Value);
        }
        showedPanels.Clear();
    }
    
    //删除关闭的界面
    /// <summary>
    /// 删除关闭的界面
    /// </summary>
    public void DestroyPanel(Define.PanelName panelName, params object[] args)
    {
        GameObject gameObj = null;
        if (showedPanels.ContainsKey(panelName))
        {
            gameObj = showedPanels[panelName];
            // Destroy takes effect at the end of the frame, while the dictionary entry is removed
            // at once.
            Destroy(gameObj);
            showedPanels.Remove(panelName);
        }
        else if (hidedPanels.ContainsKey(panelName))
        {
            gameObj = hidedPanels[panelName];
            Destroy(gameObj);
            hidedPanels.Remove(panelName);
            return;
        }
        else
        {
            return;
        }
    }

    //删除所有界面
    /// <summary>
    /// 删除所有界面
    /// </summary>
    public void DestroyAllPanels()
    {
        //清空回退界面的管理栈
        uiStack.Clear();

        // Keys are copied into a list before the loop; after every object is destroyed, the
        // dictionary is cleared in one step.
        List<Define.PanelName> showPanelName = new List<Define.PanelName>(showedPanels.Keys);
        //循环删除所有集合中的界面
        if (showPanelName.Count > 0)
        {
            for (int i = 0; i < showPanelName.Count; i++)
            {
                Destroy(showedPanels[showPanelName[i]]);
            }
            showedPanels.Clear();
        }
        //删除hiden界面
        showPanelName = new List<Define.PanelName>(hidedPanels.Keys);
        if (showPanelName.Count > 0)
        {
            for (int i = 0; i < showPanelName.Count; i++)
            {
                Destroy(hidedPanels[showPanelName[i]]);
            }
            hidedPanels.Clear();
            showPanelName.Clear();
        }
    }

    //是否打开上一个界面
    /// <summary>
    /// 打开上一个界面
    /// </summary>
    /// <param name="panelName"></param>
    private void OpenPrePanel(Define.PanelName panelName)
    {
        //判断该面板对象是否属于全屏界面，如果是就弹栈
        if (IsFullScreenPanel(panelName))
        {
            //获取弹出的list
            List<Define.PanelName> popPanelList = UIStackPop();
            //循环显示list集合里面的界面
            if (popPanelList != null && popPanelList.Count > 0)
            {
                // UIStackPop returns null on an empty stack, and the check above covers that.
                for (int i = 0; i < popPanelList.Count; i++)
                {
                    OpenCurPanel(popPanelList[i]);
                }
            }
        }
    }

    //是否关闭上一个界面
    /// <summary>
    /// 参数：上一个界面的枚举
    /// </summary>
    /// <param name="panelName"></param>
    private void ClosePrePanel(Define.PanelName panelName)
    {
        //判断该面板对象是否属于全屏界面，如果是就入栈
        if (IsFullScreenPanel(panelName))
        {
            // Collects every shown full-screen or popup panel except the one being opened, saves
            // the list on the stack, then moves those panels to the hidden set.
            List<Define.PanelName> pushPanelList = new List<Define.PanelName>();

            foreach (KeyValuePair<Define.PanelName, GameObject> showPanel in showedPanels)
            {
                //判断是否为当前打开界面的同属性界面
                if (IsFullScreenPanel(showPanel.Key) || IsPopups1Panel(showPanel.Key))
                {
                    if (showPanel.Key != panelName)
                    {
                        pushPanelList.Add(showPanel.Key);
                    }
                }
            }
            //把打开的界面进行入栈操作
            UIStackPush(pushPanelList);

            //把面板集合中对应枚举值删除
            for (int i = 0; i < pushPanelList.Count; i++)
            {
                CloseCurPanel(pushPanelList[i]);
            }
        }
    }

    /// <summary>
    /// 判断是否是全屏界面
    /// </summary>
    /// <param name="panelName"></param>
    /// <returns></returns>
    public bool IsFullScreenPanel(Define.PanelName panelName)
    {
        // panelType starts as None and is never derived from panelName, so this returns false for
        // every panel; IsPopups1Panel does the same, and OpenPanel and ClosePanel therefore leave
        // the stack untouched.
        Define.PanelType panelType = Define.PanelType.None;

        if (panelType == Define.PanelType.FullScreen)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断是不是弹出类窗体
    /// </summary>
    /// <param name="panelName"></param>
    /// <returns></returns>
    public bool IsPopups1Panel(Define.PanelName panelName)
    {
        Define.PanelType panelType = Define.PanelType.None;

        if (panelType == Define.PanelType.Popups_1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 将界面压入界面管理栈
    /// </summary>
    public void UIStackPush(List<Define.PanelName> curPanelList)
    {
        uiStack.Push(curPanelList);
    }

    /// <summary>
    /// 界面出栈
    /// </summary>
    /// <returns></returns>
    public List<Define.PanelName> UIStackPop()
    {
        List<Define.PanelName> popPanelList = new List<Define.PanelName>();
        if (uiStack.Count > 0)
        {
            popPanelList = uiStack.Pop();
        }
        else
        {
            // Returns null rather than an empty list when the stack is empty.
            popPanelList = null;
        }
        return popPanelList;
    }

    /// <summary>
    /// 打开等待动画
    /// </summary>
    /// <param name="callBack"></param>
    public void ShowWaitAnim(UnityEngine.Events.UnityAction callBack = null)
    {
        // Only the most recent callback is kept, and HideWaitAnim runs it only when asked to.
        failCallBack = callBack;
        // Started by name so that StopCoroutine("PlayWaitAnim") in HideWaitAnim can stop it.
        StartCoroutine("PlayWaitAnim");
    }

    /// <summary>
    /// 隐藏等待动画
    /// </summary>
    /// <param name="isExecuteCallBack"></param>
    public void HideWaitAnim(bool isExecuteCallBack = false)
    {
        if (isExecuteCallBack && failCallBack != null)
        {
            failCallBack();
        }
        StopCoroutine("PlayWaitAnim");
        // Nothing assigns loadingAnim, so it is only shown or hidden when it is there.
        if (loadingAnim != null)
        {
            loadingAnim.SetActive(false);
        }
        isTimer = false;
    }

    private GameObject loadingAnim;
    private bool isTimer;
    private float timerOffset;

    /// <summary>
    /// 播放动态等待动画
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayWaitAnim()
    {
        // If HideWaitAnim runs within this half second, the coroutine stops here and the animation
        // never appears.
        yield return new WaitForSeconds(0.5f);
        if (loadingAnim != null)
        {
            loadingAnim.SetActive(true);
        }
        //动画设置变量
        timerOffset = 0;
        // isTimer is set here and cleared in HideWaitAnim, so it stays true only while the wait
        // animation is running.
        isTimer = true;
    }

    UnityAction failCallBack;

}
