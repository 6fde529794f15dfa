// Stand-in of DOTween: the shortcut tweens of Transform, UI graphics, CanvasGroup, SpriteRenderer and TextMeshPro text, and DOKill.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform: position ----

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector(t, () => t.position, v => t.position = v, endValue, duration, snapping);
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(t, () => t.position.x, x => { Vector3 p = t.position; p.x = x; t.position = p; }, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(t, () => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration, snapping);
        }

        public static Sequence DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Tweens.Jump(t, () => t.position, v => t.position = v, endValue, jumpPower, numJumps, duration, snapping);
        }

        public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Tweens.Jump(t, () => t.localPosition, v => t.localPosition = v, endValue, jumpPower, numJumps, duration, snapping);
        }

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return Tweens.Punch(t, () => t.localPosition, v => t.localPosition = v, punch, duration, vibrato, elasticity, snapping);
        }

        public static Tweener DOSpiral(this Transform t, float duration, Vector3? axis = null, SpiralMode mode = SpiralMode.Expand,
            float speed = 1f, float frequency = 10f, float depth = 0f, bool snapping = false)
        {
            // The mode argument is not passed on here. In DOTween it chooses whether the spiral
            // only expands or expands and then contracts.
            return Tweens.Spiral(t, () => t.localPosition, v => t.localPosition = v, duration, axis, speed, frequency, depth, snapping);
        }

        // ---- Transform: scale and rotation ----

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Tweens.Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return Tweens.Float(t, () => t.localScale.y, y => { Vector3 s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Tweens.Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity);
        }

        /// <summary>Turns the Euler angles straight to the end value.</summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return Tweens.Vector(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
        }

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            return Tweens.Rotation(t, () => t.rotation, q => t.rotation = q, endValue, duration);
        }

        // ---- UI, sprites, text ----

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return Tweens.Float(g, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return Tweens.Color(g, () => g.color, c => g.color = c, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return Tweens.Float(g, () => g.alpha, a => g.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return Tweens.Float(r, () => r.color.a, a => { Color c = r.color; c.a = a; r.color = c; }, endValue, duration);
        }

        public static Tweener DOText(this TMP_Text text, string endValue, float duration)
        {
            return Tweens.Text(text, () => text.text, s => text.text = s, endValue, duration);
        }

        /// <summary>Scales the text's transform evenly.</summary>
        public static Tweener DOScale(this TMP_Text text, float endValue, float duration)
        {
            Transform t = text.transform;
            return Tweens.Vector(text, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        }

        // ---- killing by target ----

        /// <summary>Kills the running tweens made on this component (not those nested in a sequence); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var found = TweenRunner.active.Where(t => ReferenceEquals(t.target, target) && !t.killed).ToList();
            foreach (Tween t in found) t.Kill(complete);
            return found.Count;
        }
    }
}
