/*
 * Lists the inventory heroes whose count is nonzero, built from the hero manager's count
 * dictionary into a pool of rows cloned from rectItem. SetData runs on enable and again on every
 * UPDATE event while the list is enabled. Rows raise UPDATE after moving a hero to equipment, so
 * the list and the two summary texts stay current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHeroInven : MonoBehaviour
{
    public Button buttonBack;
    public Text textState1;
    public Text textState2;

    public RectTransform rectItem;

    bool bstart;
    /// <summary>
    /// Row pool reused by index; it only grows, and unused rows stay hidden in it.
    /// </summary>
    UIHeroInvenItem[] items = new UIHeroInvenItem[0];
    private void Awake()
    {
        if(rectItem != null && rectItem.gameObject.activeSelf)
            rectItem.gameObject.SetActive(false);
    }

    private void Start()
    {
        buttonBack.onClick.AddListener(() =>
        {
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.BACK);
        });

        bstart = true;
        // Does the first build, which the early OnEnable skipped while bstart was false.
        OnEnable();
    }

    private void OnEnable()
    {
        if (!bstart)
            return;

        SetData();

        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
    }

    private void OnDisable()
    {
        if (MonoSingleton<EventManager>.IsInstance())
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
    }

    void SetData()
    {
        if (rectItem == null)
            return;

        List<UIHeroInvenItem> tempList = new List<UIHeroInvenItem>();

        List<int> heroIndex = new List<int>();

        //캐릭터
        foreach (var iter in MonoSingleton<HeroManager>.i.invenCount)
        {

            if (iter.Value == 0)
                continue;

            heroIndex.Add(iter.Key);
        }

        // Sorts by last decimal digit, descending, then by ID, descending. For example, 1013, 1021
        // and 1023 have digits 3, 1 and 3, and come out as 1023, 1013, 1021.
        heroIndex.Sort((int a, int b) =>
        {
            int gradeA = a % 10;
            int gradeB = b % 10;

            if (gradeA == gradeB)
                return b.CompareTo(a);

            return gradeB.CompareTo(gradeA);
        });

        int heroCount = 0;
        foreach (var ID in heroIndex)
        {
            // The count is read again from the dictionary, so a missing or zero entry is skipped.
            if (!MonoSingleton<HeroManager>.i.invenCount.ContainsKey(ID))
                continue;

            int count = MonoSingleton<HeroManager>.i.invenCount[ID];

            if (count == 0)
                continue;

            UIHeroInvenItem item = null;

            if (heroCount < items.Length)
                item = items[heroCount];
            else
            {
                GameObject obj = Instantiate<GameObject>(rectItem.gameObject, rectItem.parent);
                // Moves the clone to the end of its parent so the display order follows the sorted
                // order.
                obj.transform.SetAsLastSibling();

                item = obj.GetComponent<UIHeroInvenItem>();
            }

            // A clone without the row component is skipped, and the next hero gets a fresh clone
            // at the same pool index.
            if (item == null)
                continue;

            if (!item.gameObject.activeInHierarchy)
                item.gameObject.SetActive(true);

            // Takes the first inventory entry with this ID; the row's count comes from the
            // dictionary, not from this entry.
            HeroInven hero_inven = MonoSingleton<HeroManager>.i.heroInvenList.Find((HeroInven I) => { return I.ID == ID; });

            item.SetData(hero_inven, count);
            tempList.Add(item);
            heroCount = tempList.Count;
        }

        // Pooled rows beyond the heroes shown are hidden but kept for later rebuilds.
        for (int i = heroCount; i < items.Length; i++)
        {
            UIHeroInvenItem item = items[i];
            if (item.gameObject.activeInHierarchy)
                item.gameObject.SetActive(false);
            tempList.Add(item);
        }

        items = tempList.ToArray();

        // The summary shows the inventory hero total, then the hero list size against
        // HERO_SLOT_NUM.
        textState1.text = string.Format(StringManager.GetGUI(2040), MonoSingleton<HeroManager>.i.invenHeroCount);
        textState2.text = string.Format(StringManager.GetGUI(2041), MonoSingleton<HeroManager>.i.heroList.Count, MonoSingleton<HeroManager>.i.HERO_SLOT_NUM);
    }
}
