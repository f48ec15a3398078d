/*
 * Fills a hero summary panel from a HeroStat: icon, grade, name, level, stars, attack and class
 * icons, and four stat lines. SetData draws everything and then calls UpdateStat. While the panel
 * is enabled after Start, UpdateStat also runs on each UPDATE event. UpdateStat reads the stat
 * stored by SetData, so SetData has to run before the first UPDATE arrives.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UIHeroInfo : MonoBehaviour
{
    public Image imageHero;
    public Image imageGrade;
    public Text textLevel;
    public Text textWingLevel;
    public Text textName;
    public Image imageAttack;
    public Text[] textStats;
    public ObjectArrayActive arrayStar;
    public ObjectArrayActive arrayClass;
    HeroStat stat;
    HeroData.Data heroData;
    bool bstart;
    // Use this for initialization
    void Start()
    {
        bstart = true;
        // The first OnEnable was skipped by the bstart guard, so the event hookup is done here
        // once Start has run.
        OnEnable();
    }

    private void OnEnable()
    {
        if (!bstart)
        {
            return;
        }
        // Added on each enable and removed on each disable, so the handler is registered only
        // while the panel is active.
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, UpdateStat);
    }

    private void OnDisable()
    {
        // Removal is skipped when no EventManager instance exists.
        if (MonoSingleton<EventManager>.IsInstance())
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, UpdateStat);
    }

    public void SetData(HeroStat stat)
    {
        this.stat = stat;
        heroData = HeroData.i.GetData(stat.ID);

        var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageHero.sprite = atlas.GetSprite(heroData.ICON);

        var atlasMainUi = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        // The grade sprite name comes from string id 10400 plus the star count.
        imageGrade.sprite = atlasMainUi.GetSprite(StringManager.GetImg(10400 + heroData.STAR));

        textName.text = StringManager.GetText(heroData.TEXT_ID);
        textLevel.text = string.Format(StringManager.GetGUI(1000), stat.LEVEL);

        arrayStar.SetArrayActive(heroData.STAR);

        imageAttack.sprite = atlasMainUi.GetSprite(heroData.hero_attack_type == DAMAGE_TYPE.PHYSICAL ? "attack_icon" : "magic_attack_icon");
        // Ranged heroes show two class icons, the tribe icon (id 300 plus TRIBE) and the fixed
        // icon 400; other heroes show only the tribe icon.
        int iCnt = heroData.attack_range_type == ATTACK_RANGE_TYPE.RANGE ? 2 : 1;
        arrayClass.SetArrayActive(iCnt);
        var image = arrayClass.GetObject(0).GetComponent<Image>();
        image.sprite = atlasMainUi.GetSprite(StringManager.GetImg(300 + (int)heroData.TRIBE));

        if (iCnt == 2)
        {
            image = arrayClass.GetObject(1).GetComponent<Image>();
            image.sprite = atlasMainUi.GetSprite(StringManager.GetImg(400));
        }

        UpdateStat();
    }

    private void UpdateStat()
    {
        // A wing level of 0 shows nothing; a wing level of 3 shows "+3".
        textWingLevel.text = stat.WING_LEVEL == 0 ? string.Empty : "+" + stat.WING_LEVEL.ToString();

        // One CustomDouble is reused through Set for each of the four values, and each value goes
        // into its own GUI format string.
        CustomDouble cd = new CustomDouble(stat.damage);
        textStats[0].text = string.Format(StringManager.GetGUI(2060), cd.toString); 

        cd.Set(stat.hp);
        textStats[1].text = string.Format(StringManager.GetGUI(2061), cd.toString);

        cd.Set(stat.def_physical);
        textStats[2].text = string.Format(StringManager.GetGUI(2062), cd.toString);

        cd.Set(stat.def_magic);
        textStats[3].text = string.Format(StringManager.GetGUI(2063), cd.toString); // 마법방어력
    }
}
