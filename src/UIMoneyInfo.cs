/*
 * Keeps the bottom currency labels (gold, medal, gem and an optional ruby) in step with
 * MoneyManager on each MONEY event. When isGoldAnimation is set, it also plays gold pickup effects
 * on GET events. A GET object carrying a GoldEffectMove spawns a copy of rectGoldEff that flies
 * from that object's screen position to the gold label, and on arrival its amount goes to
 * QuestManager.AddShowGold. ShowGold then drains QuestManager.queueGold through a coroutine that
 * spawns rising yellow "+" texts. listGolds tracks copies still in flight, and iscoroutine keeps a
 * single drain running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 메인 UI 하단 화폐 정보
/// 골드, 훈장, 보석을 업데이트한다.
/// </summary>
public class UIMoneyInfo : MonoBehaviour {
    /// <summary>
    /// 골드
    /// </summary>
    public Text textGold;
    /// <summary>
    /// 훈장
    /// </summary>
    public Text textWing;
    /// <summary>
    /// 보석
    /// </summary>
    public Text textCash;
    /// <summary>
    /// 크리스탈(루비)
    /// </summary>
    public Text textRuby;
    /// <summary>
    /// 골드 획득 이펙트로 사용되는 오브젝트
    /// </summary>
    public RectTransform rectGoldEff;
    /// <summary>
    /// 획득
    /// </summary>
    public Text textGoldEff;
    /// <summary>
    /// Read in both OnEnable and OnDisable to decide which GET handlers to add and remove, so it
    /// should not change while the component is enabled.
    /// </summary>
    public bool isGoldAnimation = true;
    
    CustomDouble customDouble = new CustomDouble();

    List<GameObject> listGolds = new List<GameObject>();

    Queue<double> queueGold = new Queue<double>();

    /// <summary>
    /// 시작여부
    /// </summary>
	/// 씬이 진입와 함께 초기화된다. 메인 씬 제외.
    bool bstart;
	void Start () {
        rectGoldEff.gameObject.SetActive(false);
        textGoldEff.gameObject.SetActive(false);

        bstart = true;
        OnEnable();
    }
	
    void OnEnable()
    {
        if (bstart == false)
            return;

        // A drain still flagged as running is stopped and the flag cleared; a coroutine halted by
        // deactivation never clears iscoroutine itself, so without this ShowGold could not start a
        // new drain.
        if(iscoroutine)
        {
            iscoroutine = false;
            StopCoroutine("coroutineEffect");
        }

        // Copies still in flight from before the disable are destroyed and untracked; their tween
        // callbacks then skip destroying them again because they are no longer in listGolds.
        foreach (GameObject obj in listGolds)
        {
            ObjectManager.i.Destroy(obj);
        }
        listGolds.Clear();

        UpdateMoney();
        EventManager.i.AddEvent(EventManager.EVENT_ACTION.MONEY, UpdateMoney);

        if(isGoldAnimation)
        {
            EventManager.i.AddEventObject(EventManager.EVENT_ACTION.GET, GoldGetEffect);
            EventManager.i.AddEvent(EventManager.EVENT_ACTION.GET, ShowGold);
        }
        if (queueGold.Count > 0)
        {
            StartCoroutine("coroutineEffect");
        }
    }

    void OnDisable()
    {
        if (EventManager.IsInstance())
        {
            EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.MONEY, UpdateMoney);

            if (isGoldAnimation)
            {
                EventManager.i.RemoveEventObject(EventManager.EVENT_ACTION.GET, GoldGetEffect);
                EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.GET, ShowGold);
            }
        }
    }

    /// <summary>
    /// 재화를 업데이트
    /// </summary>
    public void UpdateMoney()
    {
        customDouble.Set(MoneyManager.i.GetDouble(MONEY_TYPE.GOLD));
        // toString의 경우 10000 이상에 값을 취급한다
        textGold.text = customDouble.value < 10000d ? string.Format("{0:#,##0}", customDouble.value) : customDouble.toString;

        customDouble.Set(MoneyManager.i.GetDouble(MONEY_TYPE.MEDAL));
        textWing.text = customDouble.value < 10000d ? string.Format("{0:#,##0}", customDouble.value) : customDouble.toString;

        customDouble.Set(MoneyManager.i.GetDouble(MONEY_TYPE.GEM));
        textCash.text = customDouble.value < 10000d ? string.Format("{0:#,##0}", customDouble.value) : customDouble.toString;

        if (textRuby != null)
        {
            customDouble.Set(MoneyManager.i.GetDouble(MONEY_TYPE.RUBY));
            textRuby.text = customDouble.value < 10000d ? string.Format("{0:#,##0}", customDouble.value) : customDouble.toString;
        }
    }

    /// <summary>
    /// 골드 획득 이펙트에 사용되는 오브젝트 이동
    /// </summary>
    public void GoldGetEffect(object obj)
    {
        // This is a direct cast: a null argument reaches the null check, but an object of another
        // type throws.
        GoldEffectMove getter = (GoldEffectMove)obj;
        if (getter == null)
            return;

        // 획득 골드
        double gold = getter.gold;

        Vector2 pos = RectTransformUtility.WorldToScreenPoint(CameraManager.i.mainCamera, getter.transform.position);

        // 미니폰의 경우 포지션이 다르게 잡히기 때문에 예외처리를 넣어준다.
        if (Screen.width > 720)
        {
            // Scales screen pixels into a 720-wide space: at a width of 1080 the factor is 0.667,
            // so a point at (540, 960) becomes (360, 640).
            float width = 720f / Screen.width;
            pos *= width;
        }
        GameObject newobj = ObjectManager.i.Instantiate(rectGoldEff.gameObject);
        if (newobj.activeInHierarchy == false)
            newobj.SetActive(true);

        // Parenting happens before anchoredPosition is set, so the position applies within
        // UIPopupMain's transform.
        newobj.transform.SetParent(UIPopupMain.i.transform);

        RectTransform rect = (RectTransform)newobj.transform;
        rect.anchoredPosition = pos;
        rect.localScale = Vector3.one;

        listGolds.Add(newobj);
        // Flies to the world position of the template rectGoldEff in 0.5 seconds; on completion
        // the copy is destroyed only if still tracked, and the amount is handed on unless a scene
        // load is in progress.
        newobj.transform.DOMove(rectGoldEff.position, 0.5f).onComplete = delegate ()
         {
             if (listGolds.Contains(newobj))
             {
                 listGolds.Remove(newobj);
                 ObjectManager.i.Destroy(newobj);
             }

             // 씬 교체 시 골드 처리 넘김
             if (GSceneManager.isSceneLoad == true)
                 return;

            // 골드 획득 이펙트는 버프와 퀘스트의 골드를 획득할 때 처리
            QuestManager.i.AddShowGold(gold);
         };
    }

    public void ShowGold()
    {
        // Starts a drain only when QuestManager has queued amounts and no drain is already
        // running.
        if (QuestManager.i.queueGold.Count == 0)
            return;

        if (iscoroutine == false)
            StartCoroutine("coroutineEffect");
    }

    bool iscoroutine;
    IEnumerator coroutineEffect()
    {
        iscoroutine = true;
        while(QuestManager.i.queueGold.Count > 0)
        {
            double gold = QuestManager.i.queueGold.Dequeue();
            UpdateEffect(gold);
            // One text per queued amount every 0.1 seconds of real time, so pacing continues when
            // Time.timeScale is zero; amounts queued mid-run are picked up by the same loop.
            yield return new WaitForSecondsRealtime(0.1f);
        }

        iscoroutine = false;
    }

    public void UpdateEffect(double gold)
    {
        GameObject newobj = ObjectManager.i.Instantiate(this.textGoldEff.gameObject);
        if (newobj.activeInHierarchy == false)
            newobj.SetActive(true);

        customDouble.Set(gold);
        Text text = newobj.GetComponent<Text>();
        text.text = "+ " + customDouble.toString;

        // The copy takes the template's local position and scale under this object, rises to local
        // Y 40 over 0.5 seconds and is destroyed unless a scene load is in progress.
        newobj.transform.SetParent(this.transform);
        newobj.transform.localScale = this.textGoldEff.transform.localScale;
        newobj.transform.localPosition = this.textGoldEff.transform.localPosition;

        Text txt = newobj.GetComponent<Text>();
        txt.color = Color.yellow;

        newobj.transform.DOLocalMoveY(40f, 0.5f).onComplete = delegate ()
        {
            if (GSceneManager.isSceneLoad == true)
                return;

            ObjectManager.i.Destroy(newobj);
        };
    }
}
