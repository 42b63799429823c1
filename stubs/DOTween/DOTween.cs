// Stand-in for DOTween's DOTween class and its tween manager (DG.Tweening): makes sequences and plays every running tween once a frame on game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    internal static class TweenManager
    {
        // The tweens playing on their own, in the order they were made (a tween put in a sequence
        // plays as part of it).
        private static readonly List<Tween> active = new List<Tween>();

        internal static void Add(Tween t)
        {
            active.Add(t);
            Engine.OnFrame -= Step;
            Engine.OnFrame += Step;
        }

        internal static void Remove(Tween t)
        {
            active.Remove(t);
        }

        // Tweens made during this step start on the next one. One that throws is logged and
        // dropped.
        private static void Step()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween t in active.ToArray())
            {
                bool done;
                try
                {
                    done = t.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    done = true;
                }
                if (done)
                {
                    active.Remove(t);
                }
            }
        }
    }
}
