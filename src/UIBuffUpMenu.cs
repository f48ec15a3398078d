/*
 * Shows the active speed and damage buffs in the top menu. Start loads the x2, x3 and x5 sprites,
 * binds the speed toggle to the ShopManager setting, then calls OnEnable. OnEnable refreshes
 * through UpdateBuff and subscribes it to UP_MENU, so later buff changes redraw the view. For
 * speed, the fever state outranks x3, and x3 outranks x2. Remaining time is shown in whole minutes
 * or seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuffUpMenu : MonoBehaviour
{
    public GameObject objSpeed;
    public Image imageSpeed;
    public Text textSpeed;
    public Toggle toggleSpeed;

    public GameObject objDamage;
    public Text textDamage;

    private Sprite spriteX2;
    private Sprite spriteX3;
    private Sprite spriteX5;

    /// <summary>
    /// Blocks the OnEnable that Unity runs before Start, since the sprites and toggle are not set
    /// up yet.
    /// </summary>
    private bool bstart;

    // Start is called before the first frame update
    void Start()
    {
        var atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        spriteX2 = atlas.GetSprite("06_x2_icon");
        spriteX3 = atlas.GetSprite("07_x3_icon");
        spriteX5 = atlas.GetSprite("09_x5_icon");

        // isOn is assigned before the listener is added, so this initial sync does not call
        // SetSpeedOnOff.
        toggleSpeed.isOn = MonoSingleton<ShopManager>.i.isSpeedOn;
        toggleSpeed.onValueChanged.AddListener((value) =>
        {
            MonoSingleton<ShopManager>.i.SetSpeedOnOff(value);
        });

        bstart = true;
        OnEnable();
    }

    private void OnEnable()
    {
        if (bstart == false)
        {
            return;
        }

        UpdateBuff();

        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UP_MENU, UpdateBuff);
    }
    private void OnDisable()
    {
        if (MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UP_MENU, UpdateBuff);
        }
    }


    private void UpdateBuff()
    {
        // Only one speed branch runs: fever wins over an active x3 buff, and x3 wins over x2.
        if (MonoSingleton<FiverManager>.i.isFiver)
        {
            if (objSpeed.activeInHierarchy == false)
            {
                objSpeed.SetActive(true);
            }
            // During fever the toggle is hidden and no timer text is shown, only the x5 sprite.
            if (toggleSpeed.gameObject.activeInHierarchy) toggleSpeed.gameObject.SetActive(false);
            imageSpeed.sprite = spriteX5;
            textSpeed.text = string.Empty;
        }
        else if (MonoSingleton<ShopManager>.i.isSpeedX3)
        {
            if (objSpeed.activeInHierarchy == false)
            {
                objSpeed.SetActive(true);
            }

            if (toggleSpeed.gameObject.activeInHierarchy == false) toggleSpeed.gameObject.SetActive(true);

            if (imageSpeed.sprite != spriteX3) imageSpeed.sprite = spriteX3;

            // Above 60 the value is shown in minutes, cut to a whole number; otherwise in seconds.
            // For example, 150 shows "2 m", 45 shows "45 s" and exactly 60 shows "60 s".
            var value = (int)(MonoSingleton<ShopManager>.i.speedX3 > 60 ? (MonoSingleton<ShopManager>.i.speedX3 / 60) : MonoSingleton<ShopManager>.i.speedX3);
            textSpeed.text = (MonoSingleton<ShopManager>.i.speedX3 > 60) ? value.ToString() + " m" : value.ToString() + " s";
        }
        else if (MonoSingleton<ShopManager>.i.isSpeedX2)
        {
            if (objSpeed.activeInHierarchy == false)
            {
                objSpeed.SetActive(true);
            }

            if (toggleSpeed.gameObject.activeInHierarchy == false) toggleSpeed.gameObject.SetActive(true);

            if (imageSpeed.sprite != spriteX2) imageSpeed.sprite = spriteX2;

            var value = (int)(MonoSingleton<ShopManager>.i.speedX2 > 60 ? (MonoSingleton<ShopManager>.i.speedX2 / 60) : MonoSingleton<ShopManager>.i.speedX2);
            textSpeed.text = (MonoSingleton<ShopManager>.i.speedX2 > 60) ? value.ToString() + " m" : value.ToString() + " s";
        }
        else
        {
           // With no speed buff the whole speed group is hidden, toggle included.
           if (objSpeed.activeInHierarchy)
           {
                objSpeed.SetActive(false);
           }
        }
        

        // The damage buff is checked independently of speed and uses the same minutes-or-seconds
        // display.
        if (MonoSingleton<ShopManager>.i.isDamageX10)
        {
            if (objDamage.activeInHierarchy == false)
            {
                objDamage.SetActive(true);
            }

            var value = (int)(MonoSingleton<ShopManager>.i.damageX10 > 60 ? (MonoSingleton<ShopManager>.i.damageX10 / 60) : MonoSingleton<ShopManager>.i.damageX10);
            textDamage.text = (MonoSingleton<ShopManager>.i.damageX10 > 60) ? value.ToString() + " m" : value.ToString() + " s";
        }
        else
        {
            if (objDamage.activeInHierarchy)
            {
                objDamage.SetActive(false);
            }
        }

        // Every refresh ends with this SetTimeScale(false) call, whichever buffs are active.
        MonoSingleton<ShopManager>.i.SetTimeScale(false);
    }
}
