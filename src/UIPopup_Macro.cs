/*
 * Runs a timed ordering challenge. SetData picks distinct one-star heroes that have a tribe, one
 * per UIMacroSelect slot, and gives each UIMacroClick one of them with its slot position as a
 * shuffled badge number. OnClick advances select_idx only when the clicked ID matches the next
 * slot, and a mismatch rebuilds the puzzle once the fail animation ends. A 60-second realtime
 * countdown also rebuilds it when it runs out. OK closes the popup and invokes the stored action
 * only once select_idx reaches 4.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIPopup_Macro : MonoBehaviour
{
    public Text textTime;

    public Button buttonOK;
    public Button buttonCancle;

    private UIMacroSelect[] selects;
    private UIMacroClick[] clicks;

    private Action actionReborn;

    private List<int> numberList = new List<int>();

    private int select_idx;
    private float time;

    private IEnumerator ienum;
    private bool timerRunning;

    private void Awake()
    {
        selects = GetComponentsInChildren<UIMacroSelect>();
        clicks = GetComponentsInChildren<UIMacroClick>();
    }

    private void OnDisable()
    {
        // Deactivation stops the coroutine; the next SetData resumes the same timer.
        timerRunning = false;
    }

    private void Start()
    {
        buttonOK.onClick.AddListener(() =>
        {
            if (select_idx < 4)
                return;

            MonoSingleton<PopupManager>.i.BackPopup();
            actionReborn.Invoke();
        });

        buttonCancle.onClick.AddListener(() =>
        {
            MonoSingleton<PopupManager>.i.BackPopup();
        });
    }

    public void SetData(Action action)
    {
        actionReborn = action;
        SetData();
    }

    public void SetData()
    {
        var findList = HeroData.i.dataList.FindAll(I => I.STAR == 1 && I.TRIBE > CHARACTER_TRIBE.NONE);

        numberList.Clear();
        // Each pick is removed from findList, so the heroes are distinct, and the loop relies on
        // findList having at least selects.Length entries.
        while (numberList.Count < selects.Length)
        {
            int rand = UnityEngine.Random.Range(0, findList.Count);
            numberList.Add(findList[rand].ID);
            findList.RemoveAt(rand);
        }

        for (int i = 0; i < selects.Length; i++)
        {
            selects[i].SetData(numberList[i]);
        }

        // Positions 1 to 4 are dealt out in random order: clicks[i] gets the hero of select slot
        // value - 1 with badge number value, e.g. value 3 shows numberList[2] with badge 3.
        List<int> tempList = new List<int>() {1, 2, 3, 4};

        for (int i = 0; i < clicks.Length; i++)
        {
            int rand = UnityEngine.Random.Range(0, tempList.Count);
            int value = tempList[rand];
            tempList.RemoveAt(rand);

            clicks[i].SetData(numberList[value - 1], value, OnClick);
        }

        select_idx = 0;
        if (ienum == null)
            ienum = coroutineTime();
        if (!timerRunning)
        {
            timerRunning = true;
            StartCoroutine(ienum);
        }
    }

    private void OnClick(int ID)
    {
        if (select_idx >= 4)
            return;

        if (numberList[select_idx] == ID)
        {
            selects[select_idx].OnSelect();
            select_idx++;
        }
        else
        {
            // The fail tween's completion rebuilds the puzzle, and that rebuild resets select_idx
            // to 0.
            selects[select_idx].OnFail(() =>
            {
                SetData();
            });
        }
    }

    private IEnumerator coroutineTime()
    {
        time = 60;
        while (time > 0)
        {
            textTime.text = string.Format("{0:D2}:{1:D2}", (int)time / 60, (int)time % 60);

            yield return new WaitForSecondsRealtime(1);
            time--;
        }

        textTime.text = "00:00";

        // Cleared so the SetData below starts a fresh 60-second count.
        ienum = null;
        timerRunning = false;

        SetData();
    }
}
