/*
 * Runs a skill screen made of a fixed row of slot widgets, filled from the manager's slot list,
 * and a pooled list of skill rows built from the shared skill list. The public selectSkill field
 * sets the mode that both child widget types read: null means browsing, and non-null means a slot
 * was picked and the rows offer a swap. Child widgets call OnSkillChangeSelect or
 * OnSkillChangeCancel, which re-sort the shared list and rebuild everything through SetData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBlockSkill : MonoBehaviour
{
    public Button buttonBack;
    public GameObject objItem;

    /// <summary>
    /// Pool of row widgets reused by index on every rebuild; it only grows, and surplus rows stay
    /// hidden in it.
    /// </summary>
    UIBlockSkillItem[] items = new UIBlockSkillItem[0];
    UIBlockSlotItem[] slots;

    [HideInInspector]
    public SkillStat selectSkill;

    bool bstart;
    private void Awake()
    {
        // Gathered once, and this order decides which slot-list entry each widget shows.
        slots = GetComponentsInChildren<UIBlockSlotItem>();

        if (objItem.activeInHierarchy)
            objItem.SetActive(false);
    }

    private void Start()
    {
        buttonBack.onClick.AddListener(() =>
        {
            selectSkill = null;
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.BACK);
        
        });

        // Slotted skills come first in slot order, unslotted ones (SLOT 0) come last, and ties are
        // broken by ID; for example, slots 0, 2, 1 come out as 1, 2, 0.
        MonoSingleton<SkillManager>.i.skillList.Sort((SkillStat a, SkillStat b) =>
        {
            if (a.SLOT == b.SLOT)
                return a.ID.CompareTo(b.ID);
            else
            {
                if (a.SLOT == 0 || b.SLOT == 0)
                    return b.SLOT.CompareTo(a.SLOT);
                else
                    return a.SLOT.CompareTo(b.SLOT);
            }
        });

        bstart = true;
        // The first OnEnable runs before Start and returns early on bstart, so this call does the
        // first build.
        OnEnable();
    }

    private void OnEnable()
    {
        if (!bstart)
            return;

        selectSkill = null;
        SetData();
    }
    void SetData()
    {
        List<SkillStat> slotlist = MonoSingleton<SkillManager>.i.GetBlockSlotList();

        int count = 0;
        foreach (var item in slotlist)
        {
            // Slot-list entries beyond the number of slot widgets are dropped.
            if (count >= slots.Length)
                break;
            slots[count].SetData(item);
            count++;
        }

        List<UIBlockSkillItem> tempList = new List<UIBlockSkillItem>();
        count = 0;
        foreach (var item in MonoSingleton<SkillManager>.i.skillList)
        {
            UIBlockSkillItem skill_item = null;
            if (count < items.Length)
                skill_item = items[count];
            else
            {
                // Clones copy the hidden template and start inactive, hence the activation below.
                GameObject obj = Instantiate<GameObject>(objItem);
                obj.transform.SetParent(objItem.transform.parent);
                obj.transform.localScale = objItem.transform.localScale;

                skill_item = obj.GetComponent<UIBlockSkillItem>();
            }

            if (skill_item == null)
                break;

            if (!skill_item.gameObject.activeInHierarchy)
                skill_item.gameObject.SetActive(true);

            skill_item.SetData(item);

            tempList.Add(skill_item);
            count = tempList.Count;
        }

        // Rows past the last skill are hidden but kept in the array for later reuse.
        for (; count < items.Length; count++)
        {
            if (items[count].gameObject.activeInHierarchy)
                items[count].gameObject.SetActive(false);

            tempList.Add(items[count]);
        }

        items = tempList.ToArray();
    }

    public void OnSkillChangeSelect(SkillStat stat)
    {
        // Plain ascending slot order, so unslotted (SLOT 0) skills are listed first while a
        // replacement is chosen.
        MonoSingleton<SkillManager>.i.skillList.Sort((SkillStat a, SkillStat b) =>
        {
            if (a.SLOT == b.SLOT)
                return a.ID.CompareTo(b.ID);
            else
                return a.SLOT.CompareTo(b.SLOT);
        });

        selectSkill = stat;
        SetData();
    }

    public void OnSkillChangeCancel()
    {
        MonoSingleton<SkillManager>.i.skillList.Sort((SkillStat a, SkillStat b) =>
        {
            if (a.SLOT == b.SLOT)
                return a.ID.CompareTo(b.ID);
            else
            {
                if (a.SLOT == 0 || b.SLOT == 0)
                    return b.SLOT.CompareTo(a.SLOT);   //슬롯돌아온거
                else
                    return a.SLOT.CompareTo(b.SLOT);
            }
        });

        selectSkill = null;
        SetData();
    }
}
