/*
 * Hero book popup with five star tabs. Each toggle shows or hides its own check graphic and, when
 * turned on, rebuilds the list for that star count through SetData. Rows are clones of a hidden
 * template pooled in infos by position: switching tabs reuses existing rows, creates only the
 * extra rows needed, and hides leftovers. Start loads the first tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupHeroBook : MonoBehaviour
{
    public Button buttonBack;
    public GameObject objItem;

    Toggle[] toggles;

    UIHeroBookInfo[] infos = new UIHeroBookInfo[0];

    void Awake()
    {
        // Toggles come in hierarchy order, and OnToggleN uses toggles[N-1] as the tab for star N.
        toggles = GetComponentsInChildren<Toggle>();

        if (objItem.activeInHierarchy)
            objItem.SetActive(false);
    }

    void Start()
    {
        buttonBack.onClick.AddListener(() =>
        {
            MonoSingleton<PopupManager>.i.BackPopup();
        });

        SetData(1);
    }

    public void OnToggle1(bool value)
    {
        // The check graphic is matched to value by hand. Only turning a tab on reloads, so the off
        // event from the previous tab does no work.
        if (toggles[0].graphic.gameObject.activeInHierarchy != value)
            toggles[0].graphic.gameObject.SetActive(value);

        if (value)
            SetData(1);
    }

    public void OnToggle2(bool value)
    {
        if (toggles[1].graphic.gameObject.activeInHierarchy != value)
            toggles[1].graphic.gameObject.SetActive(value);

        if (value)
            SetData(2);
    }

    public void OnToggle3(bool value)
    {
        if (toggles[2].graphic.gameObject.activeInHierarchy != value)
            toggles[2].graphic.gameObject.SetActive(value);

        if (value)
            SetData(3);
    }

    public void OnToggle4(bool value)
    {
        if (toggles[3].graphic.gameObject.activeInHierarchy != value)
            toggles[3].graphic.gameObject.SetActive(value);

        if (value)
            SetData(4);
    }

    public void OnToggle5(bool value)
    {
        if (toggles[4].graphic.gameObject.activeInHierarchy != value)
            toggles[4].graphic.gameObject.SetActive(value);

        if (value)
            SetData(5);
    }

    /// <summary>
    /// E.g. if star 1 has 5 heroes and star 2 has 3, switching to 2 refills rows 0–2 and hides rows
    /// 3–4, and infos keeps all 5.
    /// </summary>
    void SetData(int star)
    {
        List<HeroData.Data> list = HeroData.i.GetGradeData(star);
        List<UIHeroBookInfo> listitem = new List<UIHeroBookInfo>();
        int index = 0;
        foreach (HeroData.Data data in list)
        {
            UIHeroBookInfo info = null;
            if (index < infos.Length)
            {
                info = infos[index];
            }
            else
            {
                GameObject obj = Instantiate(objItem);
                obj.transform.SetParent(objItem.transform.parent);
                obj.transform.localScale = objItem.transform.localScale;

                info = obj.GetComponent<UIHeroBookInfo>();
            }

            if (!info.gameObject.activeInHierarchy)
                info.gameObject.SetActive(true);

            info.SetDate(data);

            listitem.Add(info);
            index = listitem.Count;
        }

        // Hidden rows stay in infos so a later, longer tab can show them again.
        while (index < infos.Length)
        {
            UIHeroBookInfo info = infos[index];
            if (info.gameObject.activeInHierarchy)
                info.gameObject.SetActive(false);

            listitem.Add(info);
            index = listitem.Count;
        }

        infos = listitem.ToArray();
    }
}
