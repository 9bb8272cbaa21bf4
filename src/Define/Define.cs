using UnityEngine;

namespace Define
{
    /// <summary>
    /// Global flag shared across the app. It starts true on each launch.
    /// </summary>
    public static class PanelState
    {
        public  static bool First = true;
    }

    public static class  CommonPanelType
    {
        public static int ClipBoard = 1;
    }

    /// <summary>
    /// Panels that UIManager loads from the SceneRes table: the last path part less "UI".
    /// </summary>
    public enum PanelName
    {
        CommonDialog,
        CommonDialogAuto,
        CommonLoad,
        CoverPanel,
        VerifyPhone,
        VerifyCode,
        VerifyIdentity,
        VerifyInviteCode,
        NickNameSet,
        MainPanel
    }

    public enum PanelType
    {
        None,
        FullScreen,
        Popups_1
    }
}
