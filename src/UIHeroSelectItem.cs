/*
 * List entry that holds one HeroData.Data, shows its icon from the image atlas and hands the same
 * data back through heroData.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroSelectItem : MonoBehaviour
{
    public Image imageIcon;
    public Button buttonIcon;
    HeroData.Data data;
    
    private void Awake()
    {
        // References left unassigned in the inspector fall back to the Image and Button on this
        // same object.
        if (imageIcon == null)
        {
            imageIcon = GetComponent<Image>();
        }
        if (buttonIcon == null)
        {
            buttonIcon = GetComponent<Button>();
        }
    }


    // Use this for initialization
    void Start()
    {

    }

    public void SetData(HeroData.Data data)
    {
        this.data = data;
        var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageIcon.sprite = atlas.GetSprite(data.ICON);
    }

    public HeroData.Data heroData { get { return data; } }
}
