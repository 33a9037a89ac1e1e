// DeviceSetState numbers events and RecordingDetail keeps its dummy segment in static fields:
// the tests run one after another so that they see their own values.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
