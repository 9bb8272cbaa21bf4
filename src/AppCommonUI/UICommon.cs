/*
 * Provides one shared helper that shows three kinds of overlay panel through the app's UI manager:
 * a floating message that drifts upward and removes itself, a message dialog with one button and
 * an optional callback, and a spinning loading indicator. Each show method first asks the manager
 * to destroy any panel of the same name, then opens a fresh one and fills it in. The only state
 * kept between calls is the dialog's button, which createDialog stores and clearDialog releases.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using System;
using AppCommonUI;

namespace AppCommonUI
{
    /// <summary>
    /// 弹框类 
    /// 根据 参数设定 弹框内容 
    /// 全局单例存在
    /// </summary>
    public class UICommon
    {
        public static UICommon _instance;

        /// <summary>
        /// The button of the current message dialog, kept so clearDialog can remove its listeners;
        /// null before any dialog is built and after each clear.
        /// </summary>
        private Button _uiCommonBtnClose;
        /// <summary>
        /// 获取弹框单例
        /// </summary>
        /// <returns></returns>
        public static UICommon getInstance()
        {
            // Built on the first request; later calls return the same object. The field is public,
            // so whatever is assigned to it elsewhere is what gets returned.
            if (_instance == null)
            {
                _instance = new UICommon();
                return _instance;
            }
            return _instance;
        }
        ~UICommon()
        {
        }

        /// <summary>
        /// 创建飘窗提示弹框
        /// </summary>
        /// <param name="content">文本内容</param>
        public void createAutoDialog(string content, int type = 0)
        {
            // Removes a floating message still on screen so the new text is shown on its own
            // panel.
            clearAutoDialog();

            GameObject uiCommonPanel = Appdelegete.getInstance()._uiMgr.OpenPanel(Define.PanelName.CommonDialogAuto);
            //UI 层级放置到顶层位置
            uiCommonPanel.transform.SetSiblingIndex(4);

            Image uiCommonDialogBG = uiCommonPanel.transform.Find("Bg").GetComponent<Image>();
            // Clipboard-type messages get a fixed background width of 250 while keeping the prefab
            // height; other types keep the prefab size.
            if (type == Define.CommonPanelType.ClipBoard)
            {

                uiCommonDialogBG.rectTransform.sizeDelta = new Vector2(250, uiCommonDialogBG.rectTransform.sizeDelta.y);
                // Keeps the prefab's RGB and raises alpha so the background is drawn fully opaque.
                uiCommonDialogBG.color = new Color(uiCommonDialogBG.color.r, uiCommonDialogBG.color.g, uiCommonDialogBG.color.b, 255);
            }

            // The target is 60 units above the start, e.g. a background at y=300 ends at y=360
            // after 0.8 seconds.
            float autoDialogPosY = uiCommonDialogBG.rectTransform.position.y + 60;
            // SetUpdate(true) runs the tween on unscaled time, so the message still moves and
            // clears itself while the game is paused.
            uiCommonDialogBG.rectTransform.DOMoveY(autoDialogPosY, 0.8f).SetUpdate(true).SetEase(Ease.Linear).SetAutoKill(true).onComplete =
                delegate ()
                {
                    Debuger.Log("飘窗完毕");
                    clearAutoDialog();
                };

            Text uiCommonText = uiCommonPanel.transform.Find("Bg/TxtDialog").GetComponent<Text>();
            uiCommonText.text = content;
        }
        /// <summary>
        /// 销毁飘窗提示弹框清空数据
        /// </summary>
        private void clearAutoDialog()
        {
            Appdelegete.getInstance()._uiMgr.DestroyPanel(Define.PanelName.CommonDialogAuto);
        }
        /// <summary>
        /// 创建自定义弹框
        /// </summary>
        /// <param name="content">显示内容</param>
        /// <param name="callback">按钮回调</param>
        public void createDialog(string content, Action callback = null, string btncontent = "default")
        {
            clearDialog();
            GameObject uiCommonPanel = Appdelegete.getInstance()._uiMgr.OpenPanel(Define.PanelName.CommonDialog);
            //UI 层级放置到顶层位置
            uiCommonPanel.transform.SetSiblingIndex(4);

            Text uiCommonText = uiCommonPanel.transform.Find("Bg/TxtDialog").GetComponent<Text>();
            uiCommonText.text = content;
            //修改按钮名称
            Text uiCommonBtnVersionUrlText = uiCommonPanel.transform.Find("Bg/BtnClose/Text").GetComponent<Text>();
            // The value "default" leaves the prefab's button caption as it is.
            if (btncontent != "default")
            {
                uiCommonBtnVersionUrlText.text = btncontent;
            }

            //刷新点击事件
            _uiCommonBtnClose = uiCommonPanel.transform.Find("Bg/BtnClose").GetComponent<Button>();
            // Drops listeners left from earlier dialogs so a click runs only this call's callback.
            _uiCommonBtnClose.onClick.RemoveAllListeners();
            _uiCommonBtnClose.onClick.AddListener(delegate ()
            {
                //先回调 再销毁物体 因为有些弹窗销毁后 还需要显示
                if (callback != null)
                {
                    callback();
                }
                //弹框的按钮 统一销毁机制
                //所有弹框按钮  不是 去下载 的时候 销毁物体
                if (btncontent != "\u53bb\u4e0b\u8f7d")//去下载的汉字
                {
                    // Only when the caption equals the escaped label does the dialog stay open
                    // after the callback; every other caption closes it.
                    clearDialog();
                }
            });
        }
        /// <summary>
        /// 销毁弹框清空数据
        /// </summary>
        private void clearDialog()
        {
            // Guarded because createDialog calls this before any dialog has been built.
            if (_uiCommonBtnClose != null)
            {
                _uiCommonBtnClose.onClick.RemoveAllListeners();
                _uiCommonBtnClose = null;
            }

            Appdelegete.getInstance()._uiMgr.DestroyPanel(Define.PanelName.CommonDialog);
        }

        /// <summary>
        /// 打开Loading界面  一直存在
        /// </summary>
        public void openDialogLoading()
        {
            closeDialogLoading();

            GameObject uiCommonPanel = Appdelegete.getInstance()._uiMgr.OpenPanel(Define.PanelName.CommonLoad);
            //UI 层级放置到顶层位置
            uiCommonPanel.transform.SetSiblingIndex(3);

            Image uiCommonDialogLoad = uiCommonPanel.transform.Find("ImgLoad").GetComponent<Image>();
            // Turns -10 degrees every 0.2 seconds and, with -1 incremental loops, keeps adding to
            // it, about 50 degrees per second clockwise, with no end of its own.
            uiCommonDialogLoad.rectTransform.DORotate(new Vector3(0f, 0f, -10f), 0.2f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetUpdate(true).SetEase(Ease.Linear);
        }
        /// <summary>
        /// 关闭Loading
        /// </summary>
        public void closeDialogLoading()
        {
            Appdelegete.getInstance()._uiMgr.DestroyPanel(Define.PanelName.CommonLoad);
        }

    }


}
