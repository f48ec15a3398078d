/*
 * A tappable bird that walks until touched, then dies and pays out currency. SetData swaps in
 * bird-specific WALK and DEATH states and makes sure a Character_Touch child exists, creating one
 * from the Touch prefab if none is found. OnTouch moves to DEATH, unhooks the touch callback, and
 * then either offers an ad popup or grants a random amount. GetCash reports each gain to the
 * server.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Advertisements;
using System;

public class Machine_Bird : Machine_Character
{
    private Character_Touch touch = null;

    public Machine_Bird( Character_Machine machine ) : base( machine ) {
    }

    protected override void SetData()
    {
        machines[(int)MACHINE_TRIGGER.WALK] = new Goblin_Machine_WALK( this );
        machines[(int)MACHINE_TRIGGER.DEATH] = new Bird_Machine_DEATH( this );

        touch                   = char_machine.transform.GetComponentInChildren<Character_Touch>();
        if( touch == null ) {
            GameObject obj      = GResourceLoad.Resource_Object<GameObject>( GResourcePath.Resource_Prefab_Path, "Touch" );
            GameObject go       = GameObject.Instantiate<GameObject>( obj );
            go.transform.parent = char_machine.transform;
            go.transform.localPosition  = Vector3.zero;
            touch               = go.GetComponent<Character_Touch>();
            touch.actionTouch   = OnTouch;
        } else {
            touch.actionTouch   = OnTouch;
        }
    }

    public override void OnEnter() {
        // Starts in WALK by setting the index and calling that state's OnEnter directly, then
        // re-hooks the touch callback for this activation.
        machine_idx             = (int)MACHINE_TRIGGER.WALK;
        machines[ machine_idx ].OnEnter();
        touch                   = char_machine.transform.GetComponentInChildren<Character_Touch>();
        touch.actionTouch       = OnTouch;
    }

    private void OnTouch() {
        // A tap during DEATH does nothing, and the callback is also cleared below, so one touch
        // leads to one payout.
        if( TRIGGER == MACHINE_TRIGGER.DEATH ) {
            return;
        }
        ChangeMachine( MACHINE_TRIGGER.DEATH );
        touch                   = char_machine.transform.GetComponentInChildren<Character_Touch>();
        touch.actionTouch       = null;
        
        SoundManager.i.PlayOnAwake( new Sound_Info( SOUND_TYPE.UI, "dia_bird" ), char_machine.transform.position );
        // Uses spawn entry 1 during fiver and entry 0 otherwise.
        SystemValueData.SpawnData spawnData     = SystemValueData.i.getFiverData.spawns[ FiverManager.i.isFiver == true ? 1 : 0 ];
        // spawnAds is a percent chance against a 0 to 99 roll. The popup is skipped when NO_ADS is
        // set.
        if( UnityEngine.Random.Range( 0, 100 ) < spawnData.spawnAds && ConfigManager.i.NO_ADS == false ) {
            BattleManager.isBridAds     = true;
            UIPopup_Button_Cash.ShowButtonCash( StringManager.GetMsg( 30000 ), MONEY_TYPE.GEM, spawnData.adsValue, ( UIPopup_Button.BUTTON_TYPE type ) => {
                BattleManager.isBridAds = false;
                PopupManager.i.BackPopup();
                if( type == UIPopup_Button.BUTTON_TYPE.AD ) {
                    // The ad value is granted only when the ad was watched to the end.
                    UnityAdsManager.i.ShowAd( ( ShowResult result ) => {
                        if( result == ShowResult.Finished )
                            GetCash( spawnData.adsValue );
                    });
                } else {
                    // Random.Range with ints excludes the maximum, so the +1 makes values[1]
                    // reachable: values 10 and 20 give 10 to 20.
                    int cash    = UnityEngine.Random.Range( spawnData.values[ 0 ], spawnData.values[ 1 ] + 1 );
                    GetCash( cash );
                }
            });
        } else {
            int cash            = UnityEngine.Random.Range( spawnData.values[ 0 ], spawnData.values[ 1 ] + 1 );
            GetCash( cash );
        }
    }

    /// <summary>
    /// Reports the gain through NetManager. Success raises the MONEY event; any other result shows
    /// the error popup.
    /// </summary>
    private void GetCash( int cash ) {
        NetManager.i.Net_Cash_Gain( cash, ( NET_RESULT result ) => {
            if( result == NET_RESULT.SUCCESS ) {
                EventManager.i.OnEvent( EventManager.EVENT_ACTION.MONEY );
            } else {
                NetManager.i.ErrorPopup( result );
            }
        });
    }
}
