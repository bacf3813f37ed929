// Stand-in for DOTween's ShortcutExtensions: tweens on a Transform (scale, move, rotate, jump,
// path, shake, punch) and on a SpriteRenderer's colour, with the transform or renderer as target,
// and DOKill, which kills the tweens of a target. Start values are read when the tween starts.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        #region Transform

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, t =>
            {
                float start = target.localPosition.x;
                float end = t.isRelative ? start + endValue : endValue;
                t.changeLength = Math.Abs(end - start);
                return e =>
                {
                    Vector3 p = target.localPosition;
                    p.x = start + (end - start) * e;
                    target.localPosition = p;
                };
            }));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, t =>
            {
                float start = target.localPosition.y;
                float end = t.isRelative ? start + endValue : endValue;
                t.changeLength = Math.Abs(end - start);
                return e =>
                {
                    Vector3 p = target.localPosition;
                    p.y = start + (end - start) * e;
                    target.localPosition = p;
                };
            }));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration);
        }

        /// <summary>Moves to endValue while hopping numJumps times, each hop a parabola jumpPower high on y.</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener(target, duration, t =>
            {
                Vector3 start = target.position;
                Vector3 end = t.isRelative ? start + endValue : endValue;
                t.changeLength = (end - start).magnitude;
                return e =>
                {
                    float hop = e * numJumps;
                    hop -= (float)Math.Floor(hop);
                    Vector3 p = start + (end - start) * e;
                    p.y += jumpPower * 4f * hop * (1f - hop);
                    target.position = Snap(p, snapping);
                };
            }));
        }

        /// <summary>
        /// Walks from the current position through the waypoints in straight lines (PathType.Linear;
        /// resolution only shapes curved paths and the gizmo colour is for the editor). The walk's
        /// points are the start position and then the waypoints, the start left out when it is the
        /// first waypoint already; the waypoint callback gets the index of each point as it is
        /// reached, 0 at the start (so after starting off the path the last index is path.Length).
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color? gizmoColor)
        {
            return DOTween.Add(new Tweener(target, duration, t =>
            {
                Vector3 start = target.position;
                int offset = path.Length > 0 && path[0] == start ? 0 : 1;
                Vector3[] points = new Vector3[path.Length + offset];
                points[0] = start;
                path.CopyTo(points, offset);
                float[] distances = new float[points.Length];
                for (int i = 1; i < points.Length; i++) distances[i] = distances[i - 1] + (points[i] - points[i - 1]).magnitude;
                float length = distances[points.Length - 1];
                t.changeLength = length;
                int reported = -1;
                return e =>
                {
                    float d = length * Mathf.Clamp01(e);
                    int segment = 1;
                    while (segment < points.Length - 1 && distances[segment] < d) segment++;
                    if (points.Length > 1)
                    {
                        float span = distances[segment] - distances[segment - 1];
                        float f = span > 0f ? (d - distances[segment - 1]) / span : 1f;
                        target.position = points[segment - 1] + (points[segment] - points[segment - 1]) * Mathf.Clamp01(f);
                    }
                    while (reported < points.Length - 1 && (reported < 0 || distances[reported + 1] <= d || e >= 1f))
                    {
                        reported++;
                        t.onWaypointChange?.Invoke(reported);
                    }
                };
            }));
        }

        /// <summary>Shakes the local position on x and y, vibrato times a second, then returns to where it began.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, randomness, snapping, fadeOut);
        }

        /// <summary>Shakes the local scale on x and y, vibrato times a second, then returns to where it began.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Shake(target, () => target.localScale, v => target.localScale = v, duration, strength, vibrato, randomness, false, fadeOut);
        }

        /// <summary>
        /// Pushes the local scale by punch and springs back, swinging past the start (by elasticity)
        /// vibrato times a second with a fading amplitude, ending at the start scale.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return DOTween.Add(new Tweener(target, duration, t =>
            {
                Vector3 start = target.localScale;
                int swings = Math.Max(1, (int)Math.Round(vibrato * duration));
                return e =>
                {
                    float w = (float)Math.Sin(Math.PI * swings * e);
                    if (w < 0f) w *= elasticity;
                    target.localScale = start + punch * (w * (1f - Mathf.Clamp01(e)));
                };
            }));
        }

        /// <summary>Kills the tweens whose target is this object; with complete they jump to their end first.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillByTarget(target, complete);
        }

        #endregion

        #region SpriteRenderer

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, t =>
            {
                Color start = target.color;
                return e => target.color = DOTween.LerpColor(start, endValue, e);
            }));
        }

        #endregion

        #region Helpers

        private static Tweener To(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, t =>
            {
                Vector3 start = getter();
                Vector3 end = t.isRelative ? start + endValue : endValue;
                t.changeLength = (end - start).magnitude;
                return e => setter(start + (end - start) * e);
            }));
        }

        /// <summary>
        /// Turns through Euler angles: a relative rotation turns by the full amount (1080 is three
        /// turns), otherwise each axis takes the short way to the end angle.
        /// </summary>
        private static Tweener Rotate(Transform target, Func<Quaternion> getter, Action<Quaternion> setter, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, t =>
            {
                Vector3 start = getter().eulerAngles;
                Vector3 change = t.isRelative ? endValue
                    : new Vector3(ShortAngle(start.x, endValue.x), ShortAngle(start.y, endValue.y), ShortAngle(start.z, endValue.z));
                t.changeLength = change.magnitude;
                return e => setter(Quaternion.Euler(start + change * e));
            }));
        }

        private static float ShortAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>
        /// Offsets from the start value through random points on x and y: each turns about half a
        /// circle from the last, give or take randomness degrees, strength long (shrinking to nothing
        /// when fadeOut), and the last point is the start value again.
        /// </summary>
        private static Tweener Shake(Transform target, Func<Vector3> getter, Action<Vector3> setter, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            return DOTween.Add(new Tweener(target, duration, t =>
            {
                Vector3 start = getter();
                int count = Math.Max(2, (int)(vibrato * duration));
                Vector3[] offsets = new Vector3[count + 1];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < count; i++)
                {
                    float size = fadeOut ? strength * (1f - (float)(i - 1) / count) : strength;
                    float rad = angle * (float)Math.PI / 180f;
                    offsets[i] = new Vector3((float)Math.Cos(rad) * size, (float)Math.Sin(rad) * size, 0f);
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                }
                return e =>
                {
                    float s = Mathf.Clamp01(e) * count;
                    int k = Math.Min((int)s, count - 1);
                    Vector3 offset = offsets[k] + (offsets[k + 1] - offsets[k]) * (s - k);
                    setter(Snap(start + offset, snapping));
                };
            }));
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        #endregion
    }
}
