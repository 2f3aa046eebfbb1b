/*
 * Steps animations from 0 to 1 (In) or back to 0 (Out) on a Windows Forms timer, by Increment per
 * tick, and raises OnAnimationProgress after every step so that the owner repaints. A single
 * manager keeps one animation whose progress stays where it ends, so a hover fade can reverse
 * from wherever it is; a multiple manager runs any number at once, each from the point it was
 * started at, and drops each as it ends, as the ripples of a button need.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2.Material.Animation
{
    public enum AnimationDirection
    {
        In,
        Out
    }

    public enum AnimationType
    {
        Linear,
        EaseOut
    }

    public class AnimationManager
    {
        public delegate void AnimationProgress(object sender);

        public event AnimationProgress OnAnimationProgress;

        public double Increment { get; set; }

        public AnimationType AnimationType { get; set; }

        private readonly bool singular;
        private readonly Timer timer = new Timer { Interval = 5 };
        private readonly List<double> progresses = new List<double>();
        private readonly List<AnimationDirection> directions = new List<AnimationDirection>();
        private readonly List<Point> sources = new List<Point>();

        public AnimationManager(bool singular)
        {
            this.singular = singular;
            Increment = 0.03;
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// A single manager turns its one animation round from its present progress; a multiple
        /// one adds a new animation from 0 (In) or 1 (Out). source is where a ripple starts.
        /// </summary>
        public void StartNewAnimation(AnimationDirection direction, Point? source = null)
        {
            if (!singular || progresses.Count == 0)
            {
                progresses.Add(direction == AnimationDirection.In ? 0d : 1d);
                directions.Add(direction);
                sources.Add(source ?? Point.Empty);
            }
            else
            {
                directions[0] = direction;
                sources[0] = source ?? sources[0];
            }
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            for (int i = progresses.Count - 1; i >= 0; i--)
            {
                double step = directions[i] == AnimationDirection.In ? Increment : -Increment;
                progresses[i] = Math.Max(0d, Math.Min(1d, progresses[i] + step));
                bool ended = directions[i] == AnimationDirection.In ? progresses[i] >= 1d : progresses[i] <= 0d;
                if (ended && !singular)
                {
                    progresses.RemoveAt(i);
                    directions.RemoveAt(i);
                    sources.RemoveAt(i);
                }
            }
            if (!IsAnimating())
            {
                timer.Stop();
            }
            OnAnimationProgress?.Invoke(this);
        }

        /// <summary>
        /// True while an animation has not reached its end.
        /// </summary>
        public bool IsAnimating()
        {
            for (int i = 0; i < progresses.Count; i++)
            {
                if (directions[i] == AnimationDirection.In ? progresses[i] < 1d : progresses[i] > 0d)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetAnimationCount()
        {
            return progresses.Count;
        }

        /// <summary>
        /// The eased progress of the first animation, 0 when there is none.
        /// </summary>
        public double GetProgress()
        {
            return progresses.Count == 0 ? 0d : GetProgress(0);
        }

        public double GetProgress(int index)
        {
            double progress = progresses[index];
            return AnimationType == AnimationType.EaseOut ? 1d - (1d - progress) * (1d - progress) : progress;
        }

        public Point GetSource(int index)
        {
            return sources[index];
        }
    }
}
