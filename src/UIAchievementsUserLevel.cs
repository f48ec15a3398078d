/*
 * Lists every user-level mission as a row, cloning a template that Awake hides first. Each row's
 * completed flag is the reward state of the matching entry in MissionManager.userLevelList, or
 * false when no entry has that key.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementsUserLevel : MonoBehaviour
{
    public GameObject objItem;

    private void Awake()
    {
        if (objItem.activeInHierarchy)
        {
            objItem.SetActive(false);
        }
    }

    private void Start()
    {
        SetData();
    }

    private void SetData()
    {
        var list = MissionData.i.GetDataType(MissionData.MISSION_TYPE.USER_LEVEL);

        foreach(var data in list)
        {
            GameObject temp = Instantiate(objItem);
            // Reparenting next to the template and copying its scale places each clone in the same
            // layout at the same size.
            temp.transform.SetParent(objItem.transform.parent);
            temp.transform.localScale = objItem.transform.localScale;

            UIAchievementsUserLevelInfo item = temp.GetComponent<UIAchievementsUserLevelInfo>();

            if (!item.gameObject.activeInHierarchy)
            {
                item.gameObject.SetActive(true);
            }

            var stat = MonoSingleton<MissionManager>.i.userLevelList.Find(I => I.key == data.key);

            item.SetData(data, stat == null ? false : stat.reward);
        }
    }
}
