/*
 * Acts as the hub on each character: it finds and caches its sibling components and the parent
 * Character_Machine on first use, and fans calls out to them. LoadData copies the setting data
 * into the info, then loads animation, collider and info in that order before applying scale to
 * the animation and collider. Reset clears skill and collider targets, then restores info,
 * sorting, alpha, base speed and move speed.
 */
using UnityEngine;

public class Character_Interface : MonoBehaviour
{
    private Character_Machine _machine;
    public Character_Machine char_machine
    {
        get
        {
            if (_machine == null)
                _machine = GetComponentInParent<Character_Machine>();
            return _machine;
        }
    }
    
    private Character_Info _info;
    public Character_Info char_info
    {
        get
        {
            if (_info == null)
                _info = GetComponent<Character_Info>();
            return _info;
        }
    }

    private Character_Skill _skill;
    public Character_Skill char_skill
    {
        get
        {
            if (_skill == null)
                _skill = GetComponent<Character_Skill>();
            return _skill;
        }
    }
    

    private Character_Animation _animation;
    public Character_Animation char_animation
    {
        get
        {
            if (_animation == null)
                _animation = GetComponent<Character_Animation>();
            return _animation;
        }
    }

    private Character_Move _move;
    public Character_Move char_move
    {
        get
        {
            if (_move == null)
                _move = GetComponent<Character_Move>();
            return _move;
        }
    }

    public Character_Collider char_collider {
        get { return char_machine.char_collider; }
    }

    public Character_Data_Info getDataInfo
    {
        get { return this.char_info.data_info; }
    }

    public bool isDeath {
        get { return this.char_info.isDeath; }
    }

    public void OnTargetAttack(int idx)
    {
        char_info.OnTargetAttack(idx);   
    }
    
    public void OnTargetAttack(Attack_Setting_Info info)
    {
        char_info.OnTargetAttack(info);
    }

    public void SetAttackData(AttackData data)
    {
        char_info.SetAttackData(data);
    }
    
    private void Start()
    {
        
    }

    private void Clear()
    {
        this.char_skill.Clear();
        this.char_collider.Clear();
    }

    public void Reset()
    {
        Clear();
        char_info.Reset();
        SetSortingOrder();
        char_animation.alpha = 1;
        char_animation.SetBaseSpeed(1);
        // move_speed is stored in hundredths, so 250 becomes 2.5.
        char_move.SetSpeed(getDataInfo.move_speed * 0.01f);
    }

    public void LoadData(bool toolload = false)
    {
        char_info.data_info.SetData(char_machine.char_setting.data_info, true);
        char_animation.LoadData(toolload);
        char_collider.LoadData();
        char_info.LoadData(toolload);
        // Scale is applied after the animation loads, so it reaches the new prefab's transform.
        SetScale(char_info.data_info.character_scale);
    }

    public void SetScale(float scale)
    {
        char_animation.SetScale(scale);
        char_collider.SetScale(scale);
    }

    public void SetSortingOrder(float localY)
    {
        // Lower local y draws in front: y 0 gives 2000 and y 1.5 gives 1700. The cast truncates
        // toward zero, so y -0.3 gives 2060. Allies get 10 more, so at equal height they draw over
        // the other camp.
        int order = 2000 - (int)(localY * 200);

        if (char_info.data_info.camp_type == CHARACTER_CAMP.Ally)
            order += 10;
        
        char_animation.SetSortingOrder(order);
        char_info.SetSortingOrder(order);
        char_skill.SetSortingOrder(order);
    }
    
    public void SetSortingOrder()
    {
        float y = char_machine.transform.localPosition.y;
        int order = 2000 - (int)(y * 200);

        if (char_info.data_info.camp_type == CHARACTER_CAMP.Ally)
            order += 10;
        
        char_animation.SetSortingOrder(order);
        char_info.SetSortingOrder(order);
        char_skill.SetSortingOrder(order);
    }
}
