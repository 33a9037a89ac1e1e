/*
 * Checks three small helpers. Automation data joins its export path to each action definition's
 * export and binary file names, or returns the bare names when asked. A diagnostic method info
 * takes a repeated prefix only once and prints its parameters. A generic data item clone copies
 * every field, and cloning null gives a placeholder item.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System.Collections.Generic;
    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Automation;
    using At.Soldera.Sms2.Shared.DynamicObjects.Diagnostic;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using Xunit;

    public class AutomationDiagnosticsTests
    {
        [Fact]
        public void ExportFilesAreListedWithAndWithoutPath()
        {
            var data = new AutomationData
            {
                ExportFilePath = @"C:\export",
                ActionDefinition = new List<AutomationDataActionDefinition>
                {
                    new AutomationDataActionDefinition { ExportFile = "a.csv", ExportBinaryFile = "a.bin" },
                    new AutomationDataActionDefinition { ExportFile = "b.csv", ExportBinaryFile = "b.bin" }
                }
            };

            // With the default argument each name is joined to ExportFilePath with a backslash, so
            // "a.csv" under C:\export becomes C:\export\a.csv. Names keep the order of
            // ActionDefinition, and passing false drops the path.
            Assert.Equal(new[] { @"C:\export\a.csv", @"C:\export\b.csv" }, data.GetExportFiles());
            Assert.Equal(new[] { "a.csv", "b.csv" }, data.GetExportFiles(false));
            Assert.Equal(new[] { @"C:\export\a.bin", @"C:\export\b.bin" }, data.GetExportBinaryFiles());
            Assert.Equal(new[] { "a.bin", "b.bin" }, data.GetExportBinaryFiles(false));
        }

        [Fact]
        public void MethodInfoTakesItsPrefixOnceAndPrintsItsParameters()
        {
            var parameter = new DiagnosticParameterInfo("id", DiagnosticParameterTyp.SmsObjectId, "the object");
            var method = new DiagnosticMethodInfo("GetState", new List<DiagnosticParameterInfo> { parameter }, DiagnosticParameterTyp.String, "reads a state");

            // The second, identical AddPrefix call must leave the name unchanged: the assertion
            // expects "Cache.GetState", not "Cache.Cache.GetState".
            method.AddPrefix("Cache.");
            method.AddPrefix("Cache.");

            Assert.Equal("Cache.GetState", method.Methodname);
            Assert.Equal("id - SmsObjectId - the object", parameter.ToString());
            // The expected text gives the format: the method name, then each parameter's own text
            // followed by ";\n", then " - " and the description.
            Assert.Equal("Cache.GetState - id - SmsObjectId - the object;\n - reads a state", method.ToString());
        }

        [Fact]
        public void DataItemCloneCopiesEveryField()
        {
            var item = new GenericDataItem { Id = 4, Name = "temp", Value = 21.5, Info = "C", Attribut = 2, TimeStamp = DateTimeWithTimeZoneInfo.Now };

            var clone = GenericDataItem.Clone(item);

            // NotSame proves a new instance is made; equal ToString output stands in for comparing
            // the printed fields one by one.
            Assert.NotSame(item, clone);
            Assert.Equal(item.ToString(), clone.ToString());
            Assert.Equal(item.Info, clone.Info);
            // Cloning null does not throw. It returns a placeholder item with Id -1 and Name
            // "clone-null".
            Assert.Equal(-1, GenericDataItem.Clone(null).Id);
            Assert.Equal("clone-null", GenericDataItem.Clone(null).Name);
        }
    }
}
