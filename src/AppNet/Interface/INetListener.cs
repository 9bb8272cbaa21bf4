/*
 * Callback contract: implementers receive each incoming packet as a string.
 */
using UnityEngine;

namespace AppNet.Interface {
    public interface INetListener {

        void receiveCallBack(string packet);
    }

}
