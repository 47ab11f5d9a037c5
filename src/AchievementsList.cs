/*
 * Builds and refreshes a scrolling NGUI grid with one row per achievement record from DataReader.
 * On enable it looks up the scroll view and grid under fixed child paths. SetObjectList then
 * either creates rows from the CreateObj template on the first pass or re-applies data to the rows
 * it already has. Finally it snaps the panel back to the origin and repositions the grid. Each
 * row's GameObject name holds the achievement ID, which SetObject parses to fetch that row's data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AchievementsList : MonoBehaviour
{
    /// <summary>
    /// Cached instance; the Instance getter fills it with a scene search on first access, or again
    /// once the cached object has been destroyed.
    /// </summary>
    private static AchievementsList _Instance;

    public static AchievementsList Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof(AchievementsList)) as AchievementsList;

            return _Instance;
        }
    }

    public GameObject CreateObj;
    UIGrid ObjGrid;
    UIScrollView ObjScrollView;
    public List<GameObject> ObjectList = new List<GameObject>();

    void OnEnable()
    {
        // Both child paths must match the prefab hierarchy and are looked up again on every
        // enable.
        ObjScrollView = gameObject.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        ObjGrid = gameObject.transform.FindChild("ScrollView/Center").GetComponent<UIGrid>();

        SetObjectList();
    }

    public void SetObjectList()
    {
        // Rows are built only while the list is empty; otherwise existing rows are refreshed in
        // place, so records added to the data list after the first build get no row.
        if (ObjectList.Count == 0)
        {
            ObjListInit();
            
            for (int i = 0; i < DataReader.Instance.AchievementsDataList.Count; i++)
            {
                GameObject obj = NGUITools.AddChild(ObjGrid.gameObject, CreateObj);
                obj.SetActive(true);
                // The ID stored as the name is what SetObject parses back, so the name must stay a
                // plain integer.
                obj.name = DataReader.Instance.AchievementsDataList[i].ID.ToString();

                SetObject(obj, i);

                ObjectList.Add(obj);
            }
        }
        else
        {
            for (int i = 0; i < ObjectList.Count; i++)
            {
                SetObject(ObjectList[i], i);
            }
        }

        // With fewer than six rows, each row's UIDragScrollView is turned off; for example, 4 rows
        // means dragging on any row does not scroll the view.
        if (ObjectList.Count < 6)
        {
            for (int i = 0; i < ObjectList.Count; i++)
            {
                ObjectList[i].GetComponent<UIDragScrollView>().enabled = false;
            }
        }

        // A SpringPanel is present only if one was added earlier; it is re-enabled with a zero
        // target so the view springs back to the origin.
        if (ObjScrollView.GetComponent<SpringPanel>() != null)
        {
            ObjScrollView.GetComponent<SpringPanel>().enabled = true;
            ObjScrollView.GetComponent<SpringPanel>().target = new Vector3(0, 0, 0);
        }

        // Forces the grid to lay out its children immediately rather than waiting for its own
        // update.
        ObjGrid.repositionNow = true;
        ObjGrid.Reposition();
    }

    public void SetObject(GameObject obj, int Index)
    {
        // int.Parse throws if the row name is not an integer.
        AchievementsData d = DataReader.Instance.GetAchievementsData(int.Parse(obj.name));

        obj.GetComponent<AchievementsObject>().UISet(d);
    }

    public void ObjListInit()
    {
        for (int i = 0; i < ObjectList.Count; i++)
        {
            // Destroys each row GameObject before the list of references is cleared.
            NGUITools.Destroy(ObjectList[i]);
        }
        ObjectList.Clear();
    }

    /// <summary>
    /// Language-change message receiver; it does nothing, so rows keep their text until
    /// SetObjectList runs again.
    /// </summary>
    void MsgChangeLanguage()
    {
    }
}
