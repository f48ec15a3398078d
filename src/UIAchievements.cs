/*
 * Builds one row per visible achievement group by cloning a hidden template row and choosing which
 * tier of that group to show. Awake hides the template before Start clones it, so the template
 * never appears as a row itself. For each group, the tier comes from the last progress entry in
 * MissionManager whose key falls inside the group's key range. UIAchievementsInfo.SetData receives
 * the group key, the chosen tier and whether the whole group is finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievements : MonoBehaviour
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

    public void SetData()
    {
        foreach (var value in MissionData.i.achievements)
        {
            // A group is skipped when it has no tiers or when its first tier is marked as not
            // viewable.
            if (value.Value.Count < 1 || !value.Value[0].view)
                continue;

            GameObject temp = Instantiate(objItem);
            // The clone is parented next to the template so it lands in the same layout container.
            // Copying the local scale keeps it the same size after reparenting.
            temp.transform.SetParent(objItem.transform.parent);
            temp.transform.localScale = objItem.transform.localScale;

            UIAchievementsInfo item = temp.GetComponent<UIAchievementsInfo>();

            if (!item.gameObject.activeInHierarchy)
            {
                item.gameObject.SetActive(true);
            }

            // The range assumes the tier keys sit in order from first to last, so any key in the
            // progress list between min and max belongs to this group.
            var min = value.Value[0].key;
            var max = value.Value[value.Value.Count-1].key;

            MissionData.Data data = null;

            var stat = MonoSingleton<MissionManager>.i.achievementsList.FindLast(I => min <= I.key && I.key <= max);
            var complete = false;
            // No progress gives the first tier. A claimed reward moves to the next key; if there
            // is none, the last tier is shown as complete. An unclaimed tier is shown as it is.
            // Example: tiers 101–103 with claimed progress on 102 shows 103, not complete; claimed
            // progress on 103 shows 103, complete.
            if(stat == null)
            {
                data = value.Value[0];
            }
            else
            {
                complete = stat.reward ;
                if (stat.reward)
                {
                    data = value.Value.Find(I => I.key == stat.key +1);
                    if (data == null)
                    {
                        data = value.Value[value.Value.Count -1];
                    }
                    else
                    {
                        complete = false;
                    }
                }
                else
                {
                    data = value.Value.Find(I => I.key == stat.key);
                }
            }

            item.SetData(value.Key, data, complete);
        }
    }
}
