/*
 * Supplies a controllable clock: the current time, stop and resume, a speed factor, setting or
 * syncing the time, and conversion of a simulated span into real time.
 */
namespace Sollemex.LogicModule.Editor.Simulation
{
    using System;
    using global::LogicModule.ObjectModel;

    public interface ITimeEmitter
    {
        bool IsStopped { get; }

        DateTime Now { get; }

        TimeSpan GetRealTimeSpan(TimeSpan timeSpan);

        void ResumeTime();

        void SetFactor(double newFactor);

        void SetTime(DateTime newTime);

        void StopTime();

        void SyncTime();
    }
}
