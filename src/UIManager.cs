/*
 * Shows, creates and removes UI panels cloned from prefabs named by a UIAtt attribute on each
 * panel type. LoadPrefab caches one prefab per type. Show keeps at most one live panel per type in
 * panelList, while Create makes any number of units, kept in uiUnits. UI.UI instances that report
 * IsStackable go onto UIBackStack, whose top entry receives Escape in Update, where destroyed
 * panels and stack entries are also pruned.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Client.Unity;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//面板管理器 用来管理显示与隐藏面板
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// A dictionary that also keeps its entries in insertion order in a list, so panels can be
    /// walked by index; the Add, Remove and Clear here hide the base ones to keep both in step.
    /// </summary>
    public class UIDictionary : Dictionary<Type, MonoBehaviour>
    {
        public struct UIPair
        {
            public UIPair(Type key, MonoBehaviour value)
            {
                this.key = key;
                this.value = value;
            }

            public static UIPair NULL = new UIPair(null, null);

            public Type key;
            public MonoBehaviour value;
        }

        private List<UIPair> list = new List<UIPair>();

        public UIPair GetListbyIndex(int i)
        {
            if (i < 0 || i >= list.Count)
                return UIPair.NULL;

            return list[i];
        }

        public void Add(Type key, MonoBehaviour value)
        {
            UIPair pair;
            pair.key = key;
            pair.value = value;
            list.Add(pair);
            base.Add(key, value);
        }

        /// <summary>
        /// Removes the first list entry with this key, then the dictionary entry.
        /// </summary>
        public void Remove(Type key)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].key != key)
                    continue;

                list.Remove(list[i]);
                break;
            }

            base.Remove(key);
        }

        public void Clear()
        {
            list.Clear();
            base.Clear();
        }
    }

    private static UIManager instance;

    public Camera UICamera;

    public List<UI.UI> UIBackStack;

    /// <summary>
    /// Prefab components loaded by LoadPrefab, one per panel type, reused by Show and Create.
    /// </summary>
    private Dictionary<Type, MonoBehaviour> prefapList = new Dictionary<Type, MonoBehaviour>();
    public Canvas MainCanvas;
    public RectTransform CanvasTransform;
    private UIDictionary panelList = new UIDictionary();
    private List<MonoBehaviour> uiUnits = new List<MonoBehaviour>();
    private bool clearAfterFrame;

    /// <summary>
    /// Marks a panel type with the asset name that LoadPrefab passes, along with the bundle name
    /// "ui_prefab.unity3d", to ResourceManagerNew.
    /// </summary>
    public class UIAtt : System.Attribute
    {
        public UIAtt(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }

    public UIManager()
    {
        UIBackStack = new List<UI.UI>();
    }

    public static UIManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        MainCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        CanvasTransform = MainCanvas.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Only acts on units made by Create; it sets IsDestroyed so a later HideOrDestroy does not
    /// call OnDestroy again, but it does not call OnDestroy itself.
    /// </summary>
    public void Destory(MonoBehaviour monoBehaviour)
    {
        if (uiUnits.Contains(monoBehaviour))
        {
            var ui = monoBehaviour as UI.UI;
            if (ui != null)
            {
                ui.IsDestroyed = true;
            }
            GameObject.Destroy(monoBehaviour.gameObject);
            uiUnits.Remove(monoBehaviour);
        }
    }

    /// <summary>
    /// Returns the cached prefab if there is one; otherwise the first UIAtt on T names the asset to
    /// load, and a type without UIAtt yields null.
    /// </summary>
    public UnityEngine.Object LoadPrefab<T>() where T : MonoBehaviour
    {
        MonoBehaviour value = null;
        Type key = typeof(T);
        if (prefapList.TryGetValue(key, out value))
        {
            return value;
        }
        object[] o = typeof(T).GetCustomAttributes(false);
        if (o == null || o.Length == 0)
            return null;
        for (int i = 0; i < o.Length; ++i)
        {
            object obj = o[i];
            if (obj is UIAtt)
            {
                var attr = obj as UIAtt;
                GameObject assetObj = ResourceManagerNew.Instance.Load("ui_prefab.unity3d", attr.Name) as GameObject;
                if (assetObj == null)
                    assetObj = null;
                T ui = assetObj.GetComponent<T>();
                prefapList.Add(typeof(T), ui);
                return ui;
            }
        }
        return null;
    }

    /// <summary>
    /// A second Show of the same type returns the existing panel instead of a new copy. The clone
    /// is parented to MainCanvas with worldPositionStays false and loses the "(Clone)" suffix Unity
    /// adds to its name.
    /// </summary>
    public T Show<T>() where T : MonoBehaviour
    {
        Type key = typeof(T);

        MonoBehaviour value;
        if (panelList.TryGetValue(key, out value))
        {
            return value as T;
        }
        UnityEngine.Object assetObj = LoadPrefab<T>();
        value = Instantiate<T>(assetObj as T);
        panelList.Add(key, value);
        value.gameObject.SetActive(true);
        value.name = value.name.Replace("(Clone)", string.Empty);
        if (MainCanvas != null)
        {
            value.transform.SetParent(MainCanvas.transform, false);
        }
        var ui = value as UI.UI;
        if (ui != null && ui.IsStackable())
        {
            UIBackStack.Add(ui);
        }
        return value as T;
    }

    /// <summary>
    /// Unlike Show, every call makes a new instance, kept only in uiUnits; with no parent it goes
    /// under MainCanvas.
    /// </summary>
    public T Create<T>(Transform parent = null) where T : MonoBehaviour
    {
        MonoBehaviour value = null;
        UnityEngine.Object assetObj = LoadPrefab<T>();
        value = Instantiate<T>(assetObj as T);
        uiUnits.Add(value);
        value.gameObject.SetActive(true);
        if (parent != null)
        {
            value.transform.SetParent(parent, false);
        }
        else
        {
            value.transform.SetParent(MainCanvas.transform, false);
        }
        value.name = value.name.Replace("(Clone)", string.Empty);
        var ui = value as UI.UI;
        if (ui != null && ui.IsStackable())
        {
            UIBackStack.Add(ui);
        }
        return value as T;
    }

    /// <summary>
    /// OnDestroy is called directly and IsDestroyed is set because GameObject destruction is
    /// deferred to the end of the frame; the panel stays in UIBackStack until Update prunes it once
    /// it reads as null.
    /// </summary>
    public void Hide<T>() where T : MonoBehaviour
    {
        MonoBehaviour value;
        if (panelList.TryGetValue(typeof(T), out value))
        {
            var ui = value as UI.UI;
            if(ui != null)
            {
                ui.OnDestroy();
                ui.IsDestroyed = true;
            }
            Destroy(value.gameObject);
            panelList.Remove(typeof(T));
        }
    }
    /// <summary>
    /// Unregisters the object from uiUnits, or from panelList only when it is the registered panel
    /// of its type. It then destroys the object unless it is already marked destroyed, so OnDestroy
    /// runs once.
    /// </summary>
    public void HideOrDestroy(UI.UI uiObject)
    {
        if (uiUnits.Contains(uiObject))
        {
            uiUnits.Remove(uiObject);
        }
        else
        {
            Type type = uiObject.GetType();
            MonoBehaviour value;
            if (panelList.TryGetValue(type, out value) && value == uiObject)
            {
                panelList.Remove(type);
            }
        }
        if (!uiObject.IsDestroyed)
        {
            uiObject.OnDestroy();
            uiObject.IsDestroyed = true;
            Destroy(uiObject.gameObject);
        }
        
    }

    public T Get<T>() where T : MonoBehaviour
    {
        MonoBehaviour tmp;
        Type key = typeof(T);
        if (panelList.TryGetValue(key, out tmp))
        {
            return tmp as T;
        }
        return Show<T>();
    }

    public bool TryGetPanel<T>(out T panel) where T : MonoBehaviour
    {
        MonoBehaviour baseValue;
        bool b = panelList.TryGetValue(typeof(T), out baseValue);

        panel = baseValue as T;

        return b;
    }

    /// <summary>
    /// Destroys every panel and unit; entries already destroyed read as null and are skipped.
    /// UIBackStack is not emptied here but loses the destroyed entries in Update.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < panelList.Count; i++)
        {
            MonoBehaviour v = panelList.GetListbyIndex(i).value;
            if (v == null)
                continue;

            GameObject.Destroy(v.gameObject);
        }

        panelList.Clear();
        for (int i = 0; i < uiUnits.Count; i++)
        {
            MonoBehaviour m = uiUnits[i];
            if (m == null)
                continue;
            GameObject.Destroy(m.gameObject);
        }
        uiUnits.Clear();
    }

    public void ClearOnNextFrame()
    {
        clearAfterFrame = true;
    }


    public void RefreshUI<T>() where T : UI.UI
    {
        T ui;
        UIManager.Instance.TryGetPanel(out ui);

        if (ui != null)
            ui.RefreshUI();
    }

    void Update()
    {
        if (clearAfterFrame)
        {
            Clear();
        }
        clearAfterFrame = false;

        // At most one destroyed panel is removed per frame; the break avoids continuing over a
        // list that Remove has just shifted.
        for (int i = 0; i < panelList.Count; i++)
        {
            UIDictionary.UIPair pair = panelList.GetListbyIndex(i);
            if (pair.value == null)
            {
                panelList.Remove(pair.key);
                break;
            }
        }
        UIBackStack.RemoveAll(ui => ui == null);
        // Only the topmost stack entry gets Escape, and only when its CanEscape allows.
        if(UIBackStack.Count > 0)
        {
            if(Input.GetKeyUp(KeyCode.Escape) && UIBackStack[UIBackStack.Count-1].CanEscape())
            {
                UIBackStack[UIBackStack.Count-1].OnClickEscape();
            }
        }
    }

}
