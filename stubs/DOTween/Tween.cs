// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): a tween waits its delay, takes its start values when it starts, moves them over its duration and loops, and calls OnComplete at its end; a sequence plays its tweens on one timeline.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType;
        internal bool isRelative;
        internal TweenCallback onComplete;
        internal bool startupDone;
        internal bool isComplete;
        private float delayElapsed;
        private float elapsed;

        // Length after the delay; a tween that loops forever never ends.
        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // Takes the start values.
        internal abstract void Startup();

        // Puts the values at a position within one loop, on the given loop.
        internal abstract void ApplyAt(int loop, float position);

        // Puts the values back at their start.
        internal abstract void Rewind();

        internal abstract bool TargetGone();

        // One frame of a tween that plays on its own; true once it ended or its target is gone.
        internal bool Advance(float deltaTime)
        {
            if (TargetGone())
            {
                return true;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay)
                {
                    return false;
                }
                deltaTime = delayElapsed - delay;
            }
            elapsed += deltaTime;
            return Goto(elapsed);
        }

        // Puts the tween at a time after its delay; true once its last loop ended.
        internal bool Goto(float time)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            bool ended = loops >= 0 && time >= duration * loops;
            int loop;
            float position;
            if (ended)
            {
                loop = Math.Max(loops - 1, 0);
                position = duration;
            }
            else
            {
                loop = duration > 0f ? (int)(time / duration) : 0;
                position = time - loop * duration;
            }
            bool forward = loopType != LoopType.Yoyo || loop % 2 == 0;
            ApplyAt(loop, forward ? position : duration - position);
            bool wasComplete = isComplete;
            isComplete = ended;
            if (ended && !wasComplete && onComplete != null)
            {
                onComplete();
            }
            return ended;
        }
    }

    public class Tweener : Tween
    {
        private readonly UnityEngine.Object target;
        internal Action startup;
        // Sets the value at an eased fraction from start (0) to end (1).
        internal Action<float> setter;

        internal Tweener(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            easeType = Ease.OutQuad;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            startup();
        }

        internal override void ApplyAt(int loop, float position)
        {
            setter(EaseCurve.Evaluate(easeType, duration > 0f ? position / duration : 1f));
        }

        internal override void Rewind()
        {
            setter(EaseCurve.Evaluate(easeType, 0f));
        }

        internal override bool TargetGone()
        {
            return target == null;
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> tweens = new List<Tween>();
        private readonly List<float> starts = new List<float>();
        private float lastInsertTime;
        private int currentLoop;
        private float currentPosition;

        internal Sequence()
        {
            easeType = Ease.Linear;
            TweenManager.Add(this);
        }

        // Adds the tween at the end of the timeline.
        public Sequence Append(Tween t)
        {
            Insert(duration, t);
            return this;
        }

        // Adds the tween at the start of the last tween added.
        public Sequence Join(Tween t)
        {
            Insert(lastInsertTime, t);
            return this;
        }

        private void Insert(float atPosition, Tween t)
        {
            TweenManager.Remove(t);
            tweens.Add(t);
            starts.Add(atPosition + t.delay);
            lastInsertTime = atPosition;
            duration = Math.Max(duration, atPosition + t.delay + t.FullDuration);
        }

        // A sequence has no values of its own: SetRelative on it leaves its tweens as they are.
        internal override void Startup()
        {
        }

        internal override void ApplyAt(int loop, float position)
        {
            if (loop != currentLoop)
            {
                // Finishes the loop it was in; a restart then rewinds, a yoyo turns back.
                bool wasForward = loopType != LoopType.Yoyo || currentLoop % 2 == 0;
                MoveTo(wasForward ? duration : 0f);
                if (loopType == LoopType.Restart)
                {
                    MoveTo(0f);
                }
                currentLoop = loop;
            }
            MoveTo(position);
        }

        internal override void Rewind()
        {
            MoveTo(0f);
        }

        // Moves the timeline, updating in order the tweens it passes over: forward in the order
        // they were added (each takes its start values when first reached), backward in reverse.
        private void MoveTo(float to)
        {
            float from = currentPosition;
            currentPosition = to;
            if (to >= from)
            {
                for (int i = 0; i < tweens.Count; i++)
                {
                    Tween t = tweens[i];
                    if (starts[i] <= to && starts[i] + t.FullDuration >= from)
                    {
                        t.Goto(to - starts[i]);
                    }
                }
            }
            else
            {
                for (int i = tweens.Count - 1; i >= 0; i--)
                {
                    Tween t = tweens[i];
                    if (t.startupDone && starts[i] <= from && starts[i] + t.FullDuration >= to)
                    {
                        if (to <= starts[i])
                        {
                            t.Rewind();
                            t.isComplete = false;
                        }
                        else
                        {
                            t.Goto(to - starts[i]);
                        }
                    }
                }
            }
        }

        internal override bool TargetGone()
        {
            foreach (Tween t in tweens)
            {
                if (t.TargetGone())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
