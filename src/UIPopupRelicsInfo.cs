/*
 * Shows one relic in detail: its icon, grade badge, level, name and up to two skill lines. It then
 * shows either a single grayed slot for a relic outside any set, or the set's bonus tiers with one
 * slot per set piece. Every SetData overload funnels into SetData(RelicsStat), which does all the
 * drawing, and every other overload also hides the sell button. The sell button confirms through a
 * separate popup and, on server success, closes this popup and raises UPDATE and MONEY events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIPopupRelicsInfo : MonoBehaviour
{
	public Button buttonBack;

	public Image imageRelic;
	public Image imageGrade;
	public Text textLevel;
	public Text TextName;
	public Text[] TextSkills = new Text[ 2 ];

	public Text textSetName;
	public Text[] textSet = new Text[ 2 ];

	public ObjectArrayActive array;

	public Button buttonSell;

	/// <summary>
	/// Relic being shown. The sell callback reads its LEVEL, ukey and ID, so a SetData call must
	/// come before selling.
	/// </summary>
	RelicsStat stat;
	RelicsData.Data relicsData;

	bool bstart;
	void Start()
	{
		buttonBack.onClick.AddListener( () => {
			PopupManager.i.BackPopup();
		} );

		buttonSell.onClick.AddListener( () => {
			UIPopup_Button_RelicsSell.ShowButtonrSlotSell( stat, ( type ) => {
				// Closes the confirmation popup whatever was chosen, so the BackPopup on success
				// closes this info popup.
				PopupManager.i.BackPopup();

				if( type == UIPopup_Button.BUTTON_TYPE.OK || type == UIPopup_Button.BUTTON_TYPE.OK2 )
				{
					// Only relics with LEVEL above zero cost gems, and having too few gems aborts
					// the sell.
					if( stat.LEVEL > 0 )
					{
						if( !MoneyManager.i.Check_Money( MONEY_TYPE.GEM, Local_Info.RELIC_SELL_CASH, true ) )
							return;
					}

					NetManager.i.Net_Equip_To_Inven( ITEM_TYPE.RELICS, stat.ukey, stat.ID, ( result ) => {
						if( result == NET_RESULT.SUCCESS )
						{
							PopupManager.i.BackPopup();
							EventManager.i.OnEvent( EventManager.EVENT_ACTION.UPDATE );
							EventManager.i.OnEvent( EventManager.EVENT_ACTION.MONEY );
						}
						else
						{
							NetManager.i.ErrorPopup( result );
						}
					} );
				}
			} );
		} );

		// Unity's OnEnable ran before Start and returned early, so Start calls it once bstart is
		// set.
		bstart = true;
		OnEnable();
	}

	void OnEnable()
	{
		if( bstart == false )
			return;
	}

	public void SetData( RelicsInven inven )
	{
		RelicsStat stat = new RelicsStat();
		stat.ID = inven.ID;
		stat.STAR = inven.STAR;

		relicsData = RelicsData.i.GetData( stat.ID );

		stat.GROUP_ID = relicsData.GROUP_ID;

		SetData( stat );
		buttonSell.gameObject.SetActive( false );
    }
    public void SetData( RelicsBuy buy )
	{
		RelicsStat stat = new RelicsStat();
		stat.ID = buy.ID;
		stat.STAR = buy.STAR;

		relicsData = RelicsData.i.GetData( stat.ID );

		stat.GROUP_ID = relicsData.GROUP_ID;

		SetData( stat );
		buttonSell.gameObject.SetActive( false );
    }

    /// <summary>
    /// Does all the drawing. It leaves the sell button's active state alone, so callers decide
    /// whether selling is offered.
    /// </summary>
    public void SetData( RelicsStat stat )
	{
		this.stat = stat;

		relicsData = RelicsData.i.GetData( stat.ID );

		SpriteAtlas spriteImg = MonoSingleton<GResourceManager>.i.Load_Atlas( GResourcePath.Img_Path, "Img_Atlas", "img" );
		imageRelic.sprite = spriteImg.GetSprite( relicsData.ICON );

		SpriteAtlas spriteSub = GResourceLoad.Resource_Object<SpriteAtlas>( GResourcePath.Resource_Atlas_Path, "MainUI_Atlas" );
        // The badge sprite is keyed by offset, e.g. grad 2 gives GetImg(10502).
        imageGrade.sprite = spriteSub.GetSprite( StringManager.GetImg( 10500 + relicsData.grad ) );

		textLevel.text = ( stat.LEVEL == 0 ) ? string.Empty : "+" + stat.LEVEL.ToString();

		TextName.text = StringManager.GetText( relicsData.TEXT_ID );

		TextSkills[ 0 ].text = string.Format( StringManager.GetSkill( relicsData.skill_string[ 0 ] ), relicsData.skill_value[ 0 ] );

		// The second skill line is hidden when SKILL[1] is 0 and is explicitly re-shown otherwise.
		if( relicsData.SKILL[ 1 ] == 0 )
		{
			TextSkills[ 1 ].gameObject.SetActive( false );
		}
		else
		{
			TextSkills[ 1 ].gameObject.SetActive( true );
            TextSkills[ 1 ].text = string.Format( StringManager.GetSkill( relicsData.skill_string[ 1 ] ), relicsData.skill_value[ 1 ] );
        }

		// 비세트
		if( relicsData.GROUP_ID == 0 )
		{
			// Outside a set: clear the set texts and show one slot with this relic's icon, grayed,
			// and a centered star badge from GetImg(600 + STAR).
			textSetName.text = string.Empty;
			for( int i=0;i<textSet.Length;i++ )
			{
				textSet[i].text = string.Empty;
			}

			array.SetArrayActive( 1 );
			// Takes the slot's first two Images in hierarchy order as the icon and the badge.
			Image[] images = array.GetObject( 0 ).GetComponentsInChildren<Image>();
			images[0].sprite = spriteImg.GetSprite( relicsData.ICON );
			images[1].sprite = spriteSub.GetSprite( StringManager.GetImg( 600 + stat.STAR ) );

			images[1].SetNativeSize();
			images[1].rectTransform.anchoredPosition = new Vector2( 0f, 0f );

			PopupManager.SetGray( images[0].transform, true );

			return;
		}

		// 세트 - 그룹효과
		List<RelicsData.GroupData> list1 = RelicsData.i.GetGroupData( relicsData.GROUP_ID );
		textSetName.text = StringManager.GetText( relicsData.GROUP_ID );

		// Set pieces are the group's table rows that share this relic's GRADE_ICON.
		List<RelicsData.Data> list2 = RelicsData.i.dataList.FindAll( it => it.GROUP_ID == relicsData.GROUP_ID && it.GRADE_ICON == relicsData.GRADE_ICON );

		int count = 0;
		foreach( var data in list1 )
		{
			// Each tier writes to textSet[count], so a group may have no more tiers than textSet
			// has entries.
			string text = string.Format( StringManager.GetGUI( 5041 ), count+1, data.COUNT, list2.Count );
			text += string.Format( "\n▶" + StringManager.GetSkill( data.skill_string[ 0 ] ), data.skill_value[ 0 ] );
			text += string.Format( "\n▶" + StringManager.GetSkill( data.skill_string[ 1 ] ), data.skill_value[ 1 ] );

			// A tier is yellow when its COUNT is at most the number of pieces in list2: COUNT 3
			// with 4 pieces is yellow, COUNT 5 is gray.
			textSet[count].color = (data.COUNT <= list2.Count) ? Color.yellow : Color.gray;
			textSet[count].text = text;

			count++;
		}

		for( ; count < textSet.Length; count++ )
		{
			textSet[count].text = string.Empty;
		}

		array.SetArrayActive( list2.Count );
		count = 0;
		foreach( var data in list2 )
		{
			// A piece is owned when RelicsManager has a relic with a matching GROUP_ID and
			// Parts_ID, and unowned pieces are grayed.
			RelicsStat relicsStat = MonoSingleton<RelicsManager>.i.RelicsList.Find( ( it ) => it.GROUP_ID == data.GROUP_ID && it.Parts_ID == data.Parts_ID );

			Image[] images = array.GetObject( count ).GetComponentsInChildren<Image>();
			images[0].sprite = spriteImg.GetSprite( data.ICON );
			images[1].sprite = spriteSub.GetSprite( data.GRADE_ICON );

            images[1].SetNativeSize();
            images[1].rectTransform.anchoredPosition = new Vector2( -3.5f, 3.5f );

            bool isGray = ( relicsStat == null ) ? true : false;
			PopupManager.SetGray( images[0].transform, isGray );

			count++;
		}
	}
	
	public void SetData( int ID )
	{
		RelicsData.Data data = RelicsData.i.GetData(ID);
		SetData( data );
	}

	public void SetData( RelicsData.Data data )
	{
		relicsData = data;

		stat = new RelicsStat();
		stat.ID = data.ID;
		stat.STAR = relicsData.STAR;

		SetData( stat );
		buttonSell.gameObject.SetActive( false );
	}

	/// <summary>
	/// Joins tribe names in the order HUMAN, DEMON, UNDEAD, FURRY, separated by spaces. HUMAN |
	/// UNDEAD gives GUI 4001 + " " + GUI 4003, and no flags give an empty string.
	/// </summary>
	public string GetHerosName( TARGET_TRIBE tribe )
	{
		string GetTribeText = string.Empty;

		if( ( tribe & TARGET_TRIBE.HUMAN ) == TARGET_TRIBE.HUMAN )
		{
			GetTribeText = StringManager.GetGUI( 4001 );
		}
		if( ( tribe & TARGET_TRIBE.DEMON ) == TARGET_TRIBE.DEMON )
		{
			if( string.IsNullOrEmpty( GetTribeText ) == false )
			{
				GetTribeText += " ";
			}
			GetTribeText += StringManager.GetGUI( 4002 );
		}
		if( ( tribe & TARGET_TRIBE.UNDEAD ) == TARGET_TRIBE.UNDEAD )
		{
			if( string.IsNullOrEmpty( GetTribeText ) == false )
			{
				GetTribeText += " ";
			}
			GetTribeText += StringManager.GetGUI( 4003 );
		}
		if( ( tribe & TARGET_TRIBE.FURRY ) == TARGET_TRIBE.FURRY )
		{
			if( string.IsNullOrEmpty( GetTribeText ) == false )
			{
				GetTribeText += " ";
			}
			GetTribeText += StringManager.GetGUI( 4004 );
		}

		return GetTribeText;
	}
}
