/*
 * Loads style data once and serves it through static lookups. LoadStyleDatabase runs a coroutine
 * on Instance that picks a local StreamingAssets path or a download URL and waits for a
 * LoadingStyle component to finish loading. It then sizes the cache arrays, fills the style list
 * and the flat item list, and removes itself. The caches are static, so lookups keep working after
 * the component is destroyed, but every lookup needs the load to have finished. Per-kind and
 * per-style item lists are built on first request and then reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrileRa;

public class StyleDatabase : MonoBehaviour
{
    const string m_BundlePath = "bundle/";

    static LoadingStyle m_Index;
    /// <summary>
    /// Indexed by (int)eItemCollation. The none slot holds every item, and the other slots are
    /// filtered from it.
    /// </summary>
    static List<Item>[] m_ItemListByKind;
    /// <summary>
    /// One slot per style, in the same order as m_StyleList.
    /// </summary>
    static List<Item>[] m_ItemListByStyle;
    static List<StyleData> m_StyleList;

    public static StyleDatabase Instance;
    public static bool isDone = false;
    public static bool isOffline;
    public bool m_isOffline;
    public string AssetsBundlePath;
    public string BundlePath;

    void Awake()
    {
        // The static flag is copied from the inspector value here, so LoadStyleDatabase must be
        // called after Awake.
        isOffline = m_isOffline;
        Instance = this;
    }

    public static void LoadStyleDatabase()
    {
        Instance.StartCoroutine(Instance.IELoadStyleDatabase());
    }

    IEnumerator IELoadStyleDatabase()
    {
        if (isOffline)
        {
            AssetsBundlePath = Application.streamingAssetsPath + "/";
            // Both branches append "bundle/" to the base, so a streaming assets path P gives
            // "P/bundle/".
            BundlePath = AssetsBundlePath + m_BundlePath;
            msg.log("離線模式 - 從 " + BundlePath + " 中讀取資料");
        }
        else
        {
            AssetsBundlePath = GloablData.AssetsBundleDownloadURL;
            BundlePath = AssetsBundlePath + m_BundlePath;
            msg.log("連線模式 - 向 " + BundlePath + " 下載資料");
        }
        m_Index = gameObject.AddComponent<LoadingStyle>();
        // The caches below are built only after the loader coroutine has completed.
        yield return StartCoroutine(m_Index.load(AssetsBundlePath , BundlePath));
        // There are four kind slots, so an eItemCollation value that casts to 4 or more falls
        // outside this array.
        m_ItemListByKind = new List<Item>[4];
        m_ItemListByStyle = new List<Item>[m_Index.data_list.Count];

        // Order matters here, because GetItemList walks m_StyleList, which GetStyleList fills.
        GetStyleList();
        GetItemList();

        // Destroy(this) removes only this component; the LoadingStyle added above stays on the
        // GameObject.
        Destroy(this);
    }

    /// <summary>
    /// 取得所有裝備（Style資訊除外）
    /// </summary>
    /// <returns></returns>
    public static List<Item> GetItemList()
    {
        // Items are appended style by style with no check for duplicates, so an item listed in two
        // styles appears twice.
        if (m_ItemListByKind[(int)eItemCollation.none] == null)
        {
            m_ItemListByKind[(int)eItemCollation.none] = new List<Item>();

            for (int l_id = 0, l_idmax = m_StyleList.Count; l_id < l_idmax; l_id++)
            {
                Style l_style = m_StyleList[l_id].style;
                for (int l_id_item = 0, l_idmax_item = l_style.item_list.Count; l_id_item < l_idmax_item; l_id_item++)
                {
                    Item each_item = l_style.item_list[l_id_item];

                    m_ItemListByKind[(int)eItemCollation.none].Add(each_item);
                }
            }
        }

        return GetItemListByKind(eItemCollation.none);
    }

    /// <summary>
    /// 取得某一類型的所有裝備
    /// </summary>
    /// <param name="in_kind">裝備類型</param>
    /// <returns></returns>
    public static List<Item> GetItemListByKind(eItemCollation in_kind)
    {
        if (m_ItemListByKind[(int)in_kind] == null)
        {
            m_ItemListByKind[(int)in_kind] = new List<Item>();

            // Filtering reads the none slot, so GetItemList must have filled it first. A kind with
            // no items caches an empty list that is not rebuilt later.
            for (int id = 0, idmax = m_ItemListByKind[(int)eItemCollation.none].Count; id < idmax; id++)
            {
                Item each_item = m_ItemListByKind[(int)eItemCollation.none][id];
                if ( each_item.kind == in_kind )
                {
                    m_ItemListByKind[(int)in_kind].Add(each_item);
                }
            }
        }
        return m_ItemListByKind[(int)in_kind];
    }

    /// <summary>
    /// 取得單一 Item 資訊
    /// </summary>
    /// <param name="in_id">裝備的id</param>
    /// <returns></returns>
    public static Item GetItemById(string in_id)
    {
        return GetItemById(in_id, eItemCollation.none);
    }

    /// <summary>
    /// 取得單一 Item 資訊
    /// </summary>
    /// <param name="in_id">裝備的id</param>
    /// <param name="in_kind">裝備類型</param>
    /// <returns></returns>
    public static Item GetItemById(string in_id, eItemCollation in_kind)
    {
        // Returns the first item whose id matches. Otherwise it logs an error that names the kind
        // unless the kind is none, and returns null; a missing id "x" with kind none logs "item
        // not found:x".
        for (int id = 0, idmax = GetItemListByKind(in_kind).Count; id < idmax; id++)
        {
            Item each_item = m_ItemListByKind[(int)in_kind][id];
            if (each_item.id == in_id)
            {
                return each_item;
            }
        }
        msg.error("item not found:" + in_id + ((int)in_kind == (int)eItemCollation.none ? string.Empty : " in " + in_kind));
        return null;
    }

    /// <summary>
    /// 取得某一Style包含的所有裝備
    /// </summary>
    /// <param name="in_id">Style的id</param>
    /// <returns></returns>
    public static List<Item> GetItemListByStyle(string in_id)
    {
        // This is a linear search by id. The index of the first matching style is reused as the
        // key for the per-style cache.
        for (int id = 0, idmax = m_StyleList.Count; id < idmax; id++)
        {
            StyleData style = m_StyleList[id];
            if (style.id == in_id)
            {
                return GetItemListByStyleN(id);
            }
        }
        msg.error("style not found:" + in_id);

        return null;
    }

    public static List<Item> GetItemListByStyleN(int in_style)
    {
        // in_style indexes an array sized to the style count at load time, so it must lie between
        // 0 and that count minus one.
        if (m_ItemListByStyle[in_style] == null)
        {
            m_ItemListByStyle[in_style] = new List<Item>();

            Style style = m_StyleList[in_style].style;
            for (int id = 0, idmax = style.item_list.Count; id < idmax; id++)
            {
                m_ItemListByStyle[in_style].Add(style.item_list[id]);
            }
        }
        return m_ItemListByStyle[in_style];
    }

    /// <summary>
    /// 取得所有Style
    /// </summary>
    /// <returns></returns>
    public static List<StyleData> GetStyleList()
    {
        // The list is copied once from the loader's data_list, so later changes to data_list are
        // not picked up.
        if (m_StyleList == null)
        {
            m_StyleList = new List<StyleData>();
            for (int id = 0, idmax = m_Index.data_list.Count; id < idmax; id++)
            {
                m_StyleList.Add(m_Index.data_list[id]);
            }
        }
        return m_StyleList;
    }
    /// <summary>
    /// 取得某一Style的資訊
    /// </summary>
    /// <param name="in_id">Style的id</param>
    /// <returns></returns>
    public static StyleData GetStyleById(string in_id)
    {
        for (int id = 0, idmax = m_StyleList.Count; id < idmax; id++)
        {
            StyleData style = m_StyleList[id];
            if (style.id == in_id)
            {
                return style;
            }
        }
        msg.error("style not found:" + in_id);

        return null;
    }

    public static StyleData GetStyleBy_N(int in_style)
    {
        // An index at or past Count logs an error and returns null.
        if (in_style < m_StyleList.Count)
        {
            return m_StyleList[in_style];
        }
        msg.error("style index out of range:" + in_style);
        return null;
    }

}
