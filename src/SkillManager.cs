/*
 * Keeps the player's block skills as a list of SkillStat keyed by ID, filled from server responses
 * and updated by level and slot changes. A SLOT of zero means the skill isn't equipped. The
 * list-based setters and SetSkillSlot re-sort the list by ID after their changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One owned skill; a SLOT above zero marks the slot it is equipped in.
/// </summary>
public class SkillStat
{
    public int SLOT;
    public int ID;
    public int LEVEL;
    public int LIFE_TYPE;
    public string LIFE_TIME;
}

public class SkillManager : MonoSingleton<SkillManager>
{
	public List<SkillStat> skillList = new List<SkillStat>();
    void Start()
    {

    }

    public override void Init()
    {

    }

    /// <summary>
    /// Returns the first entry with this ID, or null when the skill isn't owned.
    /// </summary>
    public SkillStat GetSkillStat(int ID)
    {
        return skillList.Find(delegate (SkillStat I) {
            return I.ID == ID;
        });
    }

    /// <summary>
    /// Returns only equipped skills, ordered by slot number, in a new list, so sorting it leaves
    /// skillList untouched.
    /// </summary>
    public List<SkillStat> GetBlockSlotList()
    {
        List<SkillStat> list = skillList.FindAll(delegate (SkillStat I) {
            return I.SLOT > 0;
        });
        list.Sort(delegate (SkillStat a, SkillStat b) {
            if (a.SLOT == 0) return a.ID.CompareTo(b.ID);
            return a.SLOT.CompareTo(b.SLOT);
        });
        return list;
    }

    /// <summary>
    /// Upserts each server entry by ID and then sorts once by ID; skills absent from the response
    /// stay in the list.
    /// </summary>
    public void SetSkill(List<ACCOUNT_USER_INFO_RESPONSE.USER_BLOCK_SKILL_INFO_DATA> list)
    {
        foreach (ACCOUNT_USER_INFO_RESPONSE.USER_BLOCK_SKILL_INFO_DATA item in list)
        {
            SetSkill(item.SLOT, item.ID, item.LEVEL_NOW, item.LIFE_TYPE, item.LIFE_TIME);
        }
        skillList.Sort(delegate (SkillStat a, SkillStat b) {
            return a.ID.CompareTo(b.ID);
        });
    }

    public void SetSkill(List<NetManager.ITEM_INAPP_VERIFY_INFO_RESPONSE.USER_BLOCK_SKILL_ADD_INFO_DATA> list)
    {
        foreach (NetManager.ITEM_INAPP_VERIFY_INFO_RESPONSE.USER_BLOCK_SKILL_ADD_INFO_DATA item in list)
        {
            SetSkill(item.SLOT, item.ID, item.LEVEL_NOW, item.LIFE_TYPE, item.LIFE_TIME);
        }
        skillList.Sort(delegate (SkillStat a, SkillStat b) {
            return a.ID.CompareTo(b.ID);
        });
    }

    /// <summary>
    /// ID is the key, so an existing entry keeps its ID and takes every other field from the
    /// caller.
    /// </summary>
    void SetSkill(int SLOT, int ID, int LEVEL_NOW, int LIFE_TYPE, string LIFE_TIME)
    {
        SkillStat item = GetSkillStat(ID);
        if (item == null)
        {
            item = new SkillStat();
            item.SLOT = SLOT;
            item.ID = ID;
            item.LEVEL = LEVEL_NOW;
            item.LIFE_TYPE = LIFE_TYPE;
            item.LIFE_TIME = LIFE_TIME;
            skillList.Add(item);
        }
        else
        {
            item.SLOT = SLOT;
            item.LEVEL = LEVEL_NOW;
            item.LIFE_TYPE = LIFE_TYPE;
            item.LIFE_TIME = LIFE_TIME;
        }
    }

    /// <summary>
    /// A new skill created here gets LIFE_TYPE 0 and no LIFE_TIME, while an existing one keeps its
    /// life fields; no re-sort happens.
    /// </summary>
    public void SetSkill(int ID , int SLOT, int LEVEL)
    {
        SkillStat item = GetSkillStat(ID);
        if (item == null)
        {
            item = new SkillStat();
            item.SLOT = SLOT;
            item.ID = ID;
            item.LEVEL = LEVEL;
            item.LIFE_TYPE = 0;
            skillList.Add(item);
        }
        else
        {
            item.SLOT = SLOT;
            item.LEVEL = LEVEL;
        }
    }

    /// <summary>
    /// New entries start unequipped, and this path doesn't re-sort, so a newly added skill sits at
    /// the end until a sorting setter runs.
    /// </summary>
    public void SetSkillLevel(int ID , int LEVEL)
    {
        SkillStat item = GetSkillStat(ID);
        if (item == null)
        {
            item = new SkillStat();
            item.ID = ID;
            item.SLOT = 0;
            item.LEVEL = LEVEL;
            skillList.Add(item);
        }
        else
        {
            item.LEVEL = LEVEL;
        }
    }

    //이전 슬롯에 장비 해제, 해당 스킬을 이전 슬롯에 장착
    public void SetSkillSlot(int ID, int SLOT)
    {
        // Example: skill 5 holds slot 2 and SetSkillSlot(7, 2) runs. Skill 5 drops to slot 0 and
        // skill 7 takes slot 2. Whatever slot skill 7 held before is simply left empty, and a
        // skill not yet owned is added at level 1.
        SkillStat item = skillList.Find(delegate (SkillStat I) {
            return I.SLOT == SLOT;
        });
        if(item!=null)
        {
            item.SLOT = 0;
        }
        item = GetSkillStat(ID);
        if (item == null)
        {
            item = new SkillStat();
            item.ID = ID;
            item.SLOT = SLOT;
            item.LEVEL = 1;
            skillList.Add(item);
        }
        else
        {
            item.SLOT = SLOT;
        }
        skillList.Sort(delegate (SkillStat a, SkillStat b) {
            return a.ID.CompareTo(b.ID);
        });
    }

}
