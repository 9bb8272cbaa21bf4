using System;

namespace BestHTTP.Extensions
{
    /// <summary>
    /// This interface is for classes that would like to receive a regular timed update.
    /// </summary>
    public interface IHeartbeat
    {
        /// <summary>
        /// This function will be called on the Unity Thread if the class is registered to the Heartbeats list.
        /// </summary>
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
