/*
 * Loads alert class definitions from the "AlertClasses.xml" resource into a table keyed by class
 * ID when the node is built. It sends posted, asserted and released alerts to the service's Alerts
 * entity. Lookups fall back to the "Alerts.UnknownAlert" class. The construction time is kept so
 * that alerts stamped before it can be told apart from newer ones. One call can set the
 * suppression flag on every loaded class.
 */
using System;
using System.Collections;
using System.Xml;
using Renbelix.Core;
using Renbelix.Core.Eventing;
using static Renbelix.Core.Invoker;
using Renbelix.Core.Notification;
using Renbelix.Protocol;
using Renbelix.Res;
using Renbelix.Util;

namespace Renbelix.Client.Doc {
    /// <summary>
    /// A node containing alerts.
    /// </summary>
    public class AlertsNode : ENode {

        /// <summary>
        /// Maps ClassID to AlertClass. If two XML elements share an ID, the later one replaces the
        /// earlier.
        /// </summary>
        private readonly Hashtable alertClasses;
        /// <summary>
        /// Set once at the end of InitAlertClasses. LookupAlertClass returns it for IDs that have
        /// no entry.
        /// </summary>
        private AlertClass defaultClass = null;

        private readonly Alerts alerts;

        /// <summary>
        /// Local time taken at construction. AlertShown compares alert timestamps against it.
        /// </summary>
        private DateTime tStartup;

        public AlertsNode(ENode parent, ServiceNode service) : base(parent, "AlertsNode") {
            tStartup = DateTime.Now;
            this.alertClasses = new Hashtable();
            // The cast expects the service to return an Alerts instance under the name "Alerts".
            // PostAlert calls only reach the alerts through this instance.
            this.alerts = (Alerts) service.GetServiceEntity("Alerts");
            InitAlertClasses();
        }

        public AlertClass[] AlertClasses {
            get {
                // Builds a new array on each call, so callers can change it without touching the
                // table. Hashtable gives no fixed order for the values.
                AlertClass[] acs = new AlertClass[this.alertClasses.Values.Count];
                this.alertClasses.Values.CopyTo(acs, 0);
                return acs;
            }
        }

        public SortedList AlertClassesSorted {
            get {
                // Copies the table into a new list sorted by class ID on every call.
                return new SortedList(this.alertClasses);
            }
        }

        public void PostAlert(AlertInfo info) {
            this.alerts.PostAlert(info);
        }

        public void PostAlert(string classID, params object[] args) {
            // Uses the AlertInfo constructor without an explicit type. The assert and release
            // variants below pass one explicitly.
            PostAlert(new AlertInfo(classID, args));
        }

        public void AssertAlert(string classID, params object[] args) {
            AlertInfo info = new AlertInfo(classID, AlertType.Assert, args);
            this.alerts.PostAlert(info);
        }

        public void ReleaseAlert(string classID) {
            // A release carries only the class ID and no arguments.
            AlertInfo info = new AlertInfo(classID, AlertType.Release);
            this.alerts.PostAlert(info);
        }

        public AlertClass LookupAlertClass(string id) {
            AlertClass ac = null;
            // A null ID skips the table, because the Hashtable indexer throws on a null key. Null
            // then falls through to the default.
            if (null != id) {
                ac = (AlertClass) this.alertClasses[id];
            }
            if (null != ac) {
                return ac;
            }
            // Covers both a null ID and an unknown one. For example, "Foo.Bar" with no loaded
            // entry returns the Alerts.UnknownAlert class.
            return this.defaultClass;
        }

        public bool IsBalloonAlert(string id) {
            return LookupAlertClass(id).IsBalloon;
        }

        /// <summary>
        /// Used as a UI convenience to suppress alert updates in the UI en-masse
        /// </summary>
        /// <param name="suppress">true to suppress, false to allow</param>
        public void SetAllAlertsSuppression(bool suppress) {
            // Setting a flag on each class leaves the key set unchanged, so enumerating the keys
            // during the loop is fine. Each class has its own try, so one failure does not stop
            // the rest.
            foreach (string id in this.alertClasses.Keys) {
                try {
                    AlertClass ac = (AlertClass) this.alertClasses[id];
                    ac.IsIDSuppressed = suppress;
                    Tracer.FormatIf(Tracer.ALERTS, "Alert '{0}' suppression == {1}", id, suppress);
                }
                catch (Exception ex) {
                    Engine.GetEngine().UnexpectedException(ex);
                }
            }
        }

        /// <summary>
        /// Computes whether or not the alert is new to us since we started
        /// up.  We don't want to flood out users with bubbles about all the
        /// alerts on the server, just the new ones, so we use this to ignore
        /// old ones.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool AlertShown(AlertInfo info) {
            // Returns true only when the alert is stamped earlier than construction. An alert
            // stamped one minute before the node was built gives true; one stamped after gives
            // false.
            return info.Timestamp < this.tStartup;
        }

        private void InitAlertClasses() {
            try {
                this.alertClasses.Clear();
                string resource = "AlertClasses.xml";
                XmlDocument document = Resources.GetXml(resource);
                XmlNodeList list = document.SelectNodes("/Data/Alert");
                foreach (XmlNode xn in list) {
                    try {
                        // Tracing has its own empty catch, so a trace failure cannot skip loading
                        // the element.
                        Tracer.FormatIf(Tracer.GUI, "Read alert '{1}' from '{0}'", resource, xn.OuterXml);
                    }
                    catch (Exception) {
                    }

                    XmlElement xel = (XmlElement) xn;
                    try {
                        // Only an XmlException from the AlertClass constructor skips just this
                        // element. Any other exception reaches the outer catch and stops loading
                        // the elements that remain.
                        AlertClass ac = new AlertClass(xel);
                        this.alertClasses[ac.ClassID] = ac;
                    }
                    catch (XmlException xmle) {
                        try {
                            // The warning names the element's id attribute, or "unknown-id" when
                            // the attribute is absent.
                            Engine.ReportException(xmle, ExceptionSeverity.Warning,
                                string.Format("Malformed XML element id='{1}' in file '{0}'",
                                    resource, GenUtil.GetAttributeFromElementWithDefault(xel, "id", "unknown-id")));
                        }
                        catch (Exception) {
                            Engine.BenignException(xmle, "Trying to trace a mal-formed xml element...");
                        }
                    }
                }
                // At construction defaultClass is still null, so this returns only an entry loaded
                // with exactly this ID. If none was loaded, the next line throws and the outer
                // catch reports it.
                this.defaultClass = LookupAlertClass("Alerts.UnknownAlert");
                this.defaultClass.IsDefaultClass = true;
            }
            catch (Exception ex) {
                Engine.GetEngine().UnexpectedException(ex);
            }
        }
    }
}
