/*
 * Tracks one timed skill option applied to a character. The skill index and option slot pick an
 * entry in HeroData's skill data, and the creation time starts the countdown. Every property reads
 * the skill data again, so changes there take effect at once.
 */
using UnityEngine;

public class Buff_Info
{
    public  int                     option_position  = 0;
    public  int                     skill_idx       = 0;
    public  int                     cnt             = 0;
    public  float                   stime           = 0;
    public Buff_Info( int skill_idx, int option_position ) {
        this.skill_idx      = skill_idx;
        this.option_position    = option_position;
        // Start of the countdown. With option_time 5 and stime 10, the buff holds until Time.time
        // passes 15.
        stime               = Time.time;
        cnt                 = 1;
    }

    public HeroData.HeroSkillData   skilldata {
        get {
            return HeroData.i.GetHeroSkillData( skill_idx );
        }
    }

    public SKILL_BUFF_TYPE          type {
        get {
            return ( SKILL_BUFF_TYPE )BuffManager.i.GetSkillOption( skilldata.option_type[ option_position ] ).sub_type;
        }
    }
    
    public bool                     is_buff {
        get {
            return skilldata.option_time[ option_position ] + stime > Time.time;
        }
    }

    public float                    Get_Option_Value() {
        float value     = 0;
        if( skilldata.option_time[ option_position ] + stime < Time.time ) {
            return value;
        }
        // The stack count is added to the option value, so with cnt 1 and option_value 5 the
        // result is 6.
        value           = (float)(cnt + skilldata.option_value[ option_position ]);
        return value;
    }
}
