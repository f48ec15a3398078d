/*
 * Serializable configuration classes that describe sounds, timed effects, animation-triggered
 * shakes, sounds and effects, and the parts of an attack: cast, attack and end triggers, bullets,
 * rushes, target searches and hit colliders. Attack_Setting_Info nests one of each attack part,
 * plus a list of options. Each class has a parameterless constructor and a copying constructor.
 * The copying constructors create new nested info objects and lists rather than sharing
 * references, so a copy can be edited without changing its source.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Sound_Info
{
	public SOUND_TYPE sound_type;
	public string sound_name = string.Empty;
	public Sound_Info() { }

	/// <summary>
	/// Copies both fields; Sound_Setting_Info, Animation_Sound_Info, Effect_Info and Bullet_Info
	/// call this so that each copy gets its own Sound_Info.
	/// </summary>
	public Sound_Info(Sound_Info info)
	{
		sound_type = info.sound_type;
		sound_name = info.sound_name;
	}

	public Sound_Info(SOUND_TYPE type, string sname, bool pitch = false)
	{
		sound_type = type;
		sound_name = sname;
	}
}

[System.Serializable]
public class Effect_Setting_Info
{
	public EFFECT_TYPE effect_type;
	public string effect_name = string.Empty;
	/// <summary>
	/// Seconds from the start of playback; Effect_Active sorts its list by this value and waits
	/// only when an entry's value is larger than the last one it waited for.
	/// </summary>
	public float delay_time;
	/// <summary>
	/// In Effect_Active, OFFSET places the effect at the owner plus offset, RANDOM adds a random
	/// shift inside size around that point, and GROUND uses the map's ground center with the
	/// camera's x, plus offset.
	/// </summary>
	public POS_TYPE pos_type = POS_TYPE.OFFSET;
    public Vector2 offset;
	/// <summary>
	/// Full width and height of the RANDOM box: a size of (2, 1) shifts x by up to 1 and y by up to
	/// 0.5 in either direction, and Effect_Active's gizmo draws the same box.
	/// </summary>
	public Vector2 size;
	/// <summary>
	/// When set, Effect_Active parents the shown effect to the main camera after placing it.
	/// </summary>
	public bool attach_camera = false;

	public Effect_Setting_Info() { }

	/// <summary>
	/// Copies every field; offset and size are Vector2 structs, so nothing is shared with the
	/// source.
	/// </summary>
	public Effect_Setting_Info(Effect_Setting_Info info)
	{
		effect_type = info.effect_type;
		effect_name = info.effect_name;
		delay_time = info.delay_time;
		pos_type = info.pos_type;
		offset = info.offset;
		size = info.size;
		attach_camera = info.attach_camera;
	}
}

[System.Serializable]
public class Sound_Setting_Info
{
	/// <summary>
	/// Seconds before Sound_Active plays this sound, measured from the start of playback; entries
	/// are played in their stored order.
	/// </summary>
	public float delay = 0f;
	public Sound_Info sound = new Sound_Info();

	public Sound_Setting_Info() { }

	public Sound_Setting_Info(Sound_Setting_Info info)
	{
		delay = info.delay;
		// Gives the copy its own Sound_Info, so changing the copy's sound leaves the source
		// unchanged.
		sound = new Sound_Info(info.sound);
	}
}

[System.Serializable]
public class Animation_Shake_Info
{
	public float start_time = 0f;
	public ANIMATION_TRIGGER trigger = ANIMATION_TRIGGER.ATTACK;
	public MACHINE_PLAY machine_play = MACHINE_PLAY.PLAY1;
	public float shakeScale = 0.1f;
	public float shakeTime = 1;

	public Animation_Shake_Info() { }

	public Animation_Shake_Info(Animation_Shake_Info info)
	{
		trigger = info.trigger;
		machine_play = info.machine_play;
		start_time = info.start_time;
		shakeScale = info.shakeScale;
		shakeTime = info.shakeTime;
	}
}

[System.Serializable]
public class Animation_Sound_Info
{
	public float start_time = 0f;
	public ANIMATION_TRIGGER trigger = ANIMATION_TRIGGER.ATTACK;
	public MACHINE_PLAY machine_play = MACHINE_PLAY.PLAY1;
	public Sound_Info sound = new Sound_Info();

	public Animation_Sound_Info() { }

	public Animation_Sound_Info(Animation_Sound_Info info)
	{
		trigger = info.trigger;
		start_time = info.start_time;
		machine_play = info.machine_play;
		sound = new Sound_Info(info.sound);
	}
}

[System.Serializable]
public class Animation_Effect_Info
{
	public int effect_index = 0;
	public int start_frame = 0;
	public ANIMATION_TRIGGER trigger = ANIMATION_TRIGGER.ATTACK;
	
	public bool attach = true;
	public string clip_name = string.Empty;
	public Vector2 offset = Vector2.zero;

	public Animation_Effect_Info() { }

	public Animation_Effect_Info(Animation_Effect_Info eff)
	{
		trigger = eff.trigger;
		effect_index = eff.effect_index;
		start_frame = eff.start_frame;

		attach = eff.attach;
		clip_name = eff.clip_name;
		offset = eff.offset;
	}
}

[System.Serializable]
public class Effect_Info
{
	public bool isLoad = false;
	public EFFECT_OBJ_TYPE hit_eff_type = EFFECT_OBJ_TYPE.ANIMATION;
	public EFFECT_TYPE effect_type = EFFECT_TYPE.HIT;
	public int eff_index = 0;
	public string eff_name = string.Empty;
	public bool flip = false;
	public string obj_name = string.Empty;
	public bool attach = false;
	public TARGET_TYPE target = TARGET_TYPE.TARGET;

	public PIVOT_TYPE pivot_type = PIVOT_TYPE.BODY;
	public Vector2 offset = Vector2.zero;
	public Sound_Info sound = new Sound_Info();

	public Effect_Info() { }

	/// <summary>
	/// isLoad is not copied, so a copy takes its default of false.
	/// </summary>
	public Effect_Info(Effect_Info effect)
	{
		hit_eff_type = effect.hit_eff_type;
		effect_type = effect.effect_type;
		eff_index = effect.eff_index;
		eff_name = effect.eff_name;
		flip = effect.flip;
		attach = effect.attach;
		target = effect.target;
		pivot_type = effect.pivot_type;
		offset = effect.offset;
		sound = new Sound_Info(effect.sound);
		obj_name = effect.obj_name;
	}
}

[System.Serializable]
public class Bullet_Info
{
	public bool isLoad = false;
	public BULLET_MOVE_TYPE move_type = BULLET_MOVE_TYPE.TARGET;
	public float move_length = 100f;
	public float speed = 100f;
	public int AttackCount = 1;
	public float angle = 0;

	public PIVOT_TYPE pivot_type = PIVOT_TYPE.BODY;
	public Vector2 offset = Vector2.zero;
	/// <summary>
	/// Points are kept as strings, and the copying constructor gives each copy its own list.
	/// </summary>
	public List<string> points = new List<string>();
	public EFFECT_OBJ_TYPE hit_eff_type = EFFECT_OBJ_TYPE.ANIMATION;
	public EFFECT_TYPE effect_type = EFFECT_TYPE.HIT;
	public int eff_index = 0;
	public string eff_name = string.Empty;
	public Sound_Info sound_info = new Sound_Info();
	public PIVOT_TYPE target_pivot = PIVOT_TYPE.BODY;
	public Vector2 target_offset = Vector2.zero;

	//Collider
	public bool isCollider = false;
	public Vector2 collider_size = Vector2.zero;
	public string bullet_name = string.Empty;

	public Bullet_Info() { }

	public Bullet_Info(Bullet_Info bullet)
	{
		move_type = bullet.move_type;
		move_length = bullet.move_length;
		speed = bullet.speed;
		angle = bullet.angle;
		AttackCount = bullet.AttackCount;
		pivot_type = bullet.pivot_type;
		offset = bullet.offset;
		// A new list holding the same strings, so adding or removing points on the copy does not
		// touch the source.
		points = new List<string>(bullet.points);
		hit_eff_type = bullet.hit_eff_type;
		eff_index = bullet.eff_index;
		eff_name = bullet.eff_name;
		sound_info = new Sound_Info(bullet.sound_info);
		target_pivot = bullet.target_pivot;
		target_offset = bullet.target_offset;

		isCollider = bullet.isCollider;
		collider_size = bullet.collider_size;
	}
}

[System.Serializable]
public class Search_Info
{
	public SEARCH_TYPE search_type = SEARCH_TYPE.ENEMY;
	public SEARCH_TARGET_TYPE target_type = SEARCH_TARGET_TYPE.TARGET;

	public int search_count = 1;
	/// <summary>
	/// Bounds are kept as strings, and each instance starts with its own list.
	/// </summary>
	public List<string> bounds = new List<string>();

	public float search_delay = 0;

	public bool effectOne = false;

	public Search_Info() { }

	public Search_Info(Search_Info info)
	{
		search_type = info.search_type;
		target_type = info.target_type;
		search_count = info.search_count;
		search_delay = info.search_delay;
		effectOne = info.effectOne;

		// Clear runs on the list this instance just created, so the copy ends up holding exactly
		// the source's bounds, in the same order.
		bounds.Clear();
		bounds.AddRange(info.bounds);
	}
}

[System.Serializable]
public class Collider_Info
{
	public PIVOT_TYPE pivot_type = PIVOT_TYPE.ROOT;
	public Vector2 pos_offset = Vector2.zero;
	public int attack_count = 1;
	/// <summary>
	/// The default box is half a unit on each side.
	/// </summary>
	public Vector2 box_size = new Vector2(0.5f, 0.5f);

	/// <summary>
	/// Starts with its own Effect_Info, so a new Collider_Info never shares its bomb effect with
	/// another instance.
	/// </summary>
	public Effect_Info effect_bomb = new Effect_Info();

	public Collider_Info() { }

    public Collider_Info(Collider_Info info)
    {
        pivot_type = info.pivot_type;
        pos_offset = info.pos_offset;
        attack_count = info.attack_count;
        box_size = info.box_size;
        // Copied through Effect_Info's constructor, so the copy's bomb effect has isLoad false
        // even when the source's was true.
        effect_bomb = new Effect_Info(info.effect_bomb);
    }
}

[System.Serializable]
public class Cast_Trigger_Info
{
	public bool isCast = false;
	public ANIMATION_TRIGGER trigger = ANIMATION_TRIGGER.ATTACK;
	public int loop_count = 1;
	public float animation_speed = 1f;

	public Cast_Trigger_Info() { }

	public Cast_Trigger_Info(Cast_Trigger_Info info)
	{
		isCast = info.isCast;
		trigger = info.trigger;
		loop_count = info.loop_count;
		animation_speed = info.animation_speed;
	}
}

[System.Serializable]
public class End_Trigger_Info
{
	public bool isEnd = false;
	public ANIMATION_TRIGGER trigger = ANIMATION_TRIGGER.ATTACK;
	public int loop_count = 1;
	public float animation_speed = 1f;
	public Vector2 vEndPos = Vector2.zero;

	public End_Trigger_Info() { }

	public End_Trigger_Info(End_Trigger_Info info)
	{
		isEnd = info.isEnd;
		trigger = info.trigger;
		loop_count = info.loop_count;
		animation_speed = info.animation_speed;
		vEndPos = info.vEndPos;
	}
}

[System.Serializable]
public class Attack_Trigger_Info
{
	public ANIMATION_TRIGGER trigger = ANIMATION_TRIGGER.ATTACK;
	public int loop_count = 1;
	public float animation_speed = 1f;

	public ATTACK_TRIGGER attack_trigger;
	public float value = 1f;
	public float percent = 0f;

	public Attack_Trigger_Info() { }

	public Attack_Trigger_Info(Attack_Trigger_Info info)
	{
		trigger = info.trigger;
		loop_count = info.loop_count;
		animation_speed = info.animation_speed;

		attack_trigger = info.attack_trigger;
		value = info.value;
		percent = info.percent;
	}
}

[System.Serializable]
public class Attack_Rush_Info
{
	public ANIMATION_TRIGGER trigger = ANIMATION_TRIGGER.SKILL1;
	public float speed = 10f;
	public RUSH_MOVE_TYPE rush_move = RUSH_MOVE_TYPE.TARGET_BODY;
	public RUSH_ATTACK_TYPE rush_type = RUSH_ATTACK_TYPE.TARGET;
	public float distance = 3f;
	public bool isBack = false;
	public float back_speed = 1f;
	public Effect_Info effect = new Effect_Info();
	public Effect_Info bomb_effect = new Effect_Info();
	public Vector2 offset;
	public Vector2 size;
	public int count;
	public float delay;

	public Attack_Rush_Info() { }

	/// <summary>
	/// Both effects are deep-copied.
	/// </summary>
	public Attack_Rush_Info(Attack_Rush_Info info)
	{
		trigger = info.trigger;
		speed = info.speed;
		rush_move = info.rush_move;
		rush_type = info.rush_type;
		distance = info.distance;
		isBack = info.isBack;
		back_speed = info.back_speed;
		effect = new Effect_Info(info.effect);
		offset = info.offset;
		size = info.size;
		count = info.count;
		delay = info.delay;
		bomb_effect = new Effect_Info(info.bomb_effect);
	}
}

[System.Serializable]
public class Attack_Setting_Info
{
	public ATTACK_TYPE attack_type = ATTACK_TYPE.NORMAL;
	public MACHINE_PLAY machine_play = MACHINE_PLAY.PLAY1;
	public int skill_frameRate = 0;
	public string clip_name;
	public Cast_Trigger_Info cast_info = new Cast_Trigger_Info();
	public Attack_Trigger_Info trigger_info = new Attack_Trigger_Info();
	public End_Trigger_Info end_info = new End_Trigger_Info();

	public Bullet_Info bullet_info = new Bullet_Info();
	public Attack_Rush_Info rush_info = new Attack_Rush_Info();
	/// <summary>
	/// Search settings for the attack; the copying constructor rebuilds them through Search_Info's
	/// constructor, so bounds lists are not shared.
	/// </summary>
	public Search_Info scarch_info = new Search_Info();
	public Collider_Info collider_info = new Collider_Info();

	/// <summary>
	/// New instances start with an empty option list.
	/// </summary>
	public List<Skill_Option_Data> optionList = new List<Skill_Option_Data>();

	public Attack_Setting_Info() { }

	public Attack_Setting_Info(Attack_Setting_Info info)
	{
		attack_type = info.attack_type;
		machine_play = info.machine_play;
		skill_frameRate = info.skill_frameRate;
		clip_name = info.clip_name;

		// Each nested part is rebuilt through its own copying constructor, so the copy and the
		// source share no part objects.
		cast_info = new Cast_Trigger_Info(info.cast_info);
		trigger_info = new Attack_Trigger_Info(info.trigger_info);
		end_info = new End_Trigger_Info(info.end_info);

		bullet_info = new Bullet_Info(info.bullet_info);
		rush_info = new Attack_Rush_Info(info.rush_info);
		scarch_info = new Search_Info(info.scarch_info);
        collider_info = new Collider_Info(info.collider_info);

		// Builds a fresh list and copies each option through Skill_Option_Data's constructor,
		// keeping their order.
		optionList = new List<Skill_Option_Data>();
		foreach (var t in info.optionList)
			optionList.Add(new Skill_Option_Data(t));
    }
}
