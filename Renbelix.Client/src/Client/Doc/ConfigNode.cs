using System;
using Renbelix.Core;
using Renbelix.Res;
using Renbelix.Util;

namespace Renbelix.Client.Doc {
    /// <summary>
    /// An UI node that represents unscoped persistent configurations that applies
    /// at the core-level.
    /// </summary>
    
    public class ConfigNode : ENode {

        private ExplicitCommitConfig config;
        /// <summary>
        /// Tracks the active set name. The ParameterSet setter keeps it in step with the config's
        /// base property name.
        /// </summary>
        private string paramSet = "Global";

        public ConfigNode(ENode parent, string name) : base(parent, name) {
            this.config = new ExplicitCommitConfig();
            // Goes through the setter on purpose: null becomes "Global", and
            // config.BasePropertyName is set to "ConfigNode.Global.". The field initializer alone
            // would leave the base name unset.
            this.ParameterSet = null;
        }

        public string ParameterSet {
            get {
                return this.paramSet;
            }
            set {
                // A null or empty set name becomes "Global". A name such as "Wizard" gives the
                // base "ConfigNode.Wizard.".
                if ((null == value) || (value.Length == 0)) {
                    value = "Global";
                }
                this.paramSet = value;
                // Gets and sets made after a change use keys under the new prefix.
                this.config.BasePropertyName = string.Format("ConfigNode.{0}.", value);
                Tracer.FormatIf(Tracer.WIZARD, "ConfigNode.ParameterSet={0}, using base property name = {1}",
                    this.paramSet, this.config.BasePropertyName);
            }
        }

        public void CommitToStore() {
            this.config.CommitChanges();
        }

        public ExplicitCommitConfig Config {
            get {
                return this.config;
            }
        }

        public bool EasySharingFolderCreateFlag {
            get {
                // Defaults to true. bool.Parse throws if the stored text is anything other than
                // true or false, in any letter case.
                return bool.Parse(this.config.Get("EasySharingFolderCreateFlag", bool.TrueString));
            }
            set {
                // bool.ToString writes "True" or "False", which bool.Parse in the getter reads
                // back.
                this.config.Set("EasySharingFolderCreateFlag", value.ToString());
            }
        }

        public string LicenseKey {
            get {
                return this.config.Get("LicenseKey");
            }
            set {
                this.config.Set("LicenseKey", value);
            }
        }

        public string RenbelixSetupRenbelixName {
            get {
                return this.Config.Get("RenbelixSetupRenbelixName");
            }
            set {
                this.Config.Set("RenbelixSetupRenbelixName", value);
            }
        }

        public string SharingSetupComputerName {
            get {
                // Falls back to the machine name while no value is stored.
                return this.config.Get("SharingSetupComputerName", Environment.MachineName);
            }
            set {
                this.config.Set("SharingSetupComputerName", value);
            }
        }

        public string SharingSetupUserName {
            get {
                return this.config.Get("SharingSetupUserName", Environment.UserName);
            }
            set {
                this.config.Set("SharingSetupUserName", value);
            }
        }

        public string WebAccountEmail {
            get {
                // When unset, falls back to the engine registry value "EmailAddress", or to an
                // empty string. The fallback is read on every get, even when a value is stored.
                return this.config.Get("WebAccountEmail", Engine.GetEngine().Config.GetReg("EmailAddress", string.Empty));
            }
            set {
                this.config.Set("WebAccountEmail", value);
            }
        }

        public RecommendedBackupsManagerNode RecommendedBackups {
            get {
                // Created on first read and stored through the setter, so later reads return the
                // same instance.
                if (null == this["RecommendedBackups"]) {
                    RecommendedBackups = new RecommendedBackupsManagerNode(this, Resources.GetString("RecommendedBackupsNode.Name"));
                }
                return this["RecommendedBackups"] as RecommendedBackupsManagerNode;
            }
            set {
                this["RecommendedBackups"] = value;
            }
        }

        #region Wizard-persisted States

        public bool WizardCompleted {
            get {
                return bool.Parse(this.Config.Get("WizardCompleted", bool.FalseString));
            }
            set {
                this.Config.Set("WizardCompleted", value.ToString());
                // Also written to the registry under the full prefixed key, for example
                // "ConfigNode.Global.WizardCompleted".
                Engine.GetEngine().Config.SetReg(this.config.BasePropertyName + "WizardCompleted", value);
            }
        }

        public bool WizardCancelled {
            get {
                return bool.Parse(this.Config.Get("WizardCancelled", bool.FalseString));
            }
            set {
                this.Config.Set("WizardCancelled", value.ToString());
            }
        }

        public bool WizardShown {
            get {
                return bool.Parse(this.Config.Get("WizardShown", bool.FalseString));
            }
            set {
                this.Config.Set("WizardShown", value.ToString());
            }
        }
        #endregion
    }
}
