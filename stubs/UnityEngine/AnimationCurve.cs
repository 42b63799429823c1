// Stand-in for Unity's AnimationCurve and Keyframe: a curve through its keys, evaluated by straight lines between them and held at its ends, or repeated past its last key when postWrapMode is Loop.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public enum WrapMode
    {
        Default = 0,
        Loop = 2
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public WrapMode postWrapMode;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }
            float start = keys[0].time, end = keys[keys.Length - 1].time;
            if (postWrapMode == WrapMode.Loop && time > end && end > start)
            {
                time = start + Mathf.Repeat(time - start, end - start);
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
