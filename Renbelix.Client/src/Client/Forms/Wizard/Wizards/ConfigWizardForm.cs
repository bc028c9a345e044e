using System;

using Renbelix.Client.Forms.Wizard.Panels;

namespace Renbelix.Client.Forms.Wizard.Wizards
{
	/// <summary>
	/// The wizard that sets up the client for an appliance: easy sharing, then the restore password.
	/// Finishing or cancelling it marks it completed for this appliance, so attaching the
	/// appliance's panel does not open it again; the panel's wizard command still can.
	/// </summary>
	public class ConfigWizardForm : WizardForm
	{
		private RestorePasswordPanel restorePasswordPanel;

		/// <summary>
		/// The panel whose password the appliance's panel applies once the wizard completes.
		/// </summary>
		public RestorePasswordPanel RestorePasswordPanel
		{
			get { return restorePasswordPanel; }
		}

		protected override void LoadPanels()
		{
			AddWizardPanel(new EasySharingPanel());
			restorePasswordPanel = new RestorePasswordPanel();
			AddWizardPanel(restorePasswordPanel);
		}

		/// <summary>
		/// Both steps complete themselves as they are entered, before the wizard has a current
		/// step; Initialize updates the controls once the first step shows.
		/// </summary>
		protected override void UpdateControlStates()
		{
			if (currentPanel != null)
				base.UpdateControlStates();
		}

		/// <summary>
		/// The base commits the settings to the store before it raises ApplySettings.
		/// </summary>
		protected override void OnWizardComplete()
		{
			configNode.WizardCompleted = true;
			base.OnWizardComplete();
		}

		protected override bool OnUserCancel()
		{
			configNode.WizardCancelled = true;
			configNode.WizardCompleted = true;
			configNode.CommitToStore();
			return true;
		}
	}
}
