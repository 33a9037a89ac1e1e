using System;
using System.Xml.Serialization;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Annexes
{
    /// <summary>
    /// Repräsentiert einen Datensatz, der den Aufruf eines überwachten Bereichs mit dem der Web-Gui 
    /// verbundenen Client durch die Leitstelle beschreibt.
    /// </summary>
    /// <remarks>
    /// Instanzen von <see cref="RollCallEntry"/> können generel voneinander unbhängig sein (generell) oder aufeinander aufbauen (im Bedarfsfall).
    /// Im letzteren Fall besitzt die Instanz eine nicht-leere <see cref="Timeout"/>-Eigenschaft.
    /// <para/>
    /// Dies bedeutet, dass Folgeeinträge einzuführen sind mit den folgenden Eigenschaftswerten:
    /// <list type="bullet">
    ///     <item>
    ///         <description>
    ///             <see cref="Time"/> Beginnzeitpunkt. 
    ///             Die Zeit, zu der der Original-Aufruf ohne Nachaufruf stattgefunden hat (<see cref="AreaId"/> bzw. Beginn der Berechtigung).
    ///         </description>
    ///     </item>
    ///     <item>
    ///         <description>
    ///             <see cref="TimeoutTime"/> Endzeitpunkt.
    ///             Der letzte mit jeden Neuaufruf (Person operiert wieder innerhalb des Bereichs) sich verschiebender Zeitpunkt (Bereich verlassen bzw. 
    ///             Ende der Berechtigung).
    ///         </description>
    ///     </item>
    /// </list>
    /// 
    /// <para/>
    /// Der Anfangszeitpunkt wird durch die Existenz der Daten zum letzten Zeitpunkt der Aktivität der jeweiligen Instanz gesetzt.
    /// Er refklektiert somit den Abschluss eines <see cref="Timeout"/>-Einzelzeitraums.
    /// Es obliegt den jeweiligen Berechtigungsmechanismen, diesen Einzelzeitraum zu <see cref="Timeout"/> auszudehnen.
    /// </remarks>
    [Serializable]
    [XmlRoot("rollCallEntry")]
    public class RollCallEntry
    {
        #region Konstruktor(en)

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor and public settable properties to
        /// rebuild an entry from its rollCallEntry element.
        /// </summary>
        public RollCallEntry() {}

        /// <summary>
        /// Values are stored as given; nothing checks that timeoutTime equals time plus timeout or
        /// that timeout is non-negative.
        /// </summary>
        public RollCallEntry(SmsObjectId areaId, DateTimeWithTimeZoneInfo time, int timeout, DateTimeWithTimeZoneInfo timeoutTime, bool unreliable)
        {
            AreaId = areaId;
            Time = time;
            Timeout = timeout;
            TimeoutTime = timeoutTime;
            Unreliable = unreliable;
        }
        
        #endregion

        #region XML-Serialisierungs-API

        /// <summary>
        /// Die RootObjectId der aufgerufenen Zone. 
        /// </summary>
        /// <value>
        /// Kann auf <see cref="SmsObjectId.Empty"/> gesetzt sein, wenn die Instanz nicht mehr zum Aufrufen verwendet wird.
        /// </value>
        [XmlElement("areaId")]
        public SmsObjectId AreaId { get; set; }

        /// <summary>
        /// Der Zeitpunkt, der dem Öffnen der (zeitgleichen) Berechtigung (ObjectLocker bzw. <see cref="AreaId"/>) ist.
        /// </summary>
        [XmlElement("time")]
        public DateTimeWithTimeZoneInfo Time { get; set; }
        
        /// <summary>
        /// Die Anzahl Sekunden zwischen &quot;kummulierten&quot; Aufrufen.
        /// </summary>
        /// <seealso cref="TimeoutTime"/>
        [XmlElement("timeout")]
        public int Timeout { get; set; }

        /// <summary>
        /// Der Zeitpunkt, zu dem mindestens erneut ein Aufruf stattgefunden haben muss.
        /// </summary>
        /// <remarks>
        /// Dieser Zeitpunkt wird auf die aktuelle Zeit zum Zeitpunkt des Aufrufs plus <see cref="Timeout"/> gesetzt.
        /// </remarks>
        [XmlElement("timeoutTime")]
        public DateTimeWithTimeZoneInfo TimeoutTime { get; set; }
        
        /// <summary>
        /// Gibt an, ob der Aufruf als unzuverlässig gilt.
        /// </summary>
        [XmlElement("unreliable")]
        public bool Unreliable { get; set; }
        
        #endregion

        #region Überschriebene bzw. unechte Basisklassenelemente

        public override string ToString()
        {
            // TimeoutTime is printed only when Timeout is non-zero, e.g. Timeout 0 shows just "0"
            // and Timeout 30 shows "30 (<timeoutTime>)"; the suffix reads "(unreliable)" or
            // "(reliable)".
            return string.Format("RollCallEntry [<{0}>, {1:yyyy-MM-dd HH:mm:ss}, {2}{3}] ({4}reliable)",
                                 this.AreaId,
                                 this.Time,
                                 this.Timeout,
                                 this.Timeout == 0 ? string.Empty : string.Format(" ({0:yyyy-MM-dd HH:mm:ss})", this.TimeoutTime),
                                 this.Unreliable ? "un" : string.Empty);
        }

        /// <summary>
        /// Identity is the area alone: two entries for the same AreaId with different times,
        /// timeouts or reliability are equal, so a set or dictionary keeps one entry per area. The
        /// GetType check keeps a subclass instance from ever equalling a base instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            RollCallEntry x = (RollCallEntry) obj;
            return x.AreaId == this.AreaId;
        }

        public override int GetHashCode()
        {
            // A null AreaId hashes to 0; the hash depends only on AreaId, matching Equals.
            return this.AreaId == null ? 0 : this.AreaId.GetHashCode();
        }

        #endregion
    }
}
