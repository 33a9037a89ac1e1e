/*
 * Declares an empty internal class with no members at all.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Auditing
{
    internal class Interfaces
    {
    }
}
