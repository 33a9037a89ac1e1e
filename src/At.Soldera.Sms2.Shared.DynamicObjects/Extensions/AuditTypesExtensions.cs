/*
 * Maps an audit category to a hint naming its primary object. Undefined and the three report
 * categories give "none", and every other category gives "lists".
 */
using At.Soldera.Sms2.Shared.DynamicObjects.Auditing;

// ReSharper disable once CheckNamespace

namespace At.Soldera.Sms2.Shared.DynamicObjects.Extensions
{
    public static class AuditTypesExtensions
    {
        public static string PrimaryObjectHint(this EnumAuditCategories auditCategory)
        {
            switch (auditCategory)
            {
                // Undefined and the report categories share the result "none". The default branch
                // also covers any category added to the enum later.
                case EnumAuditCategories.Undefined:
                    return "none";

                case EnumAuditCategories.ReportEvaluated:
                case EnumAuditCategories.ReportPrinted:
                case EnumAuditCategories.ReportExported:
                    return "none";
                default:
                    return "lists";
            }
        }
    }
}
