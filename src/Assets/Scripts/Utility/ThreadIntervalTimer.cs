/*
 * Polling timer: each Tick invokes the callback once the UTC time since the last reset reaches the
 * interval, then resets. The min/max constructor leaves the interval at 0 until the first Reset,
 * so the first Tick fires at once.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
    public class ThreadIntervalTimer
    {
        private DateTime _intervalStartTime = DateTime.UtcNow;
        private double ElapsedSeconds => (DateTime.UtcNow - _intervalStartTime).TotalSeconds;

        private readonly Action _onTimerInterval;
        private float _intervalSeconds;

        private int _min;
        private int _max;

        private System.Random _random;

        public ThreadIntervalTimer(Action action, int min, int max)
        {
            _onTimerInterval = action;
            _random = new System.Random();
            _min = min;
            _max = max;
        }

        public ThreadIntervalTimer(Action action, float intervalSeconds)
        {
            _onTimerInterval = action;
            _intervalSeconds = intervalSeconds;
        }

        public void Reset()
        {
            _intervalStartTime = DateTime.UtcNow;

            // Only the min/max form has a Random; Next excludes max, so Next(2, 5) yields 2, 3 or
            // 4 seconds.
            if(_random != null)
            _intervalSeconds = _random.Next(_min, _max);
        }

        public void Tick()
        {
            if(ElapsedSeconds < _intervalSeconds)
            {
                return;
            }

            _onTimerInterval?.Invoke();
            Reset();
        }
    }
}
