/*
 * Unnumbered modes take implicit values 0 (Insert) to 7, so inserting or reordering members
 * renumbers them.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Scheduler
{
    public enum SchedulerMode
    {
        Insert,
        DoInsert,
        Requeue,
        ResetClientEntries,
        ResetSubsystemEntries,
        Update,
        Overwrite,
        SsdConnectedSoft,
    }
}
