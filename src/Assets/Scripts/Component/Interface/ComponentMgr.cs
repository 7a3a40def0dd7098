/*
 * Keeps one persistent manager object that holds a list of ILifeCycle plugins and forwards each
 * application lifecycle call to them in the order they were added. GetInstance reuses a
 * ComponentMgr already in the scene or creates a new GameObject for one. Init asks the native side
 * to sync through NativeInvoker's "componentSync" call. OnJavaInvoker passes strings from the
 * native side on to NativeInvoker.OnInvoker.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UnityMobileApp的入口，所有的与Native的交互必须通过此入口实现。
/// </summary>
public class ComponentMgr : MonoBehaviour
{
    private static ComponentMgr m_sInstance = null;
    public static ComponentMgr GetInstance()
    {
        if (m_sInstance == null)
        {
            // Looks for an existing ComponentMgr in the loaded scenes first, so an instance placed
            // in a scene is reused instead of duplicated.
            m_sInstance = FindObjectOfType(typeof(ComponentMgr)) as ComponentMgr;
            if (m_sInstance == null)
            {
                GameObject gameObject = new GameObject("ComponentMgr_GameObject");
                // Keeps the new object alive across scene loads, so the cached static reference
                // stays valid.
                DontDestroyOnLoad(gameObject);
                m_sInstance = gameObject.AddComponent<ComponentMgr>();
                // Set only on this creation path; an instance found by FindObjectOfType leaves
                // m_selfGameObject null, and GetObject then returns null.
                m_sInstance.m_selfGameObject = gameObject;
            }
        }
        return m_sInstance;
    }

    //对象池缓存的插件
    protected List<ILifeCycle> m_lstPlugin = new List<ILifeCycle>();

    protected GameObject m_selfGameObject;

    /// <summary>
    /// 必须调用，初始化之后才能正常的使用插件功能。
    /// </summary>
    public void Init()
    {
        //初始化C#中的插件
        InitPlugin();
    }

    /// <summary>
    /// 添加插件
    /// </summary>
    /// <param name="component">Component.</param>
    public void AddComponent(ILifeCycle component)
    {
        // Duplicates are not checked, so a plugin added twice receives every lifecycle call twice.
        m_lstPlugin.Add(component);
    }

    /// <summary>
    /// Removes the component.
    /// </summary>
    /// <param name="component">Component.</param>
    public void RemoveComponent(ILifeCycle component)
    {
        // List.Remove drops only the first matching entry and does nothing if the plugin is not in
        // the list.
        m_lstPlugin.Remove(component);
    }

    /// <summary>
    /// 应用程序启动
    /// </summary>
    public void ApplicationDidFinishLaunching()
    {
        // Adding or removing a plugin from inside one of these callbacks changes the list during
        // enumeration, and List then throws InvalidOperationException.
        foreach (ILifeCycle component in m_lstPlugin)
        {
            component.ApplicationDidFinishLaunching();
        }
    }

    /// <summary>
    /// 应用程序进入后台
    /// </summary>
    public void ApplicationDidEnterBackground()
    {
        foreach (ILifeCycle component in m_lstPlugin)
        {
            component.ApplicationDidEnterBackground();
        }
    }

    /// <summary>
    /// 应用程序进入前台
    /// </summary>
    public void ApplicationWillEnterForeground()
    {
        foreach (ILifeCycle component in m_lstPlugin)
        {
            component.ApplicationWillEnterForeground();
        }
    }


    /// <summary>
    /// 应用程序退出
    /// </summary>
    public void ApplicationWillExit()
    {
        foreach (ILifeCycle component in m_lstPlugin)
        {
            component.ApplicationWillExit();
        }
    }


    /// <summary>
    /// 调用原生接口初始化插件
    /// </summary>
    protected void InitPlugin()
    {
        LitJson.JsonData parms = new LitJson.JsonData();
        parms["data"] = "NativeInvoke--> Init Component";
        // The callback only logs and ignores the returned data, so Init returns before the native
        // side answers.
        NativeInvoker.GetInstance().AsyncInvoker("componentSync", parms,
               (jsonData) =>
               {
                   Debug.Log("C# componentSync  Callback Finished !!!!!!!!!!");
               }
               );
    }


    /// <summary>
    /// 接收Java调用Unity
    /// Java->Unity
    /// </summary>
    /// <param name="data">Data.</param>
    public void OnJavaInvoker(string data)
    {
        // The raw string is passed on unchanged, and NativeInvoker does all parsing and dispatch.
        NativeInvoker.GetInstance().OnInvoker(data);
    }

    /// <summary>
    /// 返回 自身的UnityObject
    /// </summary>
    public GameObject GetObject()
    {
        return m_selfGameObject;
    }
}
