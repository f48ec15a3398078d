/*
 * Displays one reward entry of a mail. SetData picks an atlas, a sprite name and label texts from
 * the item's TYPE and ID, greys the entry out when the mail is read, and clears any chosen hero.
 * Entries with TYPE 2 and ID 4 are selectable. Clicking one opens a hero-select popup with the
 * item's COUNT. While such an entry is enabled, it listens for the SELECT event, stores the picked
 * hero's ID in selectItemID and shows that hero's name. isGacha tells UIPopup_Mail_Info whether
 * receiving the mail should play the gacha sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.EventSystems;

public class UIMailInfoItem : MonoBehaviour
{
	public Image imageIcon;
	public Text textType;
	public Text textCount;

	[HideInInspector]
	private UserDataManager.MAIL_ITEM item;
	private int ItemID = 0;
	private Button button;

	private bool bstart = false;

	/// <summary>
	/// These entries need a hero chosen before UIPopup_Mail_Info will send the receive request.
	/// </summary>
	public bool isSelect {
		get{ return item.TYPE == 2 && item.ID == 4; }
	}

	/// <summary>
	/// Holds 0 until a hero arrives through the SELECT event, and SetData resets it to 0.
	/// </summary>
	public int selectItemID {
		get{ return ItemID; }
	}

	/// <summary>
	/// Example: TYPE 2 with ID 12 matches (11–14), while TYPE 1 with ID 5 does not, because TYPE 1
	/// only matches IDs 21–24.
	/// </summary>
	public bool isGacha {
		get{ 
			return (item.TYPE == 2 && (item.ID == 3 
				|| item.ID == 5 
				|| (item.ID >= 11 && item.ID <= 14)
				|| (item.ID >= 21 && item.ID <= 24)))
				|| (item.TYPE == 1 && (item.ID >= 21 && item.ID <= 24));
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Unity calls OnEnable before Start on first activation, while bstart is still false.
		// Start therefore calls OnEnable itself so the SELECT listener is registered once the
		// button is wired, and later re-enables register normally.
		button = GetComponent<Button> ();
		button.onClick.AddListener (() => {
			if (isSelect) {
				MonoSingleton<PopupManager>.i.ShowPopup (POPUP_TYPE.POPUP_HERO_SELECT, item.COUNT);
			}
		});
		
		bstart = true;

		OnEnable ();
	}

	void OnEnable ()
	{
		if (!bstart)
			return;
		
		MonoSingleton<EventManager>.i.AddEventObject (EventManager.EVENT_ACTION.SELECT, OnSelect);
	}

	void OnDisable ()
	{
		// Removal is not gated on bstart, so it also runs for an entry disabled before Start. It
		// is skipped when no EventManager instance exists.
		if (MonoSingleton<EventManager>.IsInstance ())
			MonoSingleton<EventManager>.i.RemoveEventObject (EventManager.EVENT_ACTION.SELECT, OnSelect);
	}

	void OnSelect (object obj)
	{
		// Every enabled entry receives SELECT, so non-selectable ones ignore it. obj is cast to
		// HeroData.Data.
		if (item == null || !isSelect)
			return;
		HeroData.Data hero = (HeroData.Data)obj;
		ItemID = hero.ID;
        textCount.text = StringManager.GetText(hero.TEXT_ID);
    }

	public void SetData (UserDataManager.MAIL_ITEM item, bool gray)
	{
		this.item = item;
        SpriteAtlas atlas;
        string Img = string.Empty;
        string typeText = string.Empty;
        string countText = string.Empty;


        // For TYPE 1 the image key is 7100+ID and the type key is 80100+ID, so ID 3 gives 7103 and
        // 80103. COUNT is formatted into GUI text 7100.
        if (item.TYPE == 1)
        {
            atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
            Img = StringManager.GetImg(7100 + item.ID);
            typeText = StringManager.GetGUI(80100 + item.ID);
            countText = string.Format(StringManager.GetGUI(7100), item.COUNT);

        }
        else if (item.TYPE == 2)
        {
            Img = string.Format(StringManager.GetImg(7000 + item.ID), item.COUNT);

            // With ID 1, COUNT is treated as a hero data ID and that hero's icon and name come
            // from the image atlas. Other IDs format COUNT into the image and label strings. For
            // TYPE 2, countText stays empty.
            if (item.ID == 1)
            {
                atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
                HeroData.Data hero = HeroData.i.GetData(item.COUNT);
                Img = hero.ICON;
                typeText = StringManager.GetText(hero.TEXT_ID);
            }
            else
            {
                typeText = string.Format(StringManager.GetGUI(80200 + item.ID), (item.COUNT));
                atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
            }
        }
        else
        {
            // Any other TYPE leaves both labels empty.
            atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        }

        // A rebuilt entry must be chosen again before OK in UIPopup_Mail_Info accepts it.
        ItemID = 0;
        imageIcon.sprite = atlas.GetSprite(Img);

        // UIPopup_Mail_Info passes the mail's READ flag as gray.
        PopupManager.SetGray(imageIcon, gray);
        textType.color = gray ? Color.gray : Color.white;
        textCount.color = gray ? Color.gray : Color.white;

        textType.text = typeText;
        textCount.text = countText;
        
    }
}
