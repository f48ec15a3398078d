/*
 * Shows a dialogue popup and pauses the game with Time.timeScale = 0 while it is open. The talk
 * string gets the nickname placeholder replaced and its colour tags stripped, with their spans
 * recorded, and the plain text is then revealed page by page so each page fits the text box's
 * height. Each reveal step shows one more character, checks for overflow and puts colour tags back
 * only around the visible part. A click either finishes the current page or moves to the next one.
 * Close hands control back through the caller's callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_TalkBox : MonoBehaviour
{
    [SerializeField]
    private GameObject[] objIllusts;              // 일 러 스 트
    [SerializeField]
    private Text txtTalk;                           // 텍 스 트
    [SerializeField]
    private GameObject objTouchAni;               // 터치 표시
    [SerializeField]
    private GameObject objOptionMark;


    [SerializeField]
    private GameObject objCloseBtn;               // 닫기 버튼

    // 스트링으로 변경 후의 문장
    private string strTalk;
    // 말하기 위해 문장 읽기 현재 길이
    private int nReadLen;

    // 스트링의 시작점
    private int nStartLen;
    // 스트링의 끝 점
    private int nEndLen;

    // 클릭으로 영역을 넘어서면 멈춘다.
    private bool bStop;

    /// <summary>
    /// Holds the typing coroutine so OnEnable can restart it, since Unity stops coroutines when the
    /// object is deactivated.
    /// </summary>
    private IEnumerator ienum;

    private System.Action actionClick;

    // 터치가능 여부
    private bool bTalk;

    private void OnEnable()
    {
        if (ienum != null)
            StartCoroutine(ienum);
    }

    public void View_OptionMark()
    {
        objOptionMark.SetActive(true);
    }

    /// <summary>
    /// One colour span in the tag-free text: nSIdx is the first coloured character, nEIdx the index
    /// just past the last, and strCode the opening tag to put back.
    /// </summary>
    class TalkColor
    {
        public int nSIdx;
        public int nEIdx;
        public string strCode;
    }

    List<TalkColor> ColorInfos = new List<TalkColor>();

    public void OnPupupTalkBox(string text, ILLUST_TYPE eIllustType, System.Action actionClick)
    {
        objOptionMark.SetActive(false);
        objCloseBtn.SetActive(false);
        objTouchAni.SetActive(bTalk);

        this.actionClick = actionClick;

        // The nickname is substituted before tags are scanned, so every recorded index counts the
        // nickname's characters.
        text = text.Replace("</U>", MonoSingleton<UserDataManager>.i.ACC_NICK);

        Regex regex = new Regex("(<color=#[a-z|A-Z|0-9]{6}>)|(<color=[a-z|A-Z]{3}>)|(<color=[a-z|A-Z|]{4}>)|(</color>)");
        MatchCollection matchs = regex.Matches(text);

        ColorInfos.Clear();
        int cnt = matchs.Count;

        TalkColor temp = null;;

        StringBuilder builder = new StringBuilder();
        int totalCount = text.Length;
        int beforeIdx = 0;
        int colorCnt = 0;
        for (int i = 0; i < cnt; ++i)
        {
            Match match = matchs[i];
            if (match.Value.Equals("</color>"))
            {
                // A closing tag with no open span is ignored, and an opening tag that is never
                // closed is dropped when the next opening tag replaces temp.
                if (temp != null)
                {
                    // Subtracting the tag characters removed so far maps the index into tag-free
                    // text. In a<color=red>bc</color>d the opening tag at 1 gives nSIdx 1, and the
                    // closing tag at 14 minus 11 removed gives nEIdx 3, which covers bc.
                    temp.nEIdx = match.Index - colorCnt;
                    ColorInfos.Add(temp);
                    temp = null;
                }
            }
            else
            {
                temp = new TalkColor();
                temp.nSIdx = match.Index - colorCnt;
                temp.strCode = match.Value;
            }
            colorCnt += match.Value.Length;
            builder.Append(text.Substring(beforeIdx, match.Index - beforeIdx));
            beforeIdx = match.Index + match.Value.Length;
        }
        builder.Append(text.Substring(beforeIdx, totalCount - beforeIdx));
        strTalk = builder.ToString();

        nEndLen = strTalk.Length;
        nStartLen = 0;
        txtTalk.text = string.Empty;

        if (bTalk)
        {
            ienum = Start_Talk();
            StartCoroutine(ienum);
        }
        else
        {
            // With typing off, OnClick sees bStop false and goes to Call_End, which fills the
            // first page at once.
            OnClick();
        }


        Time.timeScale = 0.0f;
    }

    public static void ShowTalkBox(TALK talk, ILLUST_TYPE eIllustType, System.Action actionClick, bool view_option_mark = false)
    {
        UIPopup_TalkBox popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_TalkBox>(POPUP_TYPE.POPUP_TALK);
        popup.OnPupupTalkBox(StringManager.GetTalk((int)talk), eIllustType, actionClick);
        if (view_option_mark)
            popup.View_OptionMark();
    }

    IEnumerator Start_Talk()
    {
        yield return new WaitForEndOfFrame();

        while (nReadLen != nEndLen)
        {
            if (!bStop)
                SetTalkString();

            yield return new WaitForEndOfFrame();
        }

        objCloseBtn.SetActive(true);
    }

    bool SetTalkString()
    {
        // Returns true when the page is full or the text has ended; Call_End loops on this result
        // and Start_Talk calls it once per frame.
        ++nReadLen;
        txtTalk.text = strTalk.Substring(nStartLen, nReadLen - nStartLen);

        // 컬러 입혀주기
        if (txtTalk.preferredHeight > ((Graphic)txtTalk).rectTransform.rect.height)
        {
            // The character that overflowed is taken back off, so it becomes the first character
            // of the next page.
            --nReadLen;
            txtTalk.text = strTalk.Substring(nStartLen, nReadLen - nStartLen);
            ColorSet();
            bStop = true;

            if (objTouchAni.activeSelf != bStop)
                objTouchAni.SetActive(bStop);

            return true;
        }

        ColorSet();

        if (objTouchAni.activeSelf != bTalk)
            objTouchAni.SetActive(bTalk);

        return nReadLen == nEndLen;
    }

    void ColorSet()
    {
        // Rebuilds the visible text with tags, shifting each span by nStartLen into page
        // coordinates. A span [1,3) on a page starting at 2 becomes [0,1), and one ending past the
        // visible text is closed at its end. Spans are handled in the order they were recorded.
        int nCnt = ColorInfos.Count;
        if (nCnt < 1)
            return;

        // 대화에서 순수 텍스트만 가져옴
        string strResult = txtTalk.text;
        int totalCount = strResult.Length;

        StringBuilder builder = new StringBuilder();
        int beforEndIdx = 0;
        for (int i = 0; i < nCnt; ++i)
        {
            // 끝 값 가져온다.
            int end_idx = Mathf.Max(ColorInfos[i].nEIdx - nStartLen, 0);
            // Spans that end at or before the page start are skipped.
            if (end_idx < 1)
                continue;

            // 시작 값을 가져온다.
            int start_idx = Mathf.Max(ColorInfos[i].nSIdx - nStartLen, 0);
            
            // 시작 값이 길이보다 크다면 마치기
            if (totalCount < start_idx)
                break;


            builder.Append(strResult.Substring(beforEndIdx, start_idx - beforEndIdx));
            builder.Append(ColorInfos[i].strCode);

            beforEndIdx = start_idx;
            

            // 끝 값이 전체의 문자 수보다 높으면
            if (totalCount < end_idx)
            {
                builder.Append(strResult.Substring(beforEndIdx, totalCount - beforEndIdx));
                builder.Append("</color>");

                beforEndIdx = totalCount;
                break;
            }


            builder.Append(strResult.Substring(beforEndIdx, end_idx - beforEndIdx));
            builder.Append("</color>");

            beforEndIdx = end_idx;
        }

        if (beforEndIdx < totalCount + nStartLen)
        {
            builder.Append(strResult.Substring(beforEndIdx, totalCount - beforEndIdx));
        }

        txtTalk.text = builder.ToString();
    }

    // 팝업 클릭
    public void OnClick()
    {
        if (bStop == true)
        {
            // The next page starts at the first character not yet shown; a leading newline there
            // is skipped.
            nStartLen = nReadLen;

            string strLen = strTalk.Substring(nStartLen, 1);
            if (strLen == "\n")
                ++nStartLen;

            SetTalkString();
            bStop = false;

            if (!bTalk)
                OnClick();
        }
        else
        {
            Call_End();
            // The close control appears only when the text ran to its end, not when a full page
            // stopped it.
            objCloseBtn.SetActive(!bStop);
        }
    }

    void Call_End()
    {
        if (nReadLen != nEndLen)
        {
            while (!SetTalkString())
            {
            }
        }
    }

    public void Close()
    {
        MonoSingleton<ShopManager>.i.SetTimeScale(true);

        if (actionClick != null)
            actionClick();
    }
}
