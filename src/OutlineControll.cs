/*
 * Sets the effect color of every Outline on this object from one serialized color set, picked by
 * index. An index past the last set paints all outlines black instead, with the last outline at
 * half alpha. The Outline array is fetched on the first call and reused after that.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutlineControll : MonoBehaviour
{
    [SerializeField]
    private Colors[] colors;

    private Outline[] aOutlines;
    private Color nonecolor = Color.black;

    public void setColor(int nIdx)
    {
        if (aOutlines == null)
        {
            aOutlines = GetComponents<Outline>();
        }
        if (aOutlines == null)
        {
            return;
        }

        if (nIdx < colors.Length)
        {
            Color[] pColor = colors[nIdx].colors;

            // When there are more outlines than colors, the extra outlines repeat the set's last
            // color; for example, 3 outlines and 2 colors give colors 0, 1 and 1.
            int nLong = aOutlines.Length - 1;
            int nShort = pColor.Length - 1;
            for (int i = nLong; i >= 0; --i)
            {
                if (i > nShort)
                {
                    aOutlines[i].effectColor = pColor[nShort];
                }
                else
                {
                    aOutlines[i].effectColor = pColor[i];
                }
            }
        }
        else
        {
            for (int i = aOutlines.Length - 1; i >= 0; --i)
            {
                int alpha = (i == aOutlines.Length - 1) ? 128 : 255;
                nonecolor.a = alpha / 255f;
                aOutlines[i].effectColor = nonecolor;
            }
        }
    }

    [System.Serializable]
    private struct Colors
    {
        public Color[] colors;
    }
}
