/*
 * Counts minutes and seconds down from, or up to, a duration given in minutes, advancing one
 * second per tick from the tick service. StartMatchTimer sets the counts from the duration and
 * registers the timer. Each OnSecondsTick moves the count and invokes secondTickCallback. When the
 * target is reached, it unregisters, zeroes the counts and invokes timerIsCompletedCallback with
 * true. StopMatchTimer and PauseMatchTimer also unregister; Stop also resets the counts and can
 * report false.
 */
using GameFramework;
using GameFramework.Common;
using GameFramework.Attributes;
using Extentions;

namespace Sources
{
    public class Timer : ISecondsTick
    {
        public delegate void TimerIsCompletedCallback(bool timerIsCompleted);
        public delegate void TimerSecondTickCallback();

        /// <summary>
        /// Receives true on natural completion and false when StopMatchTimer is asked to report.
        /// </summary>
        public TimerIsCompletedCallback timerIsCompletedCallback;
        public TimerSecondTickCallback secondTickCallback;

        public enum TimerState
        {
            OFF, PAUSE, WORKING
        }

        public enum TimerType
        {
            COUNTDOWN,
            COUNTUP
        }

        TimerState _timerState;
        TimerType _timerType;

        int _amountMinutes;
        int _amountSeconds;

        /// <summary>
        /// These are only set for COUNTUP. A countdown compares against whatever they hold, which
        /// is 0:00 unless the same timer counted up before.
        /// </summary>
        int _targerMinutes;
        int _targetSeconds;

        /// <summary>
        /// Fractional minutes carry the seconds, so 1.5 means 1:30.
        /// </summary>
        float _durationInMinutes;

        public Timer(float durationInMinutes, TimerType timerType = TimerType.COUNTDOWN)
        {
            _timerState = TimerState.OFF;
            _timerType = timerType;
            _durationInMinutes = durationInMinutes;
        }

        public TimerType GetTypeTimer() {
            return _timerType;
        }

        public TimerState GetTimerState() {
            return _timerState;
        }

        public int GetMinutes() {
            return _amountMinutes;
        }

        public int GetSeconds() {
            return _amountSeconds;
        }

        public float GetDurationInMinutes() {
            return _durationInMinutes;
        }

        public void SetTimerType(TimerType timerType) {
            _timerType = timerType;
        }

        public void SetTimerState(TimerState timerState) {
            _timerState = timerState;
        }

        /// <summary>
        /// Minutes are the truncated duration, and seconds are the total seconds modulo 60. For
        /// example, 1.5 gives 1 minute and, if ToInt turns 90.0 into 90, 90 % 60 = 30 seconds.
        /// </summary>
        void CalculateDataForTimer()
        {
            if (_timerType == TimerType.COUNTDOWN)
            {
                _amountMinutes = (int)_durationInMinutes;
                _amountSeconds = SharpExtension.ToInt(_durationInMinutes * 60, 0) % 60;
            }        
            if (_timerType == TimerType.COUNTUP)
            {
                _targerMinutes = (int)_durationInMinutes;
                _targetSeconds = SharpExtension.ToInt(_durationInMinutes * 60, 0) % 60;
                _amountMinutes = 0;
                _amountSeconds = 0;
            }   
        }

        /// <summary>
        /// Only sets the counts; it neither unregisters nor fires any callback.
        /// </summary>
        public void SetTimerValueToEnd()
        {
            if (_timerType == TimerType.COUNTDOWN)
            {
                _amountMinutes = 0;
                _amountSeconds = 0;
            }
            if (_timerType == TimerType.COUNTUP)
            {
                _amountMinutes = _targerMinutes;
                _amountSeconds = _targetSeconds;
            }
        }

        /// <summary>
        /// Always recomputes the counts from the duration, so starting after a pause begins again
        /// from the full duration.
        /// </summary>
        public void StartMatchTimer()
        {
            _timerState = TimerState.WORKING;

            CalculateDataForTimer();
            GameServiceLocator<DataOptions>.Ticks.Add(this);
        }

        /// <summary>
        /// Zeroes the counts and sets OFF before the callback, so a listener reads 0:00 and OFF.
        /// </summary>
        public void StopMatchTimer(bool callbackFinish = false)
        {
            _amountMinutes = 0;
            _amountSeconds = 0;       

            _timerState = TimerState.OFF;

            if (callbackFinish)
            {
                timerIsCompletedCallback.Invoke(false);
            }

            GameServiceLocator<DataOptions>.Ticks.Remove(this);
        }

        /// <summary>
        /// Keeps the current counts and only stops the ticks.
        /// </summary>
        public void PauseMatchTimer()
        {
            _timerState = TimerState.PAUSE;
            GameServiceLocator<DataOptions>.Ticks.Remove(this);
        }

        public void OnSecondsTick(float seconds)
        {
            if (_timerType == TimerType.COUNTDOWN)
            {
                // A whole minute borrows 60 seconds before counting down, so 2:00 goes to 1:59.
                if (_amountSeconds == 0)
                {
                    _amountMinutes--;
                    _amountSeconds = 60;
                }
                _amountSeconds--;

                // Completion runs before secondTickCallback here, so that listener already sees
                // 0:00 and OFF.
                if (_amountMinutes == _targerMinutes && _amountSeconds == _targetSeconds)
                {
                    TimerIsComplete(true);
                    secondTickCallback.Invoke();
                    return;
                }
                else
                {
                    secondTickCallback.Invoke();
                }
            }
            if (_timerType == TimerType.COUNTUP)
            {
                // Seconds roll into minutes at 60 before the check, so a whole-minute target is
                // reached too.
                _amountSeconds++;
                if (_amountSeconds == 60)
                {
                    _amountMinutes++;
                    _amountSeconds = 0;
                }

                // Here secondTickCallback runs first and sees the target time, for example 1:30,
                // before completion zeroes the counts.
                if (_amountMinutes == _targerMinutes && _amountSeconds == _targetSeconds)
                {
                    secondTickCallback.Invoke();
                    TimerIsComplete(true);
                }
                else
                {
                    secondTickCallback.Invoke();
                }
            }
        }

        /// <summary>
        /// Unregisters first so no further tick arrives, then resets the counts and state before
        /// notifying.
        /// </summary>
        void TimerIsComplete(bool timerIsCompleted)
        {
            GameServiceLocator<DataOptions>.Ticks.Remove(this);

            _amountMinutes = 0;
            _amountSeconds = 0;

            _timerState = TimerState.OFF;
            timerIsCompletedCallback.Invoke(timerIsCompleted);
        }
    }
}
