/*
 * Lists the shares the user can work with, taken from the explore node's children. It listens to
 * the explore node's roster add and delete events and passes each added share through a filter
 * based on type and permission. DoUpdateShares reconciles the full list. It runs from the
 * constructor and from Update, which refreshes the explore node and then schedules a reconcile
 * with a delay argument of 750. Detach removes both event handlers and detaches every child share.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;

using Renbelix.Core;
using Renbelix.Core.Sharing;
using Renbelix.Protocol;
using Renbelix.Res;

namespace Renbelix.Client.Doc
{
	public class SharingNode : ENode
	{
		private ExploreNode exploreNode;

		public SharingNode(ENode parent, ExploreNode exploreNode) : base(parent, Resources.GetString("SharingNode.Name"))
		{
			this.IconIndex = Resources.ShellImages.ForSpecial("sharing");
			this.exploreNode = exploreNode;

			this.exploreNode.RosterAdd += new RosterHandler(exploreNode_RosterAdd);
			this.exploreNode.RosterDelete += new RosterHandler(exploreNode_RosterDelete);

			this.DoUpdateShares();
		}

		public void PostShare(string grantingShareId, ShareInfo share)
		{
			try
			{
				Tracer.TraceIf(Tracer.SHARING, "Posting share: ", share);
				// grantingShareId is passed along with the share. Failures are reported, not
				// thrown.
				this.Session.PostShare(grantingShareId, share);
			}
			catch(Exception e)
			{
				Engine.GetEngine().UnexpectedException(e);
			}
		}

		public void DeleteShare(ShareNode share, string password)
		{
			// The server delete comes first, then the local node is removed whatever the outcome
			// of the server call.
			share.Delete(password);
			this.RemoveChild(share);
		}
	
		public override void Update()
		{
			this.ExploreNode.Update();
			Invoker.Invoke(new Invoker.V(this.DoUpdateShares), 750);
		}
		
		public override void Detach()
		{
			this.exploreNode.RosterDelete -= new RosterHandler(exploreNode_RosterDelete);
			this.exploreNode.RosterAdd -= new RosterHandler(exploreNode_RosterAdd);

			foreach (ENode child in this.Children)
			{
				ShareNode shareChild = (ShareNode)child;
				shareChild.Detach();
			}
		}

		public FileSharing Sharing
		{
			get { return this.ExploreNode.Sharing; }
		}

		public ExploreNode ExploreNode
		{
			get { return this.exploreNode; }
		}

		private void exploreNode_RosterAdd(ENode node, ENode child)
		{
			ShareNode shareChild = child as ShareNode;

			// Restore, Read and Backup shares are skipped. ReadWrite shares are always added. Any
			// other type, such as All, is added only when the local client and user may write.
			// Accepted shares get this node as their parent node before they are added.
			switch (shareChild.ShareType)
			{
				case ShareType.Restore:
				case ShareType.Read:
				case ShareType.Backup: // these are never listed in the interface.
					return;

				case ShareType.ReadWrite:
					shareChild.parentNode = this;
					this.AddChild(shareChild);
					return;

				default:
					if (shareChild.Allowed(SharePermission.Write, RootNode.Of(this).RenbelixNode.LocalClientID, RootNode.Of(this).RenbelixNode.LocalUserID))
					{
						shareChild.parentNode = this;
						this.AddChild(shareChild);
					}
					return;
			}
		}

		private void exploreNode_RosterDelete(ENode node, ENode child)
		{
			this.RemoveChild(child);
		}

		/// <summary>
		/// The explore node's children are copied first, so the comparisons use a fixed snapshot.
		/// Shares missing here, matched by Name, go through the add filter, and children absent
		/// from the snapshot are removed. Errors are reported, and OnEndUpdate still runs
		/// afterwards.
		/// </summary>
		private void DoUpdateShares()
		{
			this.OnBeginUpdate();

			try
			{
				ArrayList tree = new ArrayList(this.ExploreNode.Children);

				foreach (ShareNode shareNode in tree)
				{
					// A share that is already listed under its name is neither filtered again nor
					// replaced.
					if (this.children[shareNode.Name] == null)
					{
						this.exploreNode_RosterAdd(this.ExploreNode, shareNode);
					}
				}

				foreach (ENode treeChild in this.Children)
				{
					ShareNode shareNode = (ShareNode)treeChild;

					if (tree.Contains(shareNode) == false)
					{
						this.exploreNode_RosterDelete(this.ExploreNode, shareNode);
					}
				}
			}
			catch(Exception e)
			{
				Engine.GetEngine().UnexpectedException(e);
			}

			this.OnEndUpdate();
		}
	}
}
