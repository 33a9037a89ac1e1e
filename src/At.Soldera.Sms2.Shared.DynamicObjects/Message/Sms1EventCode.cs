/*
 * Holds an SMS1 event code made of FsSet, Func and Status, with an optional annex XML value and an
 * optional uplink direction. All values are fixed by the constructors, each of which chains to the
 * four-argument one.
 */
using System;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    public class Sms1EventCode
    {
        public int Func { get; private set; }
        public int FsSet { get; private set; }
        public int Status { get; private set; }
        public String AnnexXmlValue { get; private set; }
        /// <summary>
        /// Stays null when a constructor without an isUplink argument is used, so "not given" can
        /// be told apart from true or false.
        /// </summary>
        public Boolean? IsUplink { get; private set; }

        public Sms1EventCode(int fsset,int func, int status) : this(fsset,func,status, String.Empty)
        {
        }

        public Sms1EventCode(int fsset, int func, int status, String annexxmlvalue)
        {
            FsSet = fsset;
            Func = func;
            Status = status;
            AnnexXmlValue = annexxmlvalue;
            IsUplink = null;
        }

        /// <summary>
        /// The chained constructor runs first and sets IsUplink to null, so this body must assign
        /// it afterwards or the value would be lost.
        /// </summary>
        public Sms1EventCode(int fsset, int func, int status, Boolean isUplink) : this(fsset, func, status, String.Empty)
        {
            IsUplink = isUplink;
        }

        public Sms1EventCode(int fsset, int func, int status, String annexxmlvalue, Boolean isUplink) : this(fsset, func, status, annexxmlvalue)
        {
            IsUplink = isUplink;
        }

        public override string ToString()
        {
            // For example, fsset 3, func 12, status 0 with an empty annex gives "3/12/0-". A null
            // annex also prints as an empty tail.
            return string.Format("{0}/{1}/{2}-{3}", FsSet, Func, Status, (AnnexXmlValue ?? String.Empty));
        }
    }
}
