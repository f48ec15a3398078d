/*
 * Keeps this UI element above objBase, refreshed every frame, or turns this object off at start
 * when no base is assigned.
 */
using UnityEngine;

public class MainDownUIMovePosition : MonoBehaviour
{
    [SerializeField]
    private GameObject objBase;
    [SerializeField]
    private float fGap;

    private void Start()
    {
        if (objBase == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
    }


    private void Update()
    {
        if (objBase == null)
        {
            return;
        }
        var baseUI = objBase.GetComponent<RectTransform>();
        var thisUI = this.GetComponent<RectTransform>();

        // Snaps to the base's world position, then lifts by the base height plus fGap; height 100,
        // gap 10 gives local y + 110.
        this.transform.position = objBase.transform.position;
        thisUI.localPosition = new Vector3(thisUI.localPosition.x, thisUI.localPosition.y + baseUI.rect.height + fGap, thisUI.localPosition.z);
    }
}
