// Stand-in for DOTween's shortcut extension methods (DG.Tweening.ShortcutExtensions, and the DOTweenModuleUI and
// DOTweenModulePhysics2D modules): each makes a linear tween on its target (see DOTween.cs). snapping is accepted and
// ignored.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(new Tweener(), target, () => target.position, v => target.position = v, endValue, duration, Vector3.Lerp);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(new Tweener(), target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration, Mathf.Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(new Tweener(), target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, Mathf.Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(new Tweener(), target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, Mathf.Lerp);
        }

        /// <summary>Pauses the tweens whose target is this component; returns how many.</summary>
        public static int DOPause(this Component target)
        {
            return DOTween.Pause(target);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.To(new Tweener(), target, () => target.color, c => target.color = c, endValue, duration, Color.Lerp);
        }

        /// <summary>
        /// This stub sets the colour outright, exactly as DOColor does. DOTween's DOBlendableColor
        /// instead adds its change to any other blendable colour tweens on the same target, so
        /// several can run together.
        /// </summary>
        public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.To(new Tweener(), target, () => target.color, c => target.color = c, endValue, duration, Color.Lerp);
        }
    }

    public static class DOTweenModuleUI
    {
        /// <summary>
        /// Like the SpriteRenderer version, this does no blending with other tweens.
        /// </summary>
        public static Tweener DOBlendableColor(this UnityEngine.UI.Graphic target, Color endValue, float duration)
        {
            return DOTween.To(new Tweener(), target, () => target.color, c => target.color = c, endValue, duration, Color.Lerp);
        }
    }

    public static class DOTweenModulePhysics2D
    {
        /// <summary>
        /// This stub writes Rigidbody2D.position directly, whereas DOTween's physics module moves
        /// the body through MovePosition.
        /// </summary>
        public static Tweener DOMoveX(this Rigidbody2D target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(new Tweener(), target, () => target.position.x, x => target.position = new Vector2(x, target.position.y),
                endValue, duration, Mathf.Lerp);
        }

        /// <summary>x moves linearly; y moves linearly plus numJumps arcs of height jumpPower.</summary>
        public static Sequence DOJump(this Rigidbody2D target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = numJumps < 1 ? 1 : numJumps;
            return DOTween.To(new Sequence(), target, () => target.position, p => target.position = p, endValue, duration, (from, end, f) =>
            {
                float part = f * jumps % 1f;
                return new Vector2(Mathf.Lerp(from.x, end.x, f), Mathf.Lerp(from.y, end.y, f) + jumpPower * 4f * part * (1f - part));
            });
        }
    }
}
