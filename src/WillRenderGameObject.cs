/*
 * Each Update sets IsRender by checking whether Unity called OnWillRenderObject since the previous
 * Update, which it does when a camera renders this object.
 */
using UnityEngine;
/// <summary>
/// 检测某个对象是否被渲染
/// </summary>
public class WillRenderGameObject : MonoBehaviour
{
    bool _bIsRender;
    private float _curTime;
    private float _lostTime;

    public bool IsRender
    {
        get { return _bIsRender; }
    }
    void OnWillRenderObject()
    {
        _curTime = Time.time;
    }
    void _UpdataRenderTime()
    {
        _bIsRender = _curTime != _lostTime ? true : false;
        _lostTime = _curTime;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        _UpdataRenderTime();
    }
}
