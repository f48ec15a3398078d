/*
 * Relic book popup with five grade tabs. Each toggle shows or hides its own check graphic and,
 * when turned on, rebuilds the list from RelicsData for that grade through SetData. Rows are
 * clones of a hidden template pooled in infos by position: a tab switch refills existing rows in
 * order, instantiates only missing ones, and hides extras. Start loads grade 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupRelicsBook : MonoBehaviour
{
    public Button buttonBack;
    public GameObject objItem;

    Toggle[] toggles;

    UIRelicsBookInfo[] infos = new UIRelicsBookInfo[0];

    void Awake()
    {
        // OnToggleN uses the Nth Toggle found in the hierarchy as the tab for grade N.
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
        // The check graphic is synced to value; only the tab being turned on triggers a reload, so
        // the off event of the old tab does nothing more.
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
    /// E.g. grade 1 with 6 relics then grade 3 with 2: rows 0–1 are refilled, rows 2–5 are hidden,
    /// and infos still holds 6.
    /// </summary>
    void SetData(int grad)
    {
        List<RelicsData.Data> list = RelicsData.i.GetDataList(grad);
        List<UIRelicsBookInfo> listitem = new List<UIRelicsBookInfo>();
        int index = 0;
        foreach (RelicsData.Data data in list)
        {
            UIRelicsBookInfo info = null;
            if (index < infos.Length)
            {
                info = infos[index];
            }
            else
            {
                GameObject obj = Instantiate(objItem);
                obj.transform.SetParent(objItem.transform.parent);
                obj.transform.localScale = objItem.transform.localScale;

                info = obj.GetComponent<UIRelicsBookInfo>();
            }

            if (!info.gameObject.activeInHierarchy)
                info.gameObject.SetActive(true);

            info.SetDate(data);

            listitem.Add(info);
            index = listitem.Count;
        }

        // Hidden rows stay pooled, so the pool only ever grows.
        while (index < infos.Length)
        {
            UIRelicsBookInfo info = infos[index];
            if (info.gameObject.activeInHierarchy)
                info.gameObject.SetActive(false);

            listitem.Add(info);
            index = listitem.Count;
        }

        infos = listitem.ToArray();
    }
}
