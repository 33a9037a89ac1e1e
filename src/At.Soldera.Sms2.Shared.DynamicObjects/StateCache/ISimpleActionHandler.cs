/*
 * A contract for a handler that runs or resets simple actions for one device set (dset) of a state
 * cache object. Both methods take the previous action data and the outstanding flags as plain
 * inputs. They hand back new values through out parameters, paired with update flags such as
 * updateSaData.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
    public interface ISimpleActionHandler
    {
        bool SimpleActionHandlerReady4Processing { get; set; }

        bool ExecuteSimpleActions(string context, IStateCacheObject sco, int dset,
            Message.MessageCode messageCode,
            bool statusUpdate, Message.MetaStatusBits metastatus,
            string annexXml,
            Message.EventId triggerEventId, Message.InitiationData triggerInitiationData,
            Message.MessageCode oldMessageCode, 
            StateCacheSimpleActionData oldSaData, 
            bool oldObjectActionsOutstanding, bool oldDeviceSetActionsOutstanding, bool oldStateActionsOutstanding, bool oldAutoSwitchDone,
            out bool updateSaData, out StateCacheSimpleActionData newSaData, out bool updateMetaStatus,
            out bool newObjectActionsOutstanding, out bool newDeviceSetActionsOutstanding, out bool newStateActionsOutstanding, out bool autoSwitchDone);

        /// <summary>
        /// Takes three reset switches matching the object, device-set and state outstanding flags,
        /// but returns only new action data, not new flag values.
        /// </summary>
        bool ResetSimpleActionsByMetaStatus(IStateCacheObject sco, int dset,
            bool resetObjectActions, bool resetDeviceSetActions, bool resetStateActions,
            Message.EventId triggerEventId, Message.InitiationData triggerInitiationData,
            Message.MessageCode oldMessageCode, StateCacheSimpleActionData oldSaData,
            bool oldObjectActionsOutstanding, bool oldDeviceSetActionsOutstanding, bool oldStateActionsOutstanding, bool oldAutoSwitchDone,
            out bool updateSaData, out StateCacheSimpleActionData newSaData);
    }
}
