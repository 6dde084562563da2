/*
 * Holds a pair of float time multipliers: c0 is selected by the Animation flag of TimeScaleType
 * and c1 by the BulletFly flag. It supports component-wise arithmetic and equality within a
 * tolerance. A caller advances its own clock by passing the current time, its prevTime and its
 * totalPass to CalcTime. CalcTime scales the elapsed interval through GetScale and writes both
 * values back, so each caller keeps its own clock state between calls.
 */
using System;
using System.Linq;
using UnityEngine;

namespace pure.utils.timeScale
{
    public struct TimeScale
    {
        public float c0, c1;

        public static TimeScale zero {
            get { return new TimeScale(0, 0); }
        }
        
        public static TimeScale one {
            get { return new TimeScale(1, 1); }
        }

        /// <summary>
        /// Any key other than 0 reads or writes c1, so keys 1, -1 and 5 all address c1.
        /// </summary>
        public float this[int key] {
            get
            {
                return key == 0 ? this.c0 : this.c1;
            }

            set
            {
                if (key == 0)
                    this.c0 = value;
                else
                    this.c1 = value;
            }
        }
    
        public static TimeScale Min(TimeScale a, TimeScale b)
        {
            return new TimeScale(Math.Min(a.c0, b.c0), Math.Min(a.c1, b.c1));
        }

        public TimeScale(float a = 1, float m = 1)
        {
            this.c0 = a;
            this.c1 = m;
        }

        /// <summary>
        /// A call with one argument, such as new TimeScale(x), binds here rather than to the
        /// two-parameter constructor because it needs no defaulted parameter, so c1 becomes 1.
        /// </summary>
        public TimeScale(float a = 1.0f)
        {
            this.c0 = a;
            this.c1 = 1;
        }

        public static TimeScale operator +(TimeScale a, TimeScale b)
        {
            return new TimeScale(a.c0 + b.c0, a.c1 + b.c1);
        }

        public static TimeScale operator -(TimeScale a, TimeScale b)
        {
            return new TimeScale(a.c0 - b.c0, a.c1 - b.c1);
        }

        public static TimeScale operator -(TimeScale a)
        {
            return new TimeScale(-a.c0, -a.c1);
        }

        public static TimeScale operator *(TimeScale a, float d)
        {
            return new TimeScale(a.c0 * d, a.c1 * d);
        }

        public static TimeScale operator *(float d, TimeScale a)
        {
            return new TimeScale(a.c0 * d, a.c1 * d);
        }

        public static TimeScale operator *(TimeScale a, TimeScale d)
        {
            return new TimeScale(a.c0 * d.c0, a.c1 * d.c1);
        }
        public static TimeScale operator /(TimeScale a, float d)
        {
            return new TimeScale(a.c0 / d, a.c1 / d);
        }

        public static TimeScale operator /(TimeScale a, TimeScale d)
        {
            return new TimeScale(a.c0 / d.c0, a.c1 / d.c1);
        }

        /// <summary>
        /// Two values count as equal when each component differs by less than 0.000001, so 0.5 and
        /// 0.5000005 match.
        /// </summary>
        public static bool operator ==(TimeScale lhs, TimeScale rhs)
        {
            return Math.Abs(rhs.c0 - lhs.c0) < 0.000001f && Math.Abs(rhs.c1 - lhs.c1) < 0.000001f;
        }

        public static bool operator !=(TimeScale lhs, TimeScale rhs)
        {
            return !(lhs == rhs);
        }
    
        public bool Equals(TimeScale other)
        {
            return Math.Abs(c0 - other.c0) < 0.000001f && Math.Abs(c1 - other.c1) < 0.000001f;
        }

        public override string ToString()
        {
            return $"TimeScale({c0}:{c1})";
        }

        public override bool Equals(object other)
        {
            if (other is TimeScale)
            {
                TimeScale point = (TimeScale)other;
                return Math.Abs(c0 - point.c0) < 0.000001f && Math.Abs(c1 - point.c1) < 0.000001f;
            }
                return false;
        }

        public override int GetHashCode()
        {
            // The shift binds tighter than XOR, so only c1's hash is shifted left by 2 before the
            // two hashes are combined.
            return (c0.GetHashCode() ^ c1.GetHashCode() << 2);
        }
        
        public double CalcTime(double now, TimeScaleType type, ref double prevTime, ref double totalPass)
        {
            float delta;
            CalcTime(now, type, ref prevTime, ref totalPass, out delta);
            return delta;
        }

        public void CalcTime(double now, TimeScaleType type, ref double prevTime, ref double totalPass, out float delta)
        {
            var scale = GetScale(type);
            // For example, now 10.5, prevTime 10 and scale 0.5 give a delta of 0.25. prevTime then
            // becomes 10.5, so the next call measures only the interval after this one.
            delta = (float) (now - prevTime) * scale;
            prevTime = now;
            totalPass += delta;
        }

        public float GetScale(TimeScaleType scaleType)
        {
            // Animation takes precedence when both flags are set. A type with neither flag gets 1,
            // which leaves elapsed time unscaled.
            return (scaleType & TimeScaleType.Animation) != 0 ? c0 : (scaleType & TimeScaleType.BulletFly) != 0 ? c1 : 1f;
        }

        public TimeScale SetScale(TimeScaleType type, float scale)
        {
            if ((type & TimeScaleType.Animation) != 0) c0 = scale;
            if ((type & TimeScaleType.BulletFly) != 0) c1 = scale;
            // As a struct method, this changes the instance it is called on and returns a copy of
            // the result. With both flags set, scale is written to both components.
            return this;
        }
    }
}
