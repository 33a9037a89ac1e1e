/*
 * Event arguments that hand one scheduler entry, fixed at construction, to handlers.
 */
using System;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Scheduler
{
  public class SchedulerEventArgs:EventArgs
  {
    public SchedulerEntry SchedulerEntry { get; private set; }

    public SchedulerEventArgs(SchedulerEntry entry)
    {
      SchedulerEntry = entry;
    }
  }
}
