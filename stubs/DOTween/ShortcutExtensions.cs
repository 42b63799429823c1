// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO... tweens the game starts on transforms and the camera.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTween(target, () => target.position, v => target.position = v, endValue, duration, true, true, true, false);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, () => target.position, v => target.position = v, new Vector3(endValue, 0f, 0f), duration, true, false, false, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return VectorTween(target, () => target.position, v => target.position = v, new Vector3(0f, endValue, 0f), duration, false, true, false, false);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return VectorTween(target, () => target.position, v => target.position = v, new Vector3(0f, 0f, endValue), duration, false, false, true, false);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return VectorTween(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0f, 0f), duration, true, false, false, false);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return VectorTween(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0f, endValue, 0f), duration, false, true, false, false);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTween(target, () => target.localScale, v => target.localScale = v, endValue, duration, true, true, true, false);
        }

        // Turns by the shortest way to the end angles.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Tweener t = new Tweener(target, duration);
            Vector3 start = Vector3.zero;
            Vector3 change = Vector3.zero;
            t.startup = () =>
            {
                start = target.eulerAngles;
                Vector3 end = t.isRelative ? start + endValue : endValue;
                change = end - start;
                if (!t.isRelative)
                {
                    change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
                }
            };
            t.setter = e =>
            {
                Vector3 v = start + change * e;
                target.rotation = Quaternion.Euler(v.x, v.y, v.z);
            };
            return t;
        }

        // Sways the local position out by punch and back, vibrato times a second, ending where it
        // began.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return PathTween(target, () => target.localPosition, v => target.localPosition = v, PunchPoints(punch, duration, vibrato, elasticity), duration);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return PathTween(target, () => target.localScale, v => target.localScale = v, PunchPoints(punch, duration, vibrato, elasticity), duration);
        }

        // Shakes the local scale by up to strength, vibrato times a second, ending where it began.
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            // Every shake point has zero Z, so this shakes only X and Y of the scale, whereas
            // DOTween's DOShakeScale shakes all three axes.
            return PathTween(target, () => target.localScale, v => target.localScale = v, ShakePoints(duration, strength, vibrato, randomness, fadeOut), duration);
        }

        // Shakes the camera's local position in its plane.
        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Transform transform = target.transform;
            return PathTween(target, () => transform.localPosition, v => transform.localPosition = v, ShakePoints(duration, strength, vibrato, randomness, fadeOut), duration);
        }

        // Moves the local position to endValue in numJumps hops of jumpPower height.
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            if (numJumps < 1)
            {
                numJumps = 1;
            }
            Tweener t = new Tweener(target, duration);
            Sequence s = DOTween.Sequence();
            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.zero;
            // The jump reads SetRelative from its sequence.
            t.startup = () =>
            {
                start = target.localPosition;
                end = s.isRelative ? start + endValue : endValue;
            };
            t.setter = e =>
            {
                float hops = e * numJumps;
                float p = hops - (float)Math.Floor(hops);
                Vector3 v = start + (end - start) * e;
                v.y += jumpPower * 4f * p * (1f - p);
                target.localPosition = v;
            };
            s.Append(t);
            return s;
        }

        // A tween of the chosen axes of a vector from its value at the start to endValue (or to
        // start + endValue when relative); the other axes are left as they are.
        private static Tweener VectorTween(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool x, bool y, bool z, bool snapping)
        {
            Tweener t = new Tweener(target, duration);
            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.zero;
            t.startup = () =>
            {
                start = getter();
                end = t.isRelative ? start + endValue : endValue;
            };
            t.setter = e =>
            {
                Vector3 v = getter();
                if (x)
                {
                    v.x = Between(start.x, end.x, e, snapping);
                }
                if (y)
                {
                    v.y = Between(start.y, end.y, e, snapping);
                }
                if (z)
                {
                    v.z = Between(start.z, end.z, e, snapping);
                }
                setter(v);
            };
            return t;
        }

        private static float Between(float a, float b, float e, bool snapping)
        {
            float v = a + (b - a) * e;
            return snapping ? (float)Math.Round(v) : v;
        }

        private static float Shortest(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }

        // A linear tween through offsets from the start value, one equal step each; the last
        // offset is zero.
        private static Tweener PathTween(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3[] points, float duration)
        {
            Tweener t = new Tweener(target, duration);
            t.easeType = Ease.Linear;
            Vector3 start = Vector3.zero;
            t.startup = () => start = getter();
            t.setter = e =>
            {
                float f = Mathf.Clamp01(e) * points.Length;
                int i = Math.Min((int)f, points.Length - 1);
                Vector3 from = i == 0 ? Vector3.zero : points[i - 1];
                setter(start + from + (points[i] - from) * Mathf.Clamp01(f - i));
            };
            return t;
        }

        // Out by punch, back past the start by elasticity, each swing smaller, then home.
        private static Vector3[] PunchPoints(Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[count];
            for (int i = 0; i < count - 1; i++)
            {
                float decay = (float)(count - i) / count;
                if (i == 0)
                {
                    points[i] = punch;
                }
                else if (i % 2 != 0)
                {
                    points[i] = punch * (-elasticity * decay);
                }
                else
                {
                    points[i] = punch * decay;
                }
            }
            points[count - 1] = Vector3.zero;
            return points;
        }

        // Random offsets in the XY plane, each turned back from the last by 180 degrees give or
        // take randomness, fading when asked, then home.
        private static Vector3[] ShakePoints(float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[count];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < count - 1; i++)
            {
                if (i > 0)
                {
                    angle = angle - 180f + UnityEngine.Random.Range(-randomness, randomness);
                }
                float size = fadeOut ? strength * (count - 1 - i) / (count - 1) : strength;
                double radians = angle * Math.PI / 180.0;
                points[i] = new Vector3((float)Math.Cos(radians) * size, (float)Math.Sin(radians) * size, 0f);
            }
            points[count - 1] = Vector3.zero;
            return points;
        }
    }
}
