/*
 * Keeps named values in an XML document under one root element and converts scalars, enums, dates
 * and several SMS record types to and from it. AddValue copies the XDocument into an XmlDocument,
 * finds or creates the element for a dotted or slashed path, and appends text or child elements
 * through the static Add* writers. It then stores the result back as the new XDocument.
 * GetAnnexValues turns a path into an XPath under the root and parses each match with the private
 * Parse* readers. tagValues caches a flattened view of xmlTree and is reset by writes and
 * removals. Adding to a path that already exists appends a sibling element, so SetAnnexValue
 * removes the path first to replace it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using At.Soldera.Sms2.Shared.DynamicObjects.Message;
using At.Soldera.Sms2.Shared.DynamicObjects.Subsystem;
using At.Soldera.Sms2.Shared.Utils.Extensions;
using At.Soldera.Sms2.Shared.Utils.Extensions.Sys.Collections;
using log4net;
// ReSharper disable PossibleNullReferenceException

namespace At.Soldera.Sms2.Shared.DynamicObjects.Annexes
{
    /// <summary>
    /// Class Annex.
    /// </summary>
    public class Annex
    {
        /// <summary>
        /// Chooses what GetDateTimeWithTimeZoneInfo returns when a date is missing or cannot be
        /// parsed.
        /// </summary>
        public enum DefaultDateValue
        {
            MinValue = 0,
            MaxValue = 1,
            /// <summary>
            /// The current time, taken when GetDateTimeWithTimeZoneInfo starts.
            /// </summary>
            DefaultValue = 2,
            /// <summary>
            /// Missing paths, an empty annex or an unparsable date raise an exception instead of
            /// returning a fallback.
            /// </summary>
            ThrowException = 3
        }



        /// <summary>
        /// Written to only by GetContentElement, when a path already exists, and by ParseEvent,
        /// when ActionGroup fails to parse.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()
            .DeclaringType);

        /// <summary>
        /// Template for ParseSmsObjectId, so fields with no child element keep these values.
        /// HasSmsObjectId also compares parse results against it.
        /// </summary>
        private static readonly SmsObjectId DefaultSmsObjectId = new SmsObjectId();

        /// <summary>
        /// Template for ParseEvent. As a static field it is built once, so the DeviceSetState time
        /// is the moment the type was first initialised, not the moment of each parse.
        /// </summary>
        private static readonly SmsEvent DefaultSmsEvent = new SmsEvent
        {
            DeviceSetState = new DeviceSetState(0, MetaStatusBits.None, default(MessageCode), DateTimeWithTimeZoneInfo.Now, false),
            SmsObjectId = new SmsObjectId()
        };

        /// <summary>
        /// Template for ParseUserComment: an empty comment string and no initiation data unless the
        /// XML supplies them.
        /// </summary>
        private static readonly UserComment DefaultUserComment = new UserComment
        {
            CommentString = string.Empty,
            InitiationData = null
        };

        /// <summary>
        /// XDocument.ToString() writes no XML declaration, so AnnexXmlString prepends this text.
        /// </summary>
        private const string XmlHeader = "<?xml version=\"1.0\" encoding=\"UTF-16LE\"?>";
        /// <summary>
        /// Set in the constructor: the given name for a new annex, or the parsed root's name.
        /// GetContentElement and ToRootedXPath use it to anchor relative paths, so it must be set
        /// before the first AddValue.
        /// </summary>
        private readonly string rootXmlTagname = "annex";
        /// <summary>
        /// When false, AddValue and GetAnnexValues reject System.DateTime and only
        /// DateTimeWithTimeZoneInfo is accepted for dates.
        /// </summary>
        private readonly bool allowDateTime = false;
        /// <summary>
        /// The whole content of the annex. AddValue replaces it with a freshly converted document
        /// after every change instead of editing it in place.
        /// </summary>
        private XDocument xmlTree = null;
        /// <summary>
        /// Lazily built by TagValues. A null value means the cache must be rebuilt.
        /// </summary>
        private List<KeyValuePair<string, string>> tagValues = null;

        /// <summary>
        /// Gets the name of the root.
        /// </summary>
        /// <value>The name of the root.</value>
        public string RootName
        {
            get { return this.rootXmlTagname; }
        }

        /// <summary>
        /// Gets the tag values.
        /// </summary>
        /// <value>The tag values.</value>
        public List<KeyValuePair<string, string>> TagValues
        {
            get
            {
                // A list built earlier stays valid until AddValue or RemoveAnnexPath sets the
                // field back to null.
                if (this.tagValues != null)
                {
                    return this.tagValues;
                }

                // If the root has no child elements, CreateListOfElementNodes assigns nothing, so
                // the getter can return null.
                this.CreateListOfElementNodes();

                return this.tagValues;
            }
        }




        /// <summary>
        /// Initializes a new instance of the <see cref="Annex"/> class.
        /// </summary>
        /// <param name="xmlString">The XML string.</param>
        /// <param name="rootXmlTagname">The root XML tagname.</param>
        /// <param name="allowDateTime">if set to <c>true</c> [allow date time].</param>
        /// <exception cref="ArgumentException">Xml String for annex was not valid!</exception>
        protected Annex(string xmlString, string rootXmlTagname = "annex", bool allowDateTime = false)
        {
            // Set first because AddValue, called below for a new annex, checks this flag.
            this.allowDateTime = allowDateTime;

            if (string.IsNullOrEmpty(xmlString))
            {
                // The name must be stored before AddValue runs, because GetContentElement builds
                // its path regex from it.
                this.rootXmlTagname = rootXmlTagname;

                this.CreateXmlTree();
                // Creates the root element in the empty document. For "annex", MakeXPath finds no
                // element and appends <annex>, which receives an empty text node.
                this.AddValue(rootXmlTagname, "");
            }
            else
            {
                // A non-empty string is parsed as is. The rootXmlTagname argument is ignored and
                // the root name is read from the parsed document, so the annex keeps whatever root
                // the XML had.
                this.CreateXmlTree(xmlString);
                this.rootXmlTagname = this.xmlTree.Root != null ? this.xmlTree.Root.Name.ToString() : string.Empty;
            }
        }

        /// <summary>
        /// Gets the annex XML string.
        /// </summary>
        /// <value>The annex XML string.</value>
        public string AnnexXmlString
        {
            get
            {
                // For an XDocument, Document returns the document itself, so the second test only
                // guards against an unset tree.
                if (this.xmlTree == null || this.xmlTree.Document == null)
                {
                    return string.Empty;
                }

                string returnValue = this.xmlTree.Document.ToString();
                // The header is added only when the text does not already begin with it.
                if (!returnValue.StartsWith(XmlHeader))
                {
                    returnValue = XmlHeader + returnValue;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Gets the encoding.
        /// </summary>
        /// <value>The encoding.</value>
        public System.Text.Encoding Encoding
        {
            // Fixed to UTF-8 whatever the content; nothing else in this class reads this property.
            get { return System.Text.Encoding.UTF8; }
        }

        /// <summary>
        /// Creates the XML tree.
        /// </summary>
        /// <param name="annexXmlString">The annex XML string.</param>
        /// <exception cref="System.ArgumentException">Xml String for annex was not valid!</exception>
        private void CreateXmlTree(string annexXmlString)
        {
            // Null or empty input leads to an empty document instead of a parse error.
            if (string.IsNullOrEmpty(annexXmlString))
            {
                this.CreateXmlTree();
                return;
            }

            // An existing tree is kept and the string is ignored. In the constructor the field is
            // still null at this point.
            if (this.xmlTree != null)
            {
                return;
            }

            try
            {
                this.xmlTree = XDocument.Parse(annexXmlString);
            }
            catch (Exception e)
            {
                // Any parse failure from XDocument.Parse is rethrown as ArgumentException, with
                // the original as the inner exception.
                throw new ArgumentException("Xml String for annex was not valid!", "annexXmlString", e);
            }
        }

        /// <summary>
        /// Creates the XML tree.
        /// </summary>
        private void CreateXmlTree()
        {
            // Creates an empty document only when there is none, so repeated calls never discard
            // content.
            if (this.xmlTree == null)
            {
                this.xmlTree = new XDocument();
            }
        }

        /// <summary>
        /// Starts the walk at the document node, so the first path step names the root element.
        /// </summary>
        private XmlNode MakeXPath(XmlDocument doc, string xpath)
        {
            return this.MakeXPath(doc, doc, xpath);
        }

        /// <summary>
        /// Walks the path one step at a time. It reuses the first child with the step's name, or
        /// appends a new element if there is none, and recurses on the remaining steps until none
        /// are left. Example: "/annex/x/y" on &lt;annex&gt;&lt;x/&gt;&lt;/annex&gt; reuses annex
        /// and x and creates y under x.
        /// </summary>
        private XmlNode MakeXPath(XmlDocument doc, XmlNode parent, string xpath) // xpath of the form /elementA/elementB/elementC/...
        {
            // Dots become slashes, so "annex.a.b" and "annex/a/b" reach the same element.
            xpath = xpath.Replace(".", "/");
            string x = xpath.Trim('/');

            string[] path = x.Split('/');
            string name = path.First();
            // Trimming and splitting an exhausted path gives one empty step, which ends the
            // recursion at the current node.
            if (string.IsNullOrEmpty(name))
            {
                return parent; // end of the path: found
            }
            // SelectSingleNode returns the first match, so when several siblings share the name
            // the walk always continues into the first one.
            XmlNode child = parent.SelectSingleNode(name) ?? parent.AppendChild(doc.CreateElement(name));

            // Joins the steps after the first back into a path for the next level; "a/b/c"
            // continues with "b/c".
            string newPath = string.Join("/", path.Skip(1).ToArray()); // rest of path
            return this.MakeXPath(doc, child, newPath);
        }

        private XmlElement GetContentElement(string path, XmlDocument xmlDocument)
        {
            // "*" addresses the root element itself and creates it if the document has no root
            // yet.
            if(path == "*")
            {
                return (XmlElement)this.MakeXPath(xmlDocument, rootXmlTagname);
            }
            else
            {
                // Prefixes the root name unless the path already starts with it as a whole step.
                // With root "annex", "foo/bar" becomes "annex/foo/bar" and "/foo" becomes
                // "annex/foo", but "annexes/x" becomes "annex/annexes/x".
                if (!Regex.IsMatch(path, "^[/]?" + this.rootXmlTagname + "(/|$)"))
                {
                    path = this.rootXmlTagname + (path.StartsWith("/") ? string.Empty : "/") + path;
                }

                XmlElement returnValue;
                // The existence check reads xmlTree, not the XmlDocument being edited. AddValue
                // therefore refreshes xmlTree after each sequence item, so that later items see
                // the earlier ones.
                if (xmlTree.Document.XPathSelectElements(path).Any())
                {
                    Logger.Debug("Path: " + path + " already exists! New Element will be added at the end!");
                    returnValue = (XmlElement)this.MakeXPath(xmlDocument, path);
                    // When the path exists, MakeXPath returns the first match and a new element
                    // with the same name is appended to that match's parent. Example: adding "v"
                    // to <annex><v>1</v></annex> yields <annex><v>1</v><v/></annex> before the
                    // value is written.
                    returnValue = (XmlElement)returnValue.ParentNode.AppendChild(xmlDocument.CreateElement(returnValue.Name));
                }
                else
                {
                    returnValue = (XmlElement)this.MakeXPath(xmlDocument, path);
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Makes the absolute XPath of an annex path given without a leading "/"; the root's name as
        /// the path's first step is not added again.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>The XPath from the document's root.</returns>
        private string ToRootedXPath(string path)
        {
            // Appending "/" to both sides makes only a whole first step count as the root. With
            // root "annex", "annex" and "annex/x" pass and give "/annex" and "/annex/x", while
            // "annexes/x" does not. The comparison ignores case.
            if (!string.IsNullOrEmpty(this.rootXmlTagname) && (path + "/").StartsWith(this.rootXmlTagname + "/", StringComparison.InvariantCultureIgnoreCase))
            {
                return "/" + path;
            }

            return "/" + this.rootXmlTagname + "/" + path;
        }

        /// <summary>
        /// Links one text-bearing element to its absolute XPath and to the values read back through
        /// that path. ContainsAnnex uses it to compare two annexes.
        /// </summary>
        private struct AnnexValueElement<T>
        {
            public XElement XElement { get; private set; }

            public string FullPath { get; private set; }

            public List<T> Value { get; private set; }

            public AnnexValueElement(Annex annex, XElement xelement)
                : this()
            {
                this.XElement = xelement;
                // The false argument is passed through to the GetAbsoluteXPath extension.
                this.FullPath = xelement.GetAbsoluteXPath(false);
                // ToList runs the lazy GetAnnexValues iterator at once, so any parse error
                // surfaces while the struct is built.
                this.Value = annex.GetAnnexValues<T>(FullPath).ToList();
            }


        }

        /// <summary>
        /// Gets all values.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>IEnumerable{T}.</returns>
        private IEnumerable<AnnexValueElement<T>> GetAllValues<T>()
        {
            // An empty document yields an empty list instead of running XPath against no content.
            if (this.xmlTree.Document != null && this.xmlTree.Document.FirstNode != null)
            {
                // Keeps every element whose first child node is text, at any depth. The Select is
                // lazy, so each enumeration builds new structs and reads the values again.
                return
                    this.xmlTree.XPathSelectElements("//*")
                        .Where(x => x.FirstNode is XText)
                        .Select(x => new AnnexValueElement<T>(this, x));

            }
            return new List<AnnexValueElement<T>>();
        }

        #region Static methods

        /// <summary>
        /// Writes the object id as six child elements of contentElement. ParseSmsObjectId reads
        /// them back by name, so their order does not matter to the reader.
        /// </summary>
        private static void AddSmsObjectId(
            XmlDocument doc, XmlNode contentElement, SmsObjectId value)
        {
            // A null id writes nothing and leaves contentElement empty.
            if (value == null)
            {
                return;
            }

            XmlElement addrSystem = doc.CreateElement("AddrSystem");
            // Numeric fields go through InnerXml. Their ToString output holds no markup, so it
            // ends up as plain text.
            addrSystem.InnerXml = value.AddrSystem.ToString();

            XmlElement objectTypeId = doc.CreateElement("ObjectTypeId");
            objectTypeId.InnerXml = value.ObjectTypeId.ToString();

            XmlElement addrCustomer = doc.CreateElement("AddrCustomer");
            addrCustomer.InnerXml = value.Customer.ToString();

            XmlElement addrSite = doc.CreateElement("AddrSite");
            addrSite.InnerXml = value.Site.ToString();

            XmlElement addrInstance = doc.CreateElement("AddrInstance");
            addrInstance.InnerXml = value.Instance.ToString();

            XmlElement addrItem = doc.CreateElement("AddrItem");
            // Item is free text, so InnerText is used. It escapes characters such as < and &,
            // which InnerXml would try to parse as markup.
            addrItem.InnerText = value.Item;

            contentElement.AppendChild(addrSystem);
            contentElement.AppendChild(objectTypeId);
            contentElement.AppendChild(addrCustomer);
            contentElement.AppendChild(addrSite);
            contentElement.AppendChild(addrInstance);
            contentElement.AppendChild(addrItem);

        }

        /// <summary>
        /// Writes an event flat into contentElement: the object id fields, the device set and
        /// message code fields, and then optional Annex, InitiationData and EventId parts.
        /// value.SmsObjectId and value.DeviceSetState are used without null checks, so both must be
        /// set.
        /// </summary>
        private static void AddEvent(
            XmlDocument doc, XmlNode contentElement, SmsEvent value)
        {

            if (value == null)
            {
                return;
            }

            // Same tag names as AddSmsObjectId, so ParseEvent and ParseSmsObjectId both recognise
            // them.
            XmlElement addrSystem = doc.CreateElement("AddrSystem");
            addrSystem.InnerXml = value.SmsObjectId.AddrSystem.ToString();

            XmlElement objectTypeId = doc.CreateElement("ObjectTypeId");
            objectTypeId.InnerXml = value.SmsObjectId.ObjectTypeId.ToString();

            XmlElement addrCustomer = doc.CreateElement("AddrCustomer");
            addrCustomer.InnerXml = value.SmsObjectId.Customer.ToString();

            XmlElement addrSite = doc.CreateElement("AddrSite");
            addrSite.InnerXml = value.SmsObjectId.Site.ToString();

            XmlElement addrInstance = doc.CreateElement("AddrInstance");
            addrInstance.InnerXml = value.SmsObjectId.Instance.ToString();

            XmlElement addrItem = doc.CreateElement("AddrItem");
            addrItem.InnerText = value.SmsObjectId.Item;

            XmlElement addrDeviceSet = doc.CreateElement("AddrDeviceSet");
            addrDeviceSet.InnerXml = value.DeviceSetState.DeviceSet.ToString();

            XmlElement addrCategory = doc.CreateElement("AddrCategory");
            addrCategory.InnerXml = value.DeviceSetState.MessageCode.Category.ToString();

            XmlElement addrFunction = doc.CreateElement("AddrFunction");
            addrFunction.InnerXml = value.DeviceSetState.MessageCode.Function.ToString();

            XmlElement addrStatus = doc.CreateElement("AddrStatus");
            addrStatus.InnerXml = value.DeviceSetState.MessageCode.Status.ToString();

            contentElement.AppendChild(addrSystem);
            contentElement.AppendChild(objectTypeId);
            contentElement.AppendChild(addrCustomer);
            contentElement.AppendChild(addrSite);
            contentElement.AppendChild(addrInstance);
            contentElement.AppendChild(addrItem);
            contentElement.AppendChild(addrDeviceSet);
            contentElement.AppendChild(addrCategory);
            contentElement.AppendChild(addrFunction);
            contentElement.AppendChild(addrStatus);

            // The nested annex is stored as escaped text, not as child elements. ParseEvent reads
            // it back unchanged through the element's Value.
            if (!string.IsNullOrEmpty(value.DeviceSetState.AnnexXmlValue))
            {
                XmlElement annex = doc.CreateElement("Annex");
                annex.InnerText = value.DeviceSetState.AnnexXmlValue;

                contentElement.AppendChild(annex);
            }

            // Initiator and User are nested object ids. The dates go through ToTransferString,
            // which is the format FromTransferString reads back in ParseEvent.
            if (value.DeviceSetState.InitiationData != null)
            {
                XmlElement initData = doc.CreateElement("InitiationData");

                // ReferenceEquals tests for a null reference without going through any == operator
                // that SmsObjectId may define.
                if (!ReferenceEquals(value.DeviceSetState.InitiationData.Initiator, null))
                {
                    XmlElement initiator = doc.CreateElement("Initiator");
                    AddSmsObjectId(doc, initiator, value.DeviceSetState.InitiationData.Initiator);
                    initData.AppendChild(initiator);
                }

                if (!ReferenceEquals(value.DeviceSetState.InitiationData.User, null))
                {
                    XmlElement user = doc.CreateElement("User");
                    AddSmsObjectId(doc, user, value.DeviceSetState.InitiationData.User);
                    initData.AppendChild(user);
                }

                XmlElement initiatorDate = doc.CreateElement("InitiatorDate");
                initiatorDate.InnerXml = value.DeviceSetState.InitiationData.InitiatorDate.ToTransferString();
                initData.AppendChild(initiatorDate);

                if (value.DeviceSetState.InitiationData.SubsystemDate != null)
                {
                    XmlElement subsystemDate = doc.CreateElement("SubsystemDate");
                    subsystemDate.InnerXml = value.DeviceSetState.InitiationData
                        .SubsystemDate.GetValueOrDefault(DateTimeWithTimeZoneInfo.Now).ToTransferString();
                    initData.AppendChild(subsystemDate);
                }

                XmlElement actionGroup = doc.CreateElement("ActionGroup");
                actionGroup.InnerXml = value.DeviceSetState.InitiationData.ActionGroup.ToString();
                initData.AppendChild(actionGroup);

                XmlElement actionType = doc.CreateElement("ActionType");
                // ActionType and Flags are written with ToString(), which gives enum names.
                // ParseEvent reads them with Enum.TryParse, which accepts names as well as
                // numbers.
                actionType.InnerXml = value.DeviceSetState.InitiationData.ActionType.ToString();
                initData.AppendChild(actionType);

                XmlElement flags = doc.CreateElement("Flags");
                flags.InnerXml = value.DeviceSetState.InitiationData.Flags.ToString();
                initData.AppendChild(flags);

                contentElement.AppendChild(initData);
            }

            // The four EventId parts are written as separate siblings. ParseEvent rebuilds the
            // EventId from whichever of them it finds.
            if (value.DeviceSetState.EventId != null)
            {
                XmlElement eventIdDate = doc.CreateElement("EventIdDate");
                eventIdDate.InnerText = value.DeviceSetState.EventId.Date.ToTransferString();

                XmlElement eventIdSequenceNumber = doc.CreateElement("EventIdSequenceNumber");
                eventIdSequenceNumber.InnerXml = value.DeviceSetState.EventId.SequenceNumber.ToString();

                XmlElement eventIdGeneratorCustomer = doc.CreateElement("EventIdGeneratorCustomer");
                eventIdGeneratorCustomer.InnerXml = value.DeviceSetState.EventId.GeneratorCustomer.ToString();

                XmlElement eventIdGeneratorSite = doc.CreateElement("EventIdGeneratorSite");
                eventIdGeneratorSite.InnerXml = value.DeviceSetState.EventId.GeneratorSite.ToString();

                contentElement.AppendChild(eventIdDate);
                contentElement.AppendChild(eventIdSequenceNumber);
                contentElement.AppendChild(eventIdGeneratorCustomer);
                contentElement.AppendChild(eventIdGeneratorSite);
            }
        }

        /// <summary>
        /// Unlike the other writers, this one has no null check, so value must not be null.
        /// </summary>
        private static void AddUserComment(
            XmlDocument doc, XmlNode contentElement, UserComment value)
        {
            // Created first but appended last (after InitiationData), so CommentString ends up as
            // the final child.
            XmlElement commentString = doc.CreateElement("CommentString");
            commentString.InnerText = value.CommentString;

            if (value.InitiationData != null)
            {
                XmlElement initData = doc.CreateElement("InitiationData");
                if (value.InitiationData.Initiator != null)
                {
                    XmlElement initiator = doc.CreateElement("Initiator");
                    AddSmsObjectId(doc, initiator, value.InitiationData.Initiator);
                    initData.AppendChild(initiator);
                }

                XmlElement initiatorDate = doc.CreateElement("InitiatorDate");
                initiatorDate.InnerText = value.InitiationData.InitiatorDate.ToTransferString();
                initData.AppendChild(initiatorDate);

                if (value.InitiationData.User != null)
                {
                    XmlElement user = doc.CreateElement("User");
                    AddSmsObjectId(doc, user, value.InitiationData.User);
                    initData.AppendChild(user);
                }

                XmlElement flags = doc.CreateElement("Flags");
                // Flags and ActionType are written as invariant-culture numbers here, unlike
                // AddEvent's enum names. ParseUserComment parses them numerically and falls back
                // when parsing fails.
                flags.InnerText = ((byte)value.InitiationData.Flags).ToString(CultureInfo.InvariantCulture);
                initData.AppendChild(flags);

                if (value.InitiationData.SubsystemDate != null)
                {
                    XmlElement subsystemDate = doc.CreateElement("SubsystemDate");
                    subsystemDate.InnerText = value.InitiationData.SubsystemDate.GetValueOrDefault().ToTransferString();
                    initData.AppendChild(subsystemDate);
                }

                XmlElement actionType = doc.CreateElement("ActionType");
                actionType.InnerText = ((int)value.InitiationData.ActionType).ToString(CultureInfo.InvariantCulture);
                initData.AppendChild(actionType);

                XmlElement actionGroup = doc.CreateElement("ActionGroup");
                actionGroup.InnerText = value.InitiationData.ActionGroup.ToString(CultureInfo.InvariantCulture);
                initData.AppendChild(actionGroup);

                contentElement.AppendChild(initData);
            }
            // ParseUserComment matches children by name, so this position has no effect on
            // reading.
            contentElement.AppendChild(commentString);
        }

        /// <summary>
        /// Writes a recording entry with lower-case tag names. Sinks become nested object ids,
        /// booleans are written as "True"/"False", enum-like states as byte numbers, and dates with
        /// ToTransferString.
        /// </summary>
        private static void AddRecordingEntry(
            XmlDocument doc, XmlNode contentElement, RecordingEntry value)
        {

            if (value.Sink != null)
            {
                var sink = doc.CreateElement("sink");
                AddSmsObjectId(doc, sink, value.Sink);
                contentElement.AppendChild(sink);
            }

            if (value.BosSink != null)
            {
                var bosSink = doc.CreateElement("bossink");
                AddSmsObjectId(doc, bosSink, value.BosSink);
                contentElement.AppendChild(bosSink);
            }

            if (value.NonBosSink != null)
            {
                var nonBosSink = doc.CreateElement("nonbossink");
                AddSmsObjectId(doc, nonBosSink, value.NonBosSink);
                contentElement.AppendChild(nonBosSink);
            }

            var additional = doc.CreateElement("additional");
            additional.InnerText = value.Additional;
            contentElement.AppendChild(additional);

            var isBos = doc.CreateElement("isbos");
            // bool.ToString() gives "True"/"False". ParseRecordingEntry uses bool.TryParse, which
            // accepts either case.
            isBos.InnerText = value.IsBos.ToString();
            contentElement.AppendChild(isBos);

            var isActive = doc.CreateElement("isactive");
            isActive.InnerText = value.IsActive.ToString();
            contentElement.AppendChild(isActive);

            var hasBeenStopped = doc.CreateElement("hasbeenstopped");
            hasBeenStopped.InnerText = value.HasBeenStopped.ToString();
            contentElement.AppendChild(hasBeenStopped);

            var hasBeenSentToEm = doc.CreateElement("hasbeensenttoem");
            hasBeenSentToEm.InnerText = value.HasBeenSentToEm.ToString();
            contentElement.AppendChild(hasBeenSentToEm);

            var isPermanentRecording = doc.CreateElement("ispermanent");
            isPermanentRecording.InnerText = value.IsPermanentRecording.ToString();
            contentElement.AppendChild(isPermanentRecording);


            var start = doc.CreateElement("start");
            start.InnerText = value.Start.ToTransferString();
            contentElement.AppendChild(start);

            var stop = doc.CreateElement("stop");
            stop.InnerText = value.Stop.ToTransferString();
            contentElement.AppendChild(stop);

            var causeUnit = doc.CreateElement("causeunit");
            causeUnit.InnerText = value.CauseUnit.ToString();
            contentElement.AppendChild(causeUnit);

            var causeId = doc.CreateElement("causeid");
            causeId.InnerText = value.CauseId.ToString();
            contentElement.AppendChild(causeId);

            var causeGen = doc.CreateElement("causegen");
            causeGen.InnerText = value.CauseGenerator.ToString();
            contentElement.AppendChild(causeGen);

            var causeName = doc.CreateElement("causename");
            causeName.InnerText = value.CauseName;
            contentElement.AppendChild(causeName);

            var status = doc.CreateElement("status");
            // Status, RecordingState and RecordType are cast to byte, so they are written as
            // numbers. The parser casts them back through byte.
            status.InnerText = ((byte)value.Status).ToString();
            contentElement.AppendChild(status);

            var recStat = doc.CreateElement("recordingstate");
            recStat.InnerText = ((byte)value.RecordingState).ToString();
            contentElement.AppendChild(recStat);

            var streamId = doc.CreateElement("streamid");
            streamId.InnerText = value.StreamId.ToString();
            contentElement.AppendChild(streamId);

            var user = doc.CreateElement("user");
            user.InnerText = value.User;
            contentElement.AppendChild(user);

            var context = doc.CreateElement("context");
            context.InnerText = value.Context;
            contentElement.AppendChild(context);

            var recType = doc.CreateElement("rectype");
            recType.InnerText = ((byte)value.RecordType).ToString();
            contentElement.AppendChild(recType);

            var trigEvent = doc.CreateElement("triggerevent");
            var tNode = contentElement.AppendChild(trigEvent);
            // The triggerevent element is always written. For a null TriggerEvent, AddEvent
            // returns at once and leaves it empty, and ParseEvent then reads that empty element as
            // a new event built from the defaults, not as null.
            AddEvent(doc, tNode, value.TriggerEvent);

            // value.Details must not be null. Each detail goes into its own sibling "details"
            // element, which ParseRecordingEntry reads one by one.
            if (value.Details.Any())
            {
                foreach (var det in value.Details)
                {
                    AddRecordingDetail(doc, contentElement.AppendChild(doc.CreateElement("details")), det);
                }
            }
        }

        /// <summary>
        /// Writes directly into the node it is given. AddRecordingEntry passes a fresh "details"
        /// element, while AddValue passes the content element for the path.
        /// </summary>
        private static void AddRecordingDetail(
            XmlDocument doc, XmlNode contentElement, RecordingDetail value)
        {
            var details = contentElement;

            if (value.Segment != null)
            {
                var segment = doc.CreateElement("segment");
                AddSmsObjectId(doc, segment, value.Segment);
                details.AppendChild(segment);
            }

            var start = doc.CreateElement("start");
            start.InnerText = value.Start.ToTransferString();
            details.AppendChild(start);

            var connId = doc.CreateElement("connid");
            connId.InnerText = value.ConnectionId.ToString();
            details.AppendChild(connId);

            var status = doc.CreateElement("status");
            status.InnerText = ((byte)value.Status).ToString();
            details.AppendChild(status);

            var recState = doc.CreateElement("recordingstate");
            recState.InnerText = ((byte)value.RecordingState).ToString();
            details.AppendChild(recState);

            // Written as "True"/"False". ParseRecordingDetail calls SetBos only when this parses
            // as true.
            var bos = doc.CreateElement("isbos");
            bos.InnerText = value.IsBos.ToString();
            details.AppendChild(bos);
        }

        /// <summary>
        /// Writes a roll call entry: an optional areaId object id, then time, timeout, an optional
        /// timeoutTime and the unreliable flag.
        /// </summary>
        private static void AddRollCallEntry(XmlDocument doc, XmlNode contentElement, RollCallEntry value)
        {
            if (value.AreaId != null)
            {
                var addr = doc.CreateElement("areaId");
                AddSmsObjectId(doc, addr, value.AreaId);
                contentElement.AppendChild(addr);
            }

            var time = doc.CreateElement("time");
            time.InnerText = value.Time.ToTransferString();
            contentElement.AppendChild(time);

            var timeout = doc.CreateElement("timeout");
            timeout.InnerText = value.Timeout.ToString();
            contentElement.AppendChild(timeout);

            // timeoutTime is written only when Timeout is positive. With 0 or less it is absent,
            // and ParseRollCallEntry leaves TimeoutTime as RollCallEntry's constructor set it.
            if (value.Timeout > 0)
            {
                var timeoutTime = doc.CreateElement("timeoutTime");
                timeoutTime.InnerText = value.TimeoutTime.ToTransferString();
                contentElement.AppendChild(timeoutTime);
            }

            var unrel = doc.CreateElement("unreliable");
            unrel.InnerText = value.Unreliable.ToString();
            contentElement.AppendChild(unrel);

        }

        #endregion

        /// <summary>
        /// Reads the child elements written by AddSmsObjectId, matching them by name. Children it
        /// does not know are ignored, and a repeated child overwrites the value set by an earlier
        /// one.
        /// </summary>
        private SmsObjectId ParseSmsObjectId(XElement node)
        {
            var nodes = node.Nodes()
                .OfType<XElement>()
                .Select(x => x)
                .Distinct();

            // Starts from a copy built from DefaultSmsObjectId, so fields with no child element
            // keep the default's values.
            var returnValue = new SmsObjectId(DefaultSmsObjectId);
            foreach (var xElement in nodes)
            {
                int iHolder;
                if (xElement.Name == "AddrSystem")
                {
                    if (int.TryParse(xElement.Value, out iHolder))
                    {
                        returnValue.AddrSystem = iHolder;
                    }
                    else
                    {
                        // An AddrSystem that is not an integer is read as a short subsystem code
                        // and assigned to System instead of AddrSystem.
                        returnValue.System = SubsystemCode.FromCodeShort(xElement.Value);
                    }
                }
                else if (xElement.Name == "AddrCustomer")
                {
                    // int.Parse throws on a non-numeric value. The exception leaves the
                    // enumeration of GetAnnexValues, so callers see it while iterating.
                    returnValue.Customer = int.Parse(xElement.Value);
                }
                else if (xElement.Name == "AddrSite")
                {
                    returnValue.Site = int.Parse(xElement.Value);
                }
                else if (xElement.Name == "AddrInstance")
                {
                    returnValue.Instance = int.Parse(xElement.Value);
                }
                else if (xElement.Name == "AddrItem")
                {
                    returnValue.Item = xElement.Value;
                }
                else if (xElement.Name == "ObjectTypeId")
                {
                    returnValue.ObjectTypeId = int.Parse(xElement.Value);
                }
            }

            // A missing AddrItem leaves Item null, and it is normalised to an empty string.
            if (returnValue.Item == null)
            {
                returnValue.Item = string.Empty;
            }

            return returnValue;
        }

        /// <summary>
        /// Reads the flat layout written by AddEvent, matching children by name. Unlike
        /// ParseSmsObjectId, AddrSystem must be an integer here.
        /// </summary>
        private SmsEvent ParseEvent(XElement node)
        {
            var nodes = node.Nodes()
                .OfType<XElement>()
                .Select(x => x)
                .Distinct();

            // Starts from new DeviceSetState and SmsObjectId instances built from the
            // DefaultSmsEvent parts, so missing fields take the template's values.
            var returnValue = new SmsEvent
            {
                DeviceSetState = new DeviceSetState(DefaultSmsEvent.DeviceSetState),
                SmsObjectId = new SmsObjectId(DefaultSmsEvent.SmsObjectId)
            };
            foreach (var xElement in nodes)
            {
                if (xElement.Name == "AddrSystem")
                {
                    returnValue.SmsObjectId.AddrSystem = int.Parse(xElement.Value);
                }
                else if (xElement.Name == "AddrCustomer")
                {
                    returnValue.SmsObjectId.Customer = int.Parse(xElement.Value);
                }
                else if (xElement.Name == "AddrSite")
                {
                    returnValue.SmsObjectId.Site = int.Parse(xElement.Value);
                }
                else if (xElement.Name == "AddrInstance")
                {
                    returnValue.SmsObjectId.Instance = int.Parse(xElement.Value);
                }
                else if (xElement.Name == "AddrItem")
                {
                    returnValue.SmsObjectId.Item = xElement.Value;
                }
                else if (xElement.Name == "ObjectTypeId")
                {
                    returnValue.SmsObjectId.ObjectTypeId = int.Parse(xElement.Value);
                }
                else if (xElement.Name == "AddrDeviceSet")
                {
                    returnValue.DeviceSetState.DeviceSet = int.Parse(xElement.Value);
                }
                else if (xElement.Name == "AddrCategory")
                {
                    // MessageCode is rebuilt with one part replaced each time, so AddrCategory,
                    // AddrFunction and AddrStatus can arrive in any order. Example: Category 3
                    // then Status 5 yields (3, default Function, 5).
                    returnValue.DeviceSetState.MessageCode = new MessageCode(
                        int.Parse(xElement.Value), returnValue.DeviceSetState.MessageCode.Function,
                        returnValue.DeviceSetState.MessageCode.Status);
                }
                else if (xElement.Name == "AddrFunction")
                {
                    returnValue.DeviceSetState.MessageCode = new MessageCode(
                        returnValue.DeviceSetState.MessageCode.Category,
                        int.Parse(xElement.Value), returnValue.DeviceSetState.MessageCode.Status);
                }
                else if (xElement.Name == "AddrStatus")
                {
                    returnValue.DeviceSetState.MessageCode = new MessageCode(
                        returnValue.DeviceSetState.MessageCode.Category,
                        returnValue.DeviceSetState.MessageCode.Function, int.Parse(xElement.Value));
                }
                else if (xElement.Name == "Annex")
                {
                    // Takes the element's text, which holds the nested annex XML that AddEvent
                    // stored as escaped text.
                    returnValue.DeviceSetState
                               .AnnexXmlValue = xElement.Value;
                }
                else if (xElement.Name == "InitiationData")
                {
                    // Replaces any earlier InitiationData. Each child is looked up with Element,
                    // which returns the first one with that name, and absent children leave the
                    // new object's values in place.
                    returnValue.DeviceSetState.InitiationData = new InitiationData();
                    var initiator = xElement.Element("Initiator");
                    if (initiator != null)
                    {
                        returnValue.DeviceSetState.InitiationData.Initiator = this.ParseSmsObjectId(initiator);
                    }

                    var user = xElement.Element("User");
                    if (user != null)
                    {
                        returnValue.DeviceSetState.InitiationData.User = this.ParseSmsObjectId(user);
                    }

                    var initiatorDate = xElement.Element("InitiatorDate");
                    if (initiatorDate != null)
                    {
                        returnValue.DeviceSetState.InitiationData
                                   .InitiatorDate = DateTimeWithTimeZoneInfo.FromTransferString(initiatorDate.Value);
                    }

                    var subsystemDate = xElement.Element("SubsystemDate");
                    if (subsystemDate != null)
                    {
                        returnValue.DeviceSetState.InitiationData
                                   .SubsystemDate = DateTimeWithTimeZoneInfo.FromTransferString(subsystemDate.Value);
                    }

                    // A bad ActionGroup is logged and skipped, leaving the value new
                    // InitiationData() set, so the rest of the event still loads.
                    try
                    {
                        var actionGroup = xElement.Element("ActionGroup");
                        if (actionGroup != null)
                        {
                            returnValue.DeviceSetState.InitiationData.ActionGroup = int.Parse(actionGroup.Value);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.WarnFormat(
                            "Parsing InitiationData - ActionGroup exception: {0} using 0 as default", e);
                    }


                    // TryParse accepts the enum names AddEvent writes and numeric strings. When it
                    // fails, the ActionType that InitiationData started with is kept.
                    var actionType = xElement.Element("ActionType");
                    var parsedActionType = ActionType.Undefined;
                    if (actionType != null
                        && Enum.TryParse(actionType.Value, out parsedActionType))
                    {
                        returnValue.DeviceSetState.InitiationData.ActionType = parsedActionType;
                    }

                    var flags = xElement.Element("Flags");
                    var parsedFlags = InitiationFlags.None;
                    if (flags != null
                        && Enum.TryParse(flags.Value, out parsedFlags))
                    {
                        returnValue.DeviceSetState.InitiationData.Flags = parsedFlags;
                    }
                }
                else if (xElement.Name == "EventIdDate")
                {
                    // The first EventId field found creates the EventId with placeholder values
                    // (-1 and the current time). The four fields can therefore appear in any
                    // order, and any that are missing keep their placeholders.
                    if (returnValue.DeviceSetState.EventId == null)
                    {
                        returnValue.DeviceSetState.EventId = new EventId(
                            -1, DateTimeWithTimeZoneInfo.Now, -1, -1);
                    }
                    returnValue.DeviceSetState.EventId.Date = DateTimeWithTimeZoneInfo.FromTransferString(xElement.Value);
                }
                else if (xElement.Name == "EventIdSequenceNumber")
                {
                    if (returnValue.DeviceSetState.EventId == null)
                    {
                        returnValue.DeviceSetState.EventId = new EventId(
                            -1, DateTimeWithTimeZoneInfo.Now, -1, -1);
                    }
                    returnValue.DeviceSetState.EventId.SequenceNumber = int.Parse(xElement.Value);
                }
                else if (xElement.Name == "EventIdGeneratorCustomer")
                {
                    if (returnValue.DeviceSetState.EventId == null)
                    {
                        returnValue.DeviceSetState.EventId = new EventId(
                            -1, DateTimeWithTimeZoneInfo.Now, -1, -1);
                    }
                    returnValue.DeviceSetState.EventId.GeneratorCustomer = int.Parse(xElement.Value);
                }
                else if (xElement.Name == "EventIdGeneratorSite")
                {
                    if (returnValue.DeviceSetState.EventId == null)
                    {
                        returnValue.DeviceSetState.EventId = new EventId(
                            -1, DateTimeWithTimeZoneInfo.Now, -1, -1);
                    }
                    returnValue.DeviceSetState.EventId.GeneratorSite = int.Parse(xElement.Value);
                }
            }

            if (returnValue.SmsObjectId.Item == null)
            {
                returnValue.SmsObjectId.Item = string.Empty;
            }

            return returnValue;
        }

        /// <summary>
        /// Reads the CommentString and InitiationData children. Inside InitiationData, numbers that
        /// cannot be parsed fall back to None, Undefined or 0 instead of throwing.
        /// </summary>
        private UserComment ParseUserComment(XElement node)
        {
            var nodes = node.Nodes()
                .OfType<XElement>()
                .Select(x => x)
                .Distinct();

            // Built from DefaultUserComment, so a comment with no CommentString keeps an empty
            // string and, without InitiationData, stays null there.
            var returnValue = new UserComment(DefaultUserComment);
            foreach (var xElement in nodes)
            {
                if (xElement.Name == "CommentString")
                {
                    returnValue.CommentString = xElement.Value;
                }

                if (xElement.Name == "InitiationData")
                {
                    var initData = new InitiationData();
                    returnValue.InitiationData = initData;
                    var childNodes = xElement.Nodes()
                                             .OfType<XElement>()
                                             .Select(x => x)
                                             .Distinct();
                    foreach (var childNode in childNodes)
                    {
                        if (childNode.Name == "Initiator")
                        {
                            initData.Initiator = this.ParseSmsObjectId(childNode);
                        }

                        if (childNode.Name == "InitiatorDate")
                        {
                            initData.InitiatorDate = DateTimeWithTimeZoneInfo.FromTransferString(childNode.Value);
                        }

                        if (childNode.Name == "User")
                        {
                            initData.User = this.ParseSmsObjectId(childNode);
                        }

                        if (childNode.Name == "Flags")
                        {
                            byte iHolder;
                            // byte.TryParse rejects anything outside 0 to 255. Both "abc" and
                            // "300" therefore give InitiationFlags.None.
                            if (byte.TryParse(childNode.Value, out iHolder))
                            {
                                initData.Flags = (InitiationFlags)iHolder;
                            }
                            else
                            {
                                initData.Flags = InitiationFlags.None;
                            }
                        }

                        if (childNode.Name == "SubsystemDate")
                        {
                            initData.SubsystemDate = DateTimeWithTimeZoneInfo.FromTransferString(childNode.Value);
                        }

                        if (childNode.Name == "ActionType")
                        {
                            int iHolder;
                            // AddUserComment writes the numeric value, which is cast back to
                            // ActionType. A non-numeric value gives Undefined.
                            if (int.TryParse(childNode.Value, out iHolder))
                            {
                                initData.ActionType = (ActionType)iHolder;
                            }
                            else
                            {
                                initData.ActionType = ActionType.Undefined;
                            }
                        }

                        if (childNode.Name == "ActionGroup")
                        {
                            int iHolder;
                            // A non-numeric ActionGroup gives 0.
                            initData.ActionGroup = int.TryParse(childNode.Value, out iHolder) ? iHolder : 0;
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Reads the layout written by AddRecordingEntry. Numbers that cannot be parsed fall back
        /// to fixed defaults, and a trigger event or detail that fails to parse is dropped without
        /// stopping the rest of the entry.
        /// </summary>
        private RecordingEntry ParseRecordingEntry(XElement node)
        {
            var nodes = node.Nodes()
                .OfType<XElement>()
                .Select(x => x)
                .Distinct();

            // Fields with no matching child keep the values set by RecordingEntry's constructor.
            var returnValue = new RecordingEntry();

            foreach (var xElement in nodes)
            {
                // The first four names are tested with separate ifs, and the else-if chain starts
                // at "nonbossink". Each tag name still matches only one branch.
                if (xElement.Name == "sink")
                {
                    returnValue.Sink = this.ParseSmsObjectId(xElement);
                }

                if (xElement.Name == "causename")
                {
                    returnValue.CauseName = xElement.Value;
                }

                if (xElement.Name == "bossink")
                {
                    returnValue.BosSink = this.ParseSmsObjectId(xElement);
                }

                if (xElement.Name == "nonbossink")
                {
                    returnValue.NonBosSink = this.ParseSmsObjectId(xElement);
                }

                else if (xElement.Name == "additional")
                {
                    returnValue.Additional = xElement.Value;
                }
                else if (xElement.Name == "start")
                {
                    returnValue.Start = DateTimeWithTimeZoneInfo.FromTransferString(xElement.Value);
                }
                else if (xElement.Name == "stop")
                {
                    returnValue.Stop = DateTimeWithTimeZoneInfo.FromTransferString(xElement.Value);
                }
                else if (xElement.Name == "causegen")
                {
                    uint result;
                    returnValue.CauseGenerator = uint.TryParse(xElement.Value, out result) ? result : 0;
                }
                else if (xElement.Name == "status")
                {
                    uint result;
                    // The parsed uint is cast to byte. In the default unchecked context, values
                    // above 255 keep only their low eight bits, so 257 becomes 1. Non-numeric text
                    // gives Invalid.
                    returnValue.Status = (RecordingEntryStatus)(uint.TryParse(xElement.Value, out result) ? (byte)result : (byte)RecordingEntryStatus.Invalid);
                }
                else if (xElement.Name == "recordingstate")
                {
                    uint result;
                    returnValue.RecordingState = (RecordingStatus)(uint.TryParse(xElement.Value, out result) ? (byte)result : (byte)RecordingStatus.Invalid);
                }
                else if (xElement.Name == "streamid")
                {
                    uint result;
                    returnValue.StreamId = uint.TryParse(xElement.Value, out result) ? result : 0;
                }
                else if (xElement.Name == "user")
                {
                    returnValue.User = xElement.Value;
                }
                else if (xElement.Name == "causeid")
                {
                    uint result;
                    returnValue.CauseId = uint.TryParse(xElement.Value, out result) ? result : 0;
                }
                else if (xElement.Name == "causeunit")
                {
                    int result;
                    returnValue.CauseUnit = int.TryParse(xElement.Value, out result) ? result : 0;

                }
                else if (xElement.Name == "rectype")
                {
                    int result;
                    // Non-numeric text gives RecordingType.Manual.
                    returnValue.RecordType = (RecordingType)(int.TryParse(xElement.Value, out result) ? (byte)result : (byte)RecordingType.Manual);
                }
                else if (xElement.Name == "context")
                {
                    returnValue.Context = xElement.Value;
                }
                else if (xElement.Name == "triggerevent")
                {
                    // Any exception from ParseEvent, such as a non-numeric AddrCustomer, sets
                    // TriggerEvent to null instead of failing the whole entry.
                    SmsEvent trigevt;
                    try
                    {
                        trigevt = ParseEvent(xElement);
                    }
                    catch
                    {

                        trigevt = null;
                    }
                    returnValue.TriggerEvent = trigevt;
                }
                else if (xElement.Name == "details")
                {
                    // Each "details" element is parsed and merged through UpdateDetail with the
                    // current time. A detail that throws is skipped, and later details are still
                    // read.
                    try
                    {
                        var det = ParseRecordingDetail(xElement);
                        returnValue.UpdateDetail(det, DateTimeWithTimeZoneInfo.Now, false, true, false);
                    }
                    catch
                    {
                        /*noop*/
                    }
                }
                else if (xElement.Name == "isbos")
                {
                    // Text that is not a boolean leaves IsBos unchanged. The same rule applies to
                    // the other boolean flags below.
                    bool bresult;
                    if (bool.TryParse(xElement.Value, out bresult))
                    {
                        returnValue.IsBos = bresult;
                    }

                }
                else if (xElement.Name == "isactive")
                {
                    bool bresult;
                    if (bool.TryParse(xElement.Value, out bresult))
                    {
                        returnValue.IsActive = bresult;
                    }

                }
                else if (xElement.Name == "hasbeensenttoem")
                {
                    bool bresult;
                    if (bool.TryParse(xElement.Value, out bresult))
                    {
                        returnValue.HasBeenSentToEm = bresult;
                    }

                }
                else if (xElement.Name == "hasbeenstopped")
                {
                    bool bresult;
                    if (bool.TryParse(xElement.Value, out bresult))
                    {
                        returnValue.HasBeenStopped = bresult;
                    }

                }
                else if (xElement.Name == "ispermanent")
                {
                    bool bresult;
                    if (bool.TryParse(xElement.Value, out bresult))
                    {
                        returnValue.IsPermanentRecording = bresult;
                    }

                }

            }

            return returnValue;
        }

        /// <summary>
        /// Reads the children written by AddRecordingDetail, matching them by name. Fields with no
        /// child keep RecordingDetail's defaults.
        /// </summary>
        private RecordingDetail ParseRecordingDetail(XElement node)
        {
            var nodes = node.Nodes()
                .OfType<XElement>()
                .Select(x => x)
                .Distinct();

            var detail = new RecordingDetail();

            foreach (var xElement in nodes)
            {
                if (xElement.Name == "segment")
                {
                    detail.Segment = this.ParseSmsObjectId(xElement);
                }
                else if (xElement.Name == "start")
                {
                    detail.Start = DateTimeWithTimeZoneInfo.FromTransferString(xElement.Value);
                }
                else if (xElement.Name == "connid")
                {
                    uint result;
                    // Non-numeric text gives the fixed value 0x5B instead of 0.
                    detail.ConnectionId = uint.TryParse(xElement.Value, out result) ? result : 0x5B;
                }
                else if (xElement.Name == "status")
                {
                    uint result;
                    detail.Status = (RecordingEntryStatus)(uint.TryParse(xElement.Value, out result) ? (byte)result : (byte)RecordingEntryStatus.Invalid);
                }
                else if (xElement.Name == "recordingstate")
                {
                    uint result;
                    detail.RecordingState = (RecordingStatus)(uint.TryParse(xElement.Value, out result) ? (byte)result : (byte)RecordingStatus.Invalid);
                    detail.ResetStatusChangedFlag();
                }
                else if (xElement.Name == "isbos")
                {
                    // TryParse sets result to false when it fails, so only a value that parses as
                    // true calls SetBos. False and invalid text leave the detail as it was.
                    bool result;
                    bool.TryParse(xElement.Value, out result);
                    if (result)
                    {
                        detail.SetBos();
                    }
                }
            }

            return detail;
        }

        /// <summary>
        /// Reads the children written by AddRollCallEntry. A missing timeoutTime leaves TimeoutTime
        /// as the constructor set it.
        /// </summary>
        private RollCallEntry ParseRollCallEntry(XElement node)
        {
            var nodes = node.Nodes()
                .OfType<XElement>()
                .Select(x => x)
                .Distinct();

            var returnValue = new RollCallEntry();
            foreach (var xElement in nodes)
            {
                if (xElement.Name == "areaId")
                {
                    returnValue.AreaId = this.ParseSmsObjectId(xElement);
                }
                else if (xElement.Name == "time")
                {
                    returnValue.Time = DateTimeWithTimeZoneInfo.FromTransferString(xElement.Value);
                }
                else if (xElement.Name == "timeout")
                {
                    var iResult = 0;
                    // Non-numeric text gives a timeout of 0.
                    returnValue.Timeout = int.TryParse(xElement.Value, out iResult) ? iResult : 0;
                }
                else if (xElement.Name == "timeoutTime")
                {
                    returnValue.TimeoutTime = DateTimeWithTimeZoneInfo.FromTransferString(xElement.Value);
                }
                else if (xElement.Name == "unreliable")
                {
                    var bResult = false;
                    // Text that is not a boolean gives false.
                    returnValue.Unreliable = !bool.TryParse(xElement.Value, out bResult) ? false : bResult;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Creates the list of element nodes.
        /// </summary>
        public void CreateListOfElementNodes()
        {
            // With no root or no child elements, the method returns without touching tagValues, so
            // an earlier list or null stays in place.
            if (this.xmlTree == null || this.xmlTree.Root == null || !this.xmlTree.Root.HasElements)
            {
                return;
            }

            // Keys start with the root's actual name, which can differ from rootXmlTagname only if
            // the document was changed.
            var rootName = this.xmlTree.Root.Name.ToString();
            this.tagValues = new List<KeyValuePair<string, string>>();
            foreach (var element in this.xmlTree.Root.Elements())
            {
                // Builds one pair per leaf element. <annex><a><b>1</b></a><c>2</c></annex> gives
                // ("annex.a.b", "1") and ("annex.c", "2").
                this.AddChild(this.tagValues, element, rootName + "." + element.Name);
            }
        }

        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="node">The node.</param>
        /// <param name="basename">The basename.</param>
        public void AddChild(List<KeyValuePair<string, string>> list, XElement node, string basename)
        {
            // Recurses into child elements, extending the dotted key with each name. Text that
            // sits beside child elements is not listed.
            if (node.HasElements)
            {
                foreach (var element in node.Elements())
                {
                    this.AddChild(list, element, basename + "." + element.Name);
                }
            }
            else
            {
                // A leaf's Value includes all of its text. An element with no text gives an empty
                // string.
                list.Add(new KeyValuePair<string, string>(basename, node.Value));
            }
        }


        /// <summary>
        /// Gets the SMS object identifier.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>SmsObjectId.</returns>
        public SmsObjectId GetSmsObjectId(string path)
        {
            // Parses only as far as the first match. When nothing matches, the result is the
            // type's default.
            return this.GetAnnexValues<SmsObjectId>(path).FirstOrDefault();
        }


        /// <summary>
        /// Determines whether [has SMS object identifier] [the specified path].
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns><c>true</c> if [has SMS object identifier] [the specified path]; otherwise, <c>false</c>.</returns>
        public bool HasSmsObjectId(string path)
        {
            // Calls GetSmsObjectId twice, so the element is parsed twice. The first test uses
            // SmsObjectId's != operator against the shared default.
            return GetSmsObjectId(path) != DefaultSmsObjectId
                && GetSmsObjectId(path) != null;
        }

        /// <summary>
        /// Gets the event.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>SmsEvent.</returns>
        public SmsEvent GetEvent(string path)
        {
            return this.GetAnnexValues<SmsEvent>(path).FirstOrDefault();
        }

        /// <summary>
        /// Gets the recording detail.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>RecordingDetail.</returns>
        public RecordingDetail GetRecordingDetail(XElement node)
        {
            // Parses the given element directly, without any path lookup or rooting.
            return this.ParseRecordingDetail(node);
        }


        /// <summary>
        /// Determines whether the specified path has event.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns><c>true</c> if the specified path has event; otherwise, <c>false</c>.</returns>
        public bool HasEvent(string path)
        {
            // The second test parses the same path again as an SmsObjectId, not as an event.
            return GetEvent(path) != DefaultSmsEvent
                && GetSmsObjectId(path) != null;
        }

        /// <summary>
        /// Gets the roll call entry.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>RollCallEntry.</returns>
        public RollCallEntry GetRollCallEntry(string path)
        {
            return this.GetAnnexValues<RollCallEntry>(path).FirstOrDefault();
        }

        /// <summary>
        /// Gets the roll call entries.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>IEnumerable{RollCallEntry}.</returns>
        public IEnumerable<RollCallEntry> GetRollCallEntries(string path)
        {
            return this.GetAnnexValues<RollCallEntry>(path);
        }


        /// <summary>
        /// Determines whether the specified path has roll call entry.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns><c>true</c> if the specified path has roll call entry; otherwise, <c>false</c>.</returns>
        public bool HasRollCallEntry(string path)
        {
            // True when the first element at the path parses to a non-null entry. An entry with no
            // data still counts.
            return this.GetRollCallEntry(path) != null;
        }

        /// <summary>
        /// Gets the roll call entry.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>RollCallEntry.</returns>
        public RollCallEntry GetRollCallEntry(XElement node)
        {
            return this.ParseRollCallEntry(node);
        }

        /// <summary>
        /// Gets the user comment.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>UserComment.</returns>
        public UserComment GetUserComment(string path)
        {
            return this.GetAnnexValues<UserComment>(path).FirstOrDefault();
        }

        /// <summary>
        /// Determines whether [has user comment] [the specified path].
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns><c>true</c> if [has user comment] [the specified path]; otherwise, <c>false</c>.</returns>
        public bool HasUserComment(string path)
        {
            // Like HasEvent, this parses the path a second time as an SmsObjectId for the null
            // check.
            return GetUserComment(path) != DefaultUserComment && GetSmsObjectId(path) != null;
        }

        /// <summary>
        /// Gets the SMS object ids.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>IEnumerable{SmsObjectId}.</returns>
        public IEnumerable<SmsObjectId> GetSmsObjectIds(string path)
        {
            // GetAnnexValues is lazy, so the path is looked up and parsed each time the result is
            // enumerated.
            return this.GetAnnexValues<SmsObjectId>(path);
        }

        /// <summary>
        /// Gets the events.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>IEnumerable{SmsEvent}.</returns>
        public IEnumerable<SmsEvent> GetEvents(string path)
        {
            return this.GetAnnexValues<SmsEvent>(path);
        }

        /// <summary>
        /// Gets the user comments.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>IEnumerable{UserComment}.</returns>
        public IEnumerable<UserComment> GetUserComments(string path)
        {
            return this.GetAnnexValues<UserComment>(path);
        }

        /// <summary>
        /// Gets the recording entries.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>IEnumerable{RecordingEntry}.</returns>
        public IEnumerable<RecordingEntry> GetRecordingEntries(string path)
        {
            return this.GetAnnexValues<RecordingEntry>(path);
        }

        /// <summary>
        /// Tries to get SMS object identifier.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if a value was found; otherwise, <c>false</c>.</returns>
        public bool TryGetSmsObjectId(string path, out SmsObjectId value)
        {
            // Only the first match is parsed. A parse error in that element is thrown, not
            // reported as false.
            return this.GetAnnexValues<SmsObjectId>(path).TryGetFirst(out value);
        }

        /// <summary>
        /// Tries to get event.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if a value was found; otherwise, <c>false</c>.</returns>
        public bool TryGetEvent(string path, out SmsEvent value)
        {
            return this.GetAnnexValues<SmsEvent>(path).TryGetFirst(out value);
        }

        /// <summary>
        /// Tries to get user comment.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if a value was found; otherwise, <c>false</c>.</returns>
        public bool TryGetUserComment(string path, out UserComment value)
        {
            return this.GetAnnexValues<UserComment>(path).TryGetFirst(out value);
        }

        /// <summary>
        /// Tries to get recording entry.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if a value was found; otherwise, <c>false</c>.</returns>
        public bool TryGetRecordingEntry(string path, out RecordingEntry value)
        {
            return this.GetAnnexValues<RecordingEntry>(path).TryGetFirst(out value);
        }

        /// <summary>
        /// Tries to get roll call entry.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if a value was found; otherwise, <c>false</c>.</returns>
        public bool TryGetRollCallEntry(string path, out RollCallEntry value)
        {
            return this.GetAnnexValues<RollCallEntry>(path).TryGetFirst(out value);
        }


        /// <summary>
        /// Gets the annex value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path">The path.</param>
        /// <returns>T.</returns>
        public T GetAnnexValue<T>(string path)
        {
            // Returns the first value or default(T). For value types, a missing path cannot be
            // told apart from a stored default such as 0.
            return this.GetAnnexValues<T>(path).FirstOrDefault();
        }

        /// <summary>
        /// Gets the annex date.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="defaultDateValue"></param>
        /// <returns>DateTimeWithTimeZoneInfo.</returns>
        public DateTimeWithTimeZoneInfo GetDateTimeWithTimeZoneInfo(string path, DefaultDateValue defaultDateValue = DefaultDateValue.DefaultValue)
        {
            // DefaultValue and ThrowException both start from the current time. MinValue and
            // MaxValue replace it just below.
            var defaultValue = DateTimeWithTimeZoneInfo.Now;

            if (defaultDateValue == DefaultDateValue.MinValue)
            {
                defaultValue = DateTimeWithTimeZoneInfo.MinValue;
            }

            if (defaultDateValue == DefaultDateValue.MaxValue)
            {
                defaultValue = DateTimeWithTimeZoneInfo.MaxValue;
            }

            // The tree is never null after construction, so this guard is reached only if that
            // invariant is broken.
            if (this.xmlTree == null)
            {
                return defaultValue;
            }

            if (string.IsNullOrEmpty(path))
            {
                path = "*";
            }

            path = path.Replace(".", "/");
            if (this.xmlTree.Document != null && this.xmlTree.Document.FirstNode != null)
            {
                if (path.StartsWith("/"))
                {
                    path = path.Substring(1);
                }

                // Same path rooting as GetAnnexValues: "a.b" with root "annex" becomes
                // "/annex/a/b".
                var xpath = path == "*" ? "/" + path : this.ToRootedXPath(path);

                var nodes = this.xmlTree.Document.XPathSelectElements(xpath);

                foreach (var node in nodes)
                {
                    try
                    {
                        // Only the first matching element is tried.
                        // FromTransferStringWithException is used so that an unparsable date can
                        // be detected.
                        return DateTimeWithTimeZoneInfo.FromTransferStringWithException(node.Value);
                    }
                    catch (Exception)
                    {
                        if (defaultDateValue == DefaultDateValue.ThrowException)
                        {
                            throw;
                        }
                        // A bad date returns the chosen fallback, except in ThrowException mode,
                        // where the parse exception is rethrown above.
                        return defaultValue;
                    }
                }

                // Nothing matched the path. ThrowException raises an IOException, and any other
                // mode falls through to return the fallback.
                if (defaultDateValue == DefaultDateValue.ThrowException)
                {
                    throw new IOException(
                        string
                            .Format("Can't create DateTimeWithTimeZoneInfo - path {0} was not found in annex {1}.", path, AnnexXmlString));
                }
            }

            // Reached when the document is empty, and also after a non-throwing miss above, where
            // this test is false.
            if (defaultDateValue == DefaultDateValue.ThrowException)
            {
                throw new IOException(
                    string
                        .Format("Can't create DateTimeWithTimeZoneInfo - annex {0} was empty or invalid.", AnnexXmlString));
            }
            return defaultValue;
        }

        /// <summary>
        /// Works out if The given Annex has an annex value at a given path
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool HasAnnexValue<T>(string path)
        {
            // True when at least one element at the path yields a value. Parsing the first one can
            // still throw.
            T result;
            return GetAnnexValues<T>(path).TryGetFirst(out result);
        }

        /// <summary>
        /// Tries to get annex value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if a value was found; otherwise, <c>false</c>.</returns>
        public bool TryGetAnnexValue<T>(string path, out T value)
        {
            return GetAnnexValues<T>(path).TryGetFirst(out value);
        }

        /// <summary>
        /// Gets the annex values.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path">The path.</param>
        /// <returns>IEnumerable{T}.</returns>
        public IEnumerable<T> GetAnnexValues<T>(string path)
        {
            // An iterator: nothing below runs until the result is enumerated. The DateTime
            // ArgumentException and any parse errors therefore surface on the first MoveNext, not
            // at the call.
            if (this.xmlTree == null)
            {
                yield break;
            }

            // System.DateTime is refused unless the annex was created with allowDateTime.
            if (!this.allowDateTime && typeof(T) == typeof(DateTime))
            {
                throw new ArgumentException(
                    "DateTime is not a valid type for an annex ! Use DateTimeWithTimeZoneInfo instead.");
            }

            // An empty path reads the root element itself.
            if (string.IsNullOrEmpty(path))
            {
                path = "*";
            }

            path = path.Replace(".", "/");
            if (this.xmlTree.Document != null && this.xmlTree.Document.FirstNode != null)
            {
                if (path.StartsWith("/"))
                {
                    path = path.Substring(1);
                }

                var xpath = path == "*" ? "/" + path : this.ToRootedXPath(path);

                var nodes = this.xmlTree.Document.XPathSelectElements(xpath);

                // Primitive types, string and enums are read from an element's first text node.
                // Any other type T is dispatched by its exact type below, and a T with no branch
                // yields nothing.
                if (typeof(T).IsPrimitive || typeof(T) == typeof(string) || typeof(T).IsEnum)
                {
                    foreach (var node in nodes)
                    {
                        // Elements whose first node is not text (empty ones, or ones starting with
                        // a child element) give no value, except the empty string below.
                        if (node.FirstNode is XText)
                        {
                            if (typeof(T).IsEnum)
                            {
                                // Enum.Parse accepts member names and numbers. Text that is
                                // neither throws.
                                yield return (T)Enum.Parse(typeof(T), ((XText)node.FirstNode).Value.Trim());
                                continue;
                            }
                            // Invariant culture matches AddValue's output. Example: "1.5" reads as
                            // 1.5 for double, and "true" as true for bool.
                            yield return (T)Convert.ChangeType(((XText)node.FirstNode).Value.Trim(), typeof(T), CultureInfo.InvariantCulture);
                            continue;
                        }
                        // For string, an element without leading text still yields "", so every
                        // matched element produces one string.
                        if (typeof(T) == typeof(string))
                        {
                            // Empty Return 
                            yield return (T)Convert.ChangeType(string.Empty, typeof(T));
                        }
                    }
                }
                else
                {
                    // One value is produced per matched element, each parsed by the reader for T.
                    foreach (var node in nodes)
                    {
                        if (typeof(T) == typeof(SmsObjectId))
                        {
                            var returnValue = this.ParseSmsObjectId(node);
                            // The parsed object's type already equals T. Convert.ChangeType
                            // returns such an object unchanged, so this acts as a cast.
                            yield return (T)Convert.ChangeType(returnValue, typeof(T), CultureInfo.InvariantCulture);
                            continue;
                        }

                        if (typeof(T) == typeof(SmsEvent))
                        {
                            var returnValue = this.ParseEvent(node);
                            yield return (T)Convert.ChangeType(returnValue, typeof(T), CultureInfo.InvariantCulture);
                            continue;
                        }

                        if (typeof(T) == typeof(UserComment))
                        {
                            var returnValue = this.ParseUserComment(node);
                            yield return (T)Convert.ChangeType(returnValue, typeof(T), CultureInfo.InvariantCulture);
                            continue;
                        }

                        if (typeof(T) == typeof(RecordingEntry))
                        {
                            var returnValue = this.ParseRecordingEntry(node);
                            yield return (T)Convert.ChangeType(returnValue, typeof(T), CultureInfo.InvariantCulture);
                            continue;
                        }
                        if (typeof(T) == typeof(RecordingDetail))
                        {
                            var returnValue = this.ParseRecordingDetail(node);
                            yield return (T)Convert.ChangeType(returnValue, typeof(T), CultureInfo.InvariantCulture);
                            continue;
                        }
                        if (typeof(T) == typeof(RollCallEntry))
                        {
                            var returnValue = this.ParseRollCallEntry(node);
                            yield return (T)Convert.ChangeType(returnValue, typeof(T), CultureInfo.InvariantCulture);
                            continue;
                        }
                        // Reads the whole text of the element, which AddValue wrote with
                        // ToTransferString.
                        if (typeof(T) == typeof(DateTimeWithTimeZoneInfo))
                        {
                            var returnValue = DateTimeWithTimeZoneInfo.FromTransferString(node.Value);
                            yield return (T)(object)returnValue;
                            continue;
                        }
                        if (typeof(T) == typeof(DateTimeWithTimeZoneInfo?))
                        {
                            var returnValue = DateTimeWithTimeZoneInfo.FromTransferString(node.Value);
                            yield return (T)(object)returnValue;
                            continue;
                        }
                        if (typeof(T) == typeof(DateTime))
                        {
                            // Reached only with allowDateTime. "s" is the sortable format AddValue
                            // writes, so ParseExact expects exactly that shape.
                            yield return (T)(object)DateTime.ParseExact(node.Value, "s", CultureInfo.InvariantCulture);
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the annex value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value"></param>
        /// <returns>Always <c>true</c>.</returns>
        public bool SetAnnexValue<T>(string key, T value)
        {
            this.RemoveAnnexPath(key);
            this.AddValue(key, value);
            return true;
        }

        /// <summary>
        /// Determines whether [is generic enumerable] [the specified type].
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="genericEnumType">Type of the generic enum.</param>
        /// <returns><c>true</c> if [is generic enumerable] [the specified type]; otherwise, <c>false</c>.</returns>
        private static bool IsGenericEnumerable(Type type, out Type genericEnumType)
        {
            // Uses the first generic argument as the item type. List<SmsObjectId> gives
            // SmsObjectId. Dictionary<string, int> and Nullable<int> fail the IEnumerable check,
            // so they are not sequences.
            if (type.IsGenericType)
            {
                // string is not a generic type, so it is never split into characters and is
                // handled as a single value.
                genericEnumType = type.GetGenericArguments()[0];
                if (typeof(IEnumerable<>).MakeGenericType(new[] { genericEnumType }).IsAssignableFrom(type))
                {
                    return true;
                }
            }
            genericEnumType = null;
            return false;
        }

        /// <summary>
        /// Adds the value.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        /// <returns>Annex.</returns>
        /// <exception cref="System.ArgumentException">DateTime is not allowed, or the value type or array element type is not supported.</exception>
        public Annex AddValue(string path, object value)
        {
            // A null value, or a missing tree, returns without changes. The method returns this,
            // so calls can be chained.
            if (value == null || this.xmlTree == null || this.xmlTree.Document == null)
            {
                return this;
            }

            // Checked before any conversion, so the tree is untouched when this throws.
            if (!this.allowDateTime && value is DateTime)
            {
                throw new ArgumentException("DateTime is not a valid type for an annex ! Use DateTimeWithTimeZoneInfo instead.");
            }

            if (string.IsNullOrEmpty(path))
            {
                path = "*";
            }

            path = path.Replace(".", "/");

            Type genericEnum = null;

            // Arrays and generic sequences write one element per item. Any other value is written
            // as a single element.
            var isArray = value.GetType().IsArray;
            var isGenericEnumerable = IsGenericEnumerable(value.GetType(), out genericEnum);

            // The flattened cache is dropped because the tree is about to change.
            this.tagValues = null;
            // Elements are built with the System.Xml API (CreateElement, AppendChild,
            // SelectSingleNode), so the tree is edited as an XmlDocument and converted back when
            // done.
            var doc = this.xmlTree.ToXmlDocument();
            if (isArray || isGenericEnumerable)
            {
                // For generic sequences, the item type comes from IsGenericEnumerable, and for
                // arrays from the element type. That type, not each item's runtime type, selects
                // the writer.
                var type = isGenericEnumerable ? genericEnum : value.GetType().GetElementType();

                // Primitive and string items each become a text element at the same path.
                // ["1","2"] at "ids" yields <ids>1</ids><ids>2</ids>.
                if (type.IsPrimitive || type.Equals(typeof(string)))
                {
                    foreach (var element in ((IEnumerable)value))
                    {
                        var contentElement = this.GetContentElement(path, doc);
                        // Booleans are lowered to "true"/"false". Other values use invariant
                        // culture, so 1.5 is written as "1.5" in every locale.
                        contentElement.AppendChild(doc.CreateTextNode(element is bool ? element.ToString().ToLower() : Convert.ToString(element, CultureInfo.InvariantCulture)));
                        // The tree is refreshed after each item, because GetContentElement checks
                        // xmlTree for an existing path. Without the refresh, every item after the
                        // first would be put into the first element instead of into a new sibling.
                        this.xmlTree = doc.ToXDocument();
                        doc = this.xmlTree.ToXmlDocument();
                    }
                }
                else if (type == typeof(SmsObjectId))
                {
                    foreach (var element in ((IEnumerable)value))
                    {
                        var contentElement = this.GetContentElement(path, doc);
                        AddSmsObjectId(doc, contentElement, (SmsObjectId)element);
                        this.xmlTree = doc.ToXDocument();
                        doc = this.xmlTree.ToXmlDocument();
                    }
                }
                else if (type == typeof(SmsEvent))
                {
                    foreach (var element in ((IEnumerable)value))
                    {
                        var contentElement = this.GetContentElement(path, doc);
                        AddEvent(doc, contentElement, (SmsEvent)element);
                        this.xmlTree = doc.ToXDocument();
                        doc = this.xmlTree.ToXmlDocument();
                    }
                }

                else if (type == typeof(UserComment))
                {
                    foreach (var element in ((IEnumerable)value))
                    {
                        var contentElement = this.GetContentElement(path, doc);
                        AddUserComment(doc, contentElement, (UserComment)element);
                        this.xmlTree = doc.ToXDocument();
                        doc = this.xmlTree.ToXmlDocument();
                    }
                }
                else if (type == typeof(RecordingEntry))
                {
                    foreach (var element in ((IEnumerable)value))
                    {
                        var contentElement = this.GetContentElement(path, doc);
                        AddRecordingEntry(doc, contentElement, (RecordingEntry)element);
                        this.xmlTree = doc.ToXDocument();
                        doc = this.xmlTree.ToXmlDocument();
                    }
                }
                else if (type == typeof(RecordingDetail))
                {
                    foreach (var element in ((IEnumerable)value))
                    {
                        var contentElement = this.GetContentElement(path, doc);
                        AddRecordingDetail(doc, contentElement, (RecordingDetail)element);
                        this.xmlTree = doc.ToXDocument();
                        doc = this.xmlTree.ToXmlDocument();
                    }
                }
                else if (type == typeof(RollCallEntry))
                {
                    foreach (var element in ((IEnumerable)value))
                    {
                        var contentElement = this.GetContentElement(path, doc);
                        AddRollCallEntry(doc, contentElement, (RollCallEntry)element);
                        this.xmlTree = doc.ToXDocument();
                        doc = this.xmlTree.ToXmlDocument();
                    }
                }
                else if (type.IsSerializable)
                {
                    // Types of other kinds are accepted if they are marked serializable. One
                    // XmlSerializer with an empty default namespace is reused for every item.
                    var xs = new XmlSerializer(type, string.Empty);
                    foreach (var element in ((IEnumerable)value))
                    {
                        var contentElement = this.GetContentElement(path, doc);
                        SerializeElement(contentElement, xs, element);
                        this.xmlTree = doc.ToXDocument();
                        doc = this.xmlTree.ToXmlDocument();
                    }
                }
                else
                {
                    // Reached for item types this method does not handle. Nothing from this
                    // sequence has been written yet.
                    throw new ArgumentException(type.FullName + " is not a valid array type !");
                }
            }
            else
            {
                // Creates the target element (or a new sibling when the path exists) before the
                // type is checked.
                var contentElement = this.GetContentElement(path, doc);
                // Scalars become text. DateTimeWithTimeZoneInfo is written with ToTransferString.
                // The SMS types go through their Add* writers, and DateTime, when allowed, with
                // the "s" format. Any other type, including decimal and Guid, which are not
                // primitive, ends in ArgumentException.
                if (value.GetType().IsPrimitive || value.GetType().IsEnum || value.GetType().Equals(typeof(string)) || value is DateTimeWithTimeZoneInfo)
                {
                    if (value is DateTimeWithTimeZoneInfo)
                    {
                        contentElement.AppendChild(doc.CreateTextNode(((DateTimeWithTimeZoneInfo)value).ToTransferString()));
                    }
                    else
                    {
                        // Same text rules as for sequence items: lower-case booleans and
                        // invariant-culture numbers. Enums are written through Convert.ToString.
                        contentElement.AppendChild(doc.CreateTextNode(value is bool ? value.ToString().ToLower() : Convert.ToString(value, CultureInfo.InvariantCulture)));
                    }
                }
                else if (value is SmsObjectId) AddSmsObjectId(doc, contentElement, (SmsObjectId)value);
                else if (value is SmsEvent) AddEvent(doc, contentElement, (SmsEvent)value);
                else if (value is UserComment) AddUserComment(doc, contentElement, (UserComment)value);
                else if (value is RecordingEntry) AddRecordingEntry(doc, contentElement, (RecordingEntry)value);
                else if (value is RecordingDetail) AddRecordingDetail(doc, contentElement, (RecordingDetail)value);
                else if (value is RollCallEntry) AddRollCallEntry(doc, contentElement, (RollCallEntry)value);
                else if (this.allowDateTime && value is DateTime) contentElement.AppendChild(doc.CreateTextNode(((DateTime)value).ToString("s")));
                else throw new ArgumentException(value.GetType().FullName + " is not a valid type !");
            }

            // The edited XmlDocument becomes the new tree, and later reads go through this
            // converted copy.
            this.xmlTree = doc.ToXDocument();
            return this;
        }

        /// <summary>
        /// Serializes one object and copies the members inside its root element into
        /// contentElement. The serializer's own root is dropped, so for a class with field X=1 only
        /// &lt;X&gt;1&lt;/X&gt; is appended.
        /// </summary>
        private static void SerializeElement(XmlElement contentElement, XmlSerializer xmlSerializer, object element)
        {
            var nav = contentElement.CreateNavigator();
            // The writer from the navigator appends to contentElement. Its nodes are committed to
            // the document when it is disposed at the end of this block.
            using (var writer = nav.AppendChild())
            {
                using (var serializationOutputStream = new MemoryStream())
                {
                    // No declaration and empty namespaces keep the output to plain elements that
                    // can be copied node by node.
                    using (var xmlTextWriter = XmlWriter.Create(serializationOutputStream, new XmlWriterSettings { OmitXmlDeclaration = true, Encoding = new System.Text.UTF8Encoding() }))
                    {
                        xmlSerializer
                            .Serialize(
                                xmlTextWriter,
                                element,
                                new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty }));
                        // Closing the writer flushes all serialized bytes into the stream before
                        // it is rewound and read.
                        xmlTextWriter.Close();
                    }

                    // How to convert a Stream into an XmlReader?
                    // http://stackoverflow.com/questions/812333/how-to-convert-a-stream-into-an-xmlreader
                    serializationOutputStream.Position = 0;

                    using (var xre = XmlReader.Create(serializationOutputStream))
                    {
                        // Steps past the serializer's root start tag, so only its content is
                        // copied.
                        xre.ReadStartElement();
                        while (xre.NodeType != XmlNodeType.EndElement && !xre.EOF)
                        {
                            // WriteNode copies the current node and moves the reader past it, so
                            // the loop ends at the root's end tag or at end of input.
                            writer.WriteNode(xre, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the SMS object identifier.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        public void AddSmsObjectId(string path, SmsObjectId value)
        {
            // Same as AddValue. A second call with the same path adds a sibling instead of
            // replacing the first.
            this.AddValue(path, value);
        }

        /// <summary>
        /// Adds the SMS object ids.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="values">The values.</param>
        public void AddSmsObjectIds(string path, IEnumerable<SmsObjectId> values)
        {
            // The sequence is passed as one value. Arrays and List<SmsObjectId> are handled as
            // sequences. A runtime type whose first generic argument is not SmsObjectId falls to
            // the single-value branch and is rejected.
            this.AddValue(path, values);
        }

        /// <summary>
        /// Adds the event.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        public void AddEvent(string path, SmsEvent value)
        {
            this.AddValue(path, value);
        }

        /// <summary>
        /// Adds the events.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="values">The values.</param>
        public void AddEvents(string path, IEnumerable<SmsEvent> values)
        {
            // Each event is added separately, so any sequence works. values must not be null here,
            // unlike in the guarded methods below.
            foreach (var value in values)
            {
                this.AddValue(path, value);
            }
        }

        /// <summary>
        /// Adds the user comment.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        public void AddUserComment(string path, UserComment value)
        {
            this.AddValue(path, value);
        }

        /// <summary>
        /// Adds the user comments.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="values">The values.</param>
        public void AddUserComments(string path, IEnumerable<UserComment> values)
        {
            foreach (var value in values)
            {
                this.AddValue(path, value);
            }
        }


        /// <summary>
        /// Adds the recording entry.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        public void AddRecordingEntry(string path, RecordingEntry value)
        {
            this.AddValue(path, value);
        }

        /// <summary>
        /// Adds the recording entries.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="values">The values.</param>
        public void AddRecordingEntries(string path, IEnumerable<RecordingEntry> values)
        {
            // A null sequence adds nothing. Each entry is a separate AddValue, with its own
            // document round trip and its own sibling element.
            if (values != null)
            {
                foreach (var entry in values)
                {
                    this.AddValue(path, entry);
                }
            }
        }


        /// <summary>
        /// Adds the recording details.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="values">The values.</param>
        public void AddRecordingDetails(string path, IEnumerable<RecordingDetail> values)
        {
            if (values != null)
            {
                foreach (var detail in values)
                {
                    this.AddValue(path, detail);
                }
            }
        }

        /// <summary>
        /// Adds the roll call entries.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="values">The values.</param>
        public void AddRollCallEntries(string path, IEnumerable<RollCallEntry> values)
        {
            if (values != null)
            {
                foreach (var entry in values)
                {
                    this.AddValue(path, entry);
                }
            }
        }

        /// <summary>
        /// Adds the roll call entry.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        public void AddRollCallEntry(string path, RollCallEntry value)
        {
            this.AddValue(path, value);
        }

        /// <summary>
        /// Removes the annex path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns><c>true</c> if elements were removed; otherwise, <c>false</c>.</returns>
        public bool RemoveAnnexPath(string path)
        {
            // Returns false when nothing matched, leaving tagValues untouched.
            if (this.xmlTree == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(path))
            {
                path = "*";
            }

            path = path.Replace(".", "/");

            if (xmlTree.Document != null && xmlTree.Document.FirstNode != null)
            {
                // Leading slashes are dropped before rooting, so "/x" and "x" remove the same
                // elements. "annex" maps to "/annex" and removes the root element itself.
                path = path.TrimStart('/');
                var xpath = this.ToRootedXPath(path);
                var elements = xmlTree.Document.XPathSelectElements(xpath);
                if (elements.Any())
                {
                    // Every matching element is removed, not only the first.
                    elements.Remove();
                    this.tagValues = null;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the annex.
        /// </summary>
        /// <returns>Annex.</returns>
        public Annex CopyAnnex()
        {
            // Copies by writing out and parsing again. The new annex takes its root name from the
            // XML, so the "annex" argument only matters when the string is empty.
            var xmlString = this.ToXmlString();
            return new Annex(xmlString, "annex", this.allowDateTime);
        }


        /// <summary>
        /// To the XML string.
        /// </summary>
        /// <returns>System.String.</returns>
        public string ToXmlString()
        {
            return this.AnnexXmlString;
        }

        /// <summary>
        /// Froms the XML string.
        /// </summary>
        /// <param name="xmlValue">The XML value.</param>
        /// <param name="allowDateTime">if set to <c>true</c> [allow date time].</param>
        /// <returns>Annex.</returns>
        public static Annex FromXmlString(string xmlValue, bool allowDateTime = false)
        {
            // Null or empty input gives a new annex with root "annex". Invalid XML throws
            // ArgumentException.
            return new Annex(xmlValue, "annex", allowDateTime);
        }

        /// <summary>
        /// Creates the Annex.
        /// </summary>
        /// <param name="rootXmlTagname">The root XML tagname.</param>
        /// <param name="allowDateTime">if set to <c>true</c> [allow date time].</param>
        /// <returns>Annex.</returns>
        public static Annex Create(string rootXmlTagname, bool allowDateTime = false)
        {
            // The new annex holds just the root element, which gets an empty text node from the
            // constructor's AddValue.
            return new Annex(string.Empty, rootXmlTagname, allowDateTime);
        }

        /// <summary>
        /// Froms the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="rootXmlTagname">The root XML tagname.</param>
        /// <returns>Annex.</returns>
        public static Annex FromValues(Dictionary<string, object> values, string rootXmlTagname = "annex")
        {
            // allowDateTime is false here, so a DateTime in the dictionary throws
            // ArgumentException.
            var returnValue = Create(rootXmlTagname);
            if (values != null)
            {
                foreach (var key in values.Keys)
                {
                    // Null values are skipped by AddValue. Each key is a path, so dotted keys
                    // create nested elements.
                    returnValue.AddValue(key, values[key]);
                }
            }

            return returnValue;
        }


        /// <summary>
        /// Determines whether this annex contains the values of the other annex.
        /// </summary>
        /// <param name="otherAnnex">The other annex.</param>
        /// <returns><c>true</c> if all values are contained; otherwise, <c>false</c>.</returns>
        public bool ContainsAnnex(string otherAnnex)
        {
            // The string is parsed with FromXmlString, so invalid XML throws instead of returning
            // false.
            return this.ContainsAnnex(FromXmlString(otherAnnex));
        }

        /// <summary>
        /// Determines whether this annex contains the values of the other annex.
        /// </summary>
        /// <param name="otherAnnex">The other annex.</param>
        /// <returns><c>true</c> if all values are contained; otherwise, <c>false</c>.</returns>
        public bool ContainsAnnex(Annex otherAnnex)
        {
            // Root names must match exactly, with case counting.
            if (this.RootName != otherAnnex.RootName)
            {
                return false;
            }

            // Only elements that start with text are compared. Structure and attributes of the
            // other annex are not checked.
            foreach (var otherValue in otherAnnex.GetAllValues<string>())
            {
                // Looks up the same path in this annex. A path that does not exist here makes the
                // result false.
                var relevantValues = this.GetAnnexValues<string>(otherValue.FullPath).ToList();
                if (relevantValues.IsEmpty())
                {
                    return false;
                }
                // Each of the other annex's values must appear at least once here, and duplicates
                // are not counted. Against <a>1</a><a>2</a>, the other annex <a>2</a> passes but
                // <a>3</a> fails.
                if (otherValue.Value.Any(value => !relevantValues.Contains(value)))
                {
                    return false;
                }
            }

            // Also true when the other annex has no text-bearing elements.
            return true;
        }
    }
}
