/*
 * Describes an automation run: the user and mandant it runs for, the action definitions to
 * execute, and the print and export settings. The two helper methods turn the action definitions
 * into export file names. They return one name per definition in list order, optionally prefixed
 * with ExportFilePath and a backslash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Automation
{
    [Serializable]
    public class AutomationData
    {
        public SmsElementObjectId User { get; set; }

        public SmsElementObjectId Mandant { get; set; }

        public List<AutomationDataActionDefinition> ActionDefinition { get; set; }

        public bool DoPrint { get; set; }

        public string DefaultPrinter { get; set; }

        public string ExportFilePath { get; set; }

        public bool CreateBinaryFile { get; set; }

        public List<string> GetExportFiles(bool withPath = true)
        {
            var retVal = new List<string>();
            // ActionDefinition must not be null here, and an empty list yields an empty result.
            // Example: ExportFilePath "C:\out" with ExportFile "a.csv" gives "C:\out\a.csv", or
            // just "a.csv" when withPath is false.
            if (this.ActionDefinition.Any())
            {
                this.ActionDefinition.ForEach(x =>
                {
                    retVal.Add(withPath ? ExportFilePath + @"\" + x.ExportFile : x.ExportFile);
                });
            }

            return retVal;
        }

        public List<string> GetExportBinaryFiles(bool withPath = true)
        {
            var retVal = new List<string>();
            if (this.ActionDefinition.Any())
            {
                this.ActionDefinition.ForEach(x =>
                {
                    retVal.Add(withPath ? ExportFilePath + @"\" + x.ExportBinaryFile : x.ExportBinaryFile);
                });
            }

            return retVal;
        }
    }

    [Serializable]
    public class AutomationDataActionDefinition
    {
        public SmsElementObjectId ActionDefinition { get; set; }

        public string ExportFile { get; set; }

        public string ExportBinaryFile { get; set; }
    }
}
