/*
 * Describes a diagnostic method by name, parameters, return type and optional description in a
 * form the data contract serializer can carry. The setters are private, so all values come from
 * the constructor. Only AddPrefix changes the name afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Diagnostic
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(DiagnosticParameterTyp))]
    public class DiagnosticMethodInfo
    {
        [DataMember]
        public string MethodDescription { get; private set; }
        [DataMember]
        public string Methodname { get; private set; }
        [DataMember]
        public List<DiagnosticParameterInfo> Parameter { get; private set; }
        [DataMember]
        public DiagnosticParameterTyp ReturnType { get; private set; }

        public DiagnosticMethodInfo(string methodname, List<DiagnosticParameterInfo> parameter, DiagnosticParameterTyp returnType, string description = null)
        {
            this.Methodname = methodname;
            this.Parameter = parameter;
            this.MethodDescription = description;
            this.ReturnType = returnType;
        }

        public void AddPrefix(string prefix)
        {
            // The check keeps repeated calls from stacking the prefix. With prefix "Srv." the name
            // "Run" becomes "Srv.Run" once and then stays that way.
            if (!Methodname.StartsWith(prefix))
            {
                Methodname = prefix + Methodname;
            }
        }

        public override string ToString()
        {
            string parameter = string.Empty;
            // Each parameter's text is followed by ";" and a newline, and a null list leaves the
            // middle part empty.
            if(Parameter != null)
                Parameter.ForEach(x => parameter += x.ToString() + ";\n");
            return Methodname + " - " + parameter + " - " + MethodDescription;
        }
    }
}
