/*
 * Draws a health bar whose fill is clipped by a sprite mask scaled to the current health fraction,
 * and keeps the bar unrotated.
 */
using UnityEngine;
using System.Linq;

public class Character_Hp : MonoBehaviour
{
    public int width = 70;
    public int height = 5;

    public SpriteRenderer sprBackground;
    public SpriteRenderer sprHp;
    public SpriteMask sprMask;

    private Vector3 scale = Vector3.one;

    private SpriteRenderer spr;

    void Awake()
    {
        scale = Vector3.one;
        // Width and height are in hundredths of a unit: a width of 70 gives a mask x scale of 0.7.
        scale.x = width * 0.01f;
        scale.y = height * 0.01f;
        sprMask.transform.localScale = scale;
    }

    void Start()
    {
        
    }

     void LateUpdate()
    {
        if (transform.rotation.y != 0)
            transform.rotation = Quaternion.identity;
    }

    public void SetHP(double maxhp, double hp)
    {
        var localscale = sprMask.transform.localScale;
        // Scales the full width from Awake by the health ratio: hp 35 of maxhp 70 gives 0.7 × 0.5
        // = 0.35, and negative hp is clamped to a width of zero.
        localscale.x = Mathf.Max(0, scale.x * (float)(hp / maxhp));
        sprMask.transform.localScale = localscale;
    }

    public void SetSortingOrder(int sortingOrder)
    {
        sprBackground.sortingOrder = sortingOrder + 1;
        sprHp.sortingOrder = sortingOrder + 2;
        sprMask.backSortingOrder = sortingOrder + 1;
        sprMask.frontSortingOrder = sortingOrder + 3;
        if(spr == null )
            spr = sprMask.GetComponent<SpriteRenderer>();
        sprMask.sortingOrder = sortingOrder + 4;
    }
}
