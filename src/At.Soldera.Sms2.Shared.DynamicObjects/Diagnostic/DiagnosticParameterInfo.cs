/*
 * Describes one parameter of a diagnostic method. The name, type and optional description are set
 * once in the constructor. The minimum, maximum and default values can be set later and are typed
 * as object, so any parameter type can carry them.
 */
using System;
using System.Runtime.Serialization;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Diagnostic
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(DiagnosticParameterTyp))]
    public class DiagnosticParameterInfo
    {
        public DiagnosticParameterInfo(string parametername, DiagnosticParameterTyp typ, string parameterDescription = null)
        {
            this.Parametername = parametername;
            this.Typ = typ;
            this.ParameterDescription = parameterDescription;
        }
        [DataMember]
        public string ParameterDescription { get; private set; }
        [DataMember]
        public string Parametername { get; private set; }
        [DataMember]
        public DiagnosticParameterTyp Typ { get; private set; }
        /// <summary>
        /// The minimum, maximum and default values are not checked here against Typ or against each
        /// other.
        /// </summary>
        [DataMember]
        public object NumericMinValue { get; set; }
        [DataMember]
        public object NumericMaxValue { get; set; }
        [DataMember]
        public object DefaultValue { get; set; }

        public override string ToString()
        {
            return Parametername + " - " + Typ + " - " + ParameterDescription;
        }
    }
}
