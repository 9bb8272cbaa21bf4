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
}
