/*
 * Pairs an object id with a list of device set states, for transfer through data contracts. One
 * constructor converts each state of a state cache entry into a DeviceSetState. The other copies a
 * given sequence into a new list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.DynamicObjects.Message;
using At.Soldera.Sms2.Shared.DynamicObjects.StateCache;
using At.Soldera.Sms2.Shared.Utils.Collections;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    [Serializable]
    [DataContract]
    public class SmsState
    {
        [DataMember]
        public SmsObjectId SmsObjectId { get; set; }

        [DataMember]
        public List<DeviceSetState> States { get; set; }

        public SmsState()
        {
        }

        public SmsState(IStateCacheObject obj)
        {
            // The id reference is taken over directly rather than copied.
            this.SmsObjectId = obj.Id;
            // If the cache entry has no states, States stays null instead of becoming an empty
            // list.
            if (obj.States != null)
            {
                this.States = new List<DeviceSetState>();
                foreach (StateCacheState state in obj.States)
                {
                    this.States.Add(new DeviceSetState(state));
                }
            }
        }

        public SmsState(SmsObjectId smsObjectId, IEnumerable<DeviceSetState> states)
        {
            this.SmsObjectId = smsObjectId;
            // A null sequence gives an empty list. Otherwise the items are copied into a new list,
            // so later changes to the caller's collection do not reach this list.
            this.States = states != null ? new List<DeviceSetState>(states) : new List<DeviceSetState>();
        }
    }
}
