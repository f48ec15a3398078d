/*
 * State machine for goblins with only WALK and DEATH slots. It finds or creates a touch component
 * under the character and points its callback at OnTouch; a touch sends the goblin to DEATH,
 * disconnects the callback and pays gold scaled from the quest's total gold, with a sound and a
 * ground gold effect.
 */
using UnityEngine;

public class Machine_Goblin : Machine_Character
{
    public Machine_Goblin(Character_Machine machine) : base(machine)
    {
    }
    
    private Character_Touch touch;
    protected override void SetData()
    {
        machines[(int)MACHINE_TRIGGER.WALK] = new Goblin_Machine_WALK(this);
        machines[(int)MACHINE_TRIGGER.DEATH] = new Goblin_Machine_DEATH(this);

        // Runs from the base constructor; when no touch child exists, one is created from the
        // "Touch" prefab and placed at the character's origin.
        touch = char_machine.transform.GetComponentInChildren<Character_Touch>();
        if(touch == null)
        {
            GameObject res = GResourceLoad.Resource_Object<GameObject>(GResourcePath.Resource_Prefab_Path, "Touch");
            GameObject obj = GameObject.Instantiate(res);
            obj.transform.parent = char_machine.transform;
            obj.transform.localPosition = Vector3.zero;

            touch = obj.GetComponent<Character_Touch>();

            touch.actionTouch = OnTouch;
        }
        else
        {
            touch.actionTouch = OnTouch;
        }
    }

    public override void OnEnter()
    {
        machine_idx = (int)MACHINE_TRIGGER.WALK;

        // The callback is wired again on each start, since OnTouch clears it.
        touch = char_machine.transform.GetComponentInChildren<Character_Touch>();
        touch.actionTouch = OnTouch;

        machines[machine_idx].OnEnter();
    }

    void OnTouch()
    {
        // Touches after death are ignored.
        if(TRIGGER == MACHINE_TRIGGER.DEATH)
        {
            return;
        }
        ChangeMachine(MACHINE_TRIGGER.DEATH);
        touch = char_machine.transform.GetComponentInChildren<Character_Touch>();
        touch.actionTouch = null;

        var fiver = SystemValueData.i.getFiverData;
        // Uses spawn entry 1 while FiverManager reports isFiver, else entry 0.
        var data = fiver.spawns[MonoSingleton<FiverManager>.i.isFiver ? 1 : 0];
        // Example: totalGold 5000 and values[0] 2 give 5000 * 0.02 = 100 gold; results below 1 are
        // raised to 1.
        int gold = (int)(MonoSingleton<QuestManager>.i.totalGold * (data.values[0] * 0.01f));
        if(gold <= 0)
        {
            gold = 1;
        }
        MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "gold_goblin"), char_machine.transform.position);
        MonoSingleton<EffectManager>.i.OnGroundGold(gold, char_machine);
        MonoSingleton<MoneyManager>.i.PluseMoney(MONEY_TYPE.GOLD, gold);
        MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
    }
}
