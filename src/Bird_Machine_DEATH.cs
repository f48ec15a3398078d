/*
 * Death state that plays the death animation and sound, sets the revival time, clears skills, then
 * calls OnDeath after a fixed 1.1-second delay.
 */
using UnityEngine;

public class Bird_Machine_DEATH : Character_Machine_Component
{
	public Bird_Machine_DEATH(Machine_Character machine) : base(machine)
	{
		
	}

	public override void OnEnter()
	{
		char_machine.PlayAnimation(ANIMATION_TRIGGER.DEATH);
		OnSoundPlay(ANIMATION_TRIGGER.DEATH);
		
		char_machine.spawn_time = Time.time + char_machine.getDataInfo.revival_time;


		machine.char_machine.char_skill.Clear();

		OnTimerElapsed(1.1f, () =>
		{
			char_machine.OnDeath();
		});
	}
}
