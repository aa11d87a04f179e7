/*
 * Hosts the roof tools in an AutoCAD palette panel, where each button starts a roof, slope, vault,
 * wall-extension, envelope or section-based roof command against the active drawing. Initialize
 * must run after construction, because it builds the levels and actions user controls and hooks
 * the levels control's update callback back into UpdateUI. Most click handlers check for an active
 * document, move focus through AnpPromptMng, lock the document and ignore exceptions; the vault
 * handler prints the exception message in the editor instead. InsertRoof and the closed-polyline
 * handler make sure the current layer is a BIM level before creating geometry, and create one when
 * needed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.Commands;
using EvroTec.Core.Commands.View;
using EvroTec.Properties;
using EvroTec.Support.Manager;
using EvroTec.UI;
using EvroTec.UI.UserControlsUI;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.UI.Panels;

public class PBRoofPanel : BIMPanelBase
{
	/// <summary>
	/// Same string as PanelKey and as the ParentPaletteName given to the actions control.
	/// </summary>
	public const string Key = "roof";

	/// <summary>
	/// Brackets the refresh region of UpdateUI with BeginUpdateUI and EndUpdateUI.
	/// </summary>
	private readonly AnUpdateUIMngr _updateUIMngr = new AnUpdateUIMngr();

	private IContainer components;

	private Label lblTitle;

	private Panel pnlLevels;

	private Panel pnlActions;

	private Button btn3D;

	/// <summary>
	/// Created in Initialize, not in InitializeComponent, so it is null until then; UpdateUI and
	/// OnDocumentChanged check for that.
	/// </summary>
	private PBUCLevels pbUserControlLevels1;

	private PBUCActions pbUserControlActions1;

	private Button PBBtnInsertRoof;

	private LinkLabel LnkLblTip;

	private GroupBox grp_roof;

	private Button PBVroof;

	private Button PBVault;

	private Button PBBtnLastOperation;

	private Button PBBtnFalda;

	private Button PBBtnEstendi;

	private Button PBBtnRoofFromSection;

	private Panel panelOuter;

	private Panel panelCanvas;

	private Button PBBtn3D;

	private Button PBCurveRoof;

	private ToolTip roofToolTip;

	private Button PBBtnWallEnvelope;

	public override string PanelKey => "roof";

	public override string Caption => Resource.cmdRoof;

	public PBRoofPanel()
	{
		InitializeComponent();
	}

	public override void Initialize()
	{
		pbUserControlLevels1 = new PBUCLevels
		{
			CanAddLevel = true,
			InfoText = "",
			Dock = DockStyle.Fill
		};
		pnlLevels.Controls.Add(pbUserControlLevels1);
		PBUCLevels pBUCLevels = pbUserControlLevels1;
		// Delegate.Combine appends UpdateUI to any callback already set, so each further
		// Initialize call adds another subscription.
		pBUCLevels.OnUpdateUserControlLevels = (Action)Delegate.Combine(pBUCLevels.OnUpdateUserControlLevels, new Action(UpdateUI));
		pbUserControlActions1 = new PBUCActions
		{
			Dock = DockStyle.Fill
		};
		pbUserControlActions1.ParentPaletteName = "roof";
		pnlActions.Controls.Add(pbUserControlActions1);
		pbUserControlActions1.UpdateUIControl();
		ApplyLocalizedStrings();
		UpdateUI();
	}

	public override void UpdateUI()
	{
		// Refreshes the levels control outside the Begin/End pair; EndUpdateUI sits in finally so
		// the pair stays balanced even if the block throws.
		pbUserControlLevels1?.UpdateUIControl();
		_updateUIMngr.BeginUpdateUI();
		try
		{
		}
		finally
		{
			_updateUIMngr.EndUpdateUI();
		}
	}

	protected override void OnRefreshLocalization()
	{
		ApplyLocalizedStrings();
		// Reapplies the canvas minimum-width rule after the strings change.
		panelOuter_Resize(this, EventArgs.Empty);
	}

	/// <summary>
	/// On a document switch the actions control gets its palette name again and refreshes for the
	/// new drawing before the panel updates.
	/// </summary>
	protected override void OnDocumentChanged(object sender, Autodesk.AutoCAD.ApplicationServices.Document doc)
	{
		if (pbUserControlActions1 != null)
		{
			pbUserControlActions1.ParentPaletteName = "roof";
			pbUserControlActions1.UpdateUIControl();
		}
		UpdateUI();
	}

	private void ApplyLocalizedStrings()
	{
		roofToolTip.SetToolTip(PBBtn3D, Resource.str2D_3D_switch);
		roofToolTip.SetToolTip(PBBtnInsertRoof, Resource.strInsertRoofTip);
		roofToolTip.SetToolTip(PBBtnFalda, Resource.strAddFaldaTip);
		roofToolTip.SetToolTip(PBBtnLastOperation, Resource.stdRoofRestoTip);
		roofToolTip.SetToolTip(PBVault, Resource.strAddVaultTip);
		roofToolTip.SetToolTip(PBBtnEstendi, Resource.strExtendWallToRoofTip);
		roofToolTip.SetToolTip(PBBtnRoofFromSection, Resource.strRoofFromSectionTip);
		roofToolTip.SetToolTip(PBCurveRoof, Resource.stdCurveRoofTip);
	}

	private void PBBtn3D_Click(object sender, EventArgs e)
	{
		try
		{
			// Any running command is cleared first so the view toggle does not land inside a
			// pending prompt; errors from the toggle are ignored.
			if (AnpPromptMng.IsACommandActive())
			{
				AnpPromptMng.ClearActiveCommand();
			}
			AnpPromptMng.GoFocus();
			BimViewToggleCommand.BimViewToggle();
		}
		catch (Exception)
		{
		}
	}

	private void LnkLblTip_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		LnkLblTip.Visible = false;
		if (AnpPromptMng.IsACommandActive())
		{
			AnpPromptMng.ClearActiveCommand();
		}
		Application.DocumentManager.MdiActiveDocument?.SendStringToExecute("_.PLINE\n", activate: true, wrapUpInactiveDoc: false, echoCommand: false);
		Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
	}

	private void PBBtnInsertRoof_Click(object sender, EventArgs e)
	{
		InsertRoof();
	}

	/// <summary>
	/// showTips sets whether the polyline tip link is shown while the roof command runs.
	/// </summary>
	private void InsertRoof(bool showTips = true)
	{
		if (Bim?.ActiveDocument == null)
		{
			return;
		}
		AnpPromptMng.ClearActiveCommand();
		Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
		LnkLblTip.Visible = showTips;
		// When the current layer is not BIM and some BIM level already exists, the user is told to
		// pick or create one and nothing is inserted; a new level is created only when no BIM
		// level exists at all.
		if (!AnLevelMngr.IsBIM(AnLevelMngr.CurrentLayer()))
		{
			if (AnLevelMngr.HaveAtLeastABIMLevel())
			{
				MessageBox.Show("Sono già disponibili livelli BIM, selezionane uno oppure creane uno nuovo!");
				return;
			}
			if (!AnLevelMngr.CreateNewBIMLevelAndSetCurrent())
			{
				return;
			}
			// Refreshes the panel so the levels control lists the level just created.
			UpdateUI();
		}
		Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
		// The palette is modeless, so the drawing is locked before RoofTag edits it; the lock is
		// released even if the command throws.
		using (mdiActiveDocument.LockDocument())
		{
			try
			{
				mdiActiveDocument.Window.Focus();
				Bim.ExecuteInDocumentContext(delegate
				{
					new RoofCommands().RoofTag();
				});
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>
	/// Handler that InitializeComponent wires to the tip link: it hides the tip, cancels any
	/// command and sends PLINE, where the trailing newline submits it, so the user can draw an
	/// outline.
	/// </summary>
	private void LnkLblTip_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
	{
		LnkLblTip.Visible = false;
		if (AnpPromptMng.IsACommandActive())
		{
			AnpPromptMng.ClearActiveCommand();
		}
		AnpPromptMng.GoFocus();
		Application.DocumentManager.MdiActiveDocument?.SendStringToExecute("_.PLINE\n", activate: true, wrapUpInactiveDoc: false, echoCommand: false);
		Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
	}

	private void PBVroof_Click(object sender, EventArgs e)
	{
		if (Application.DocumentManager.MdiActiveDocument == null)
		{
			return;
		}
		using (Application.DocumentManager.MdiActiveDocument.LockDocument())
		{
			AnpPromptMng.GoFocus();
			try
			{
				new LoftRoofCommands().VRoofTag();
			}
			catch (Exception)
			{
			}
		}
	}

	private void PBVault_Click(object sender, EventArgs e)
	{
		Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
		if (mdiActiveDocument == null)
		{
			return;
		}
		Autodesk.AutoCAD.EditorInput.Editor editor = mdiActiveDocument.Editor;
		try
		{
			using (mdiActiveDocument.LockDocument())
			{
				AnpPromptMng.GoFocus();
				new VaultCommand().Vault3DAuto();
			}
		}
		catch (Exception ex)
		{
			// Unlike the other handlers, failures here are reported in the command line rather
			// than swallowed.
			editor.WriteMessage("\n  ⚠ VAULT_3D failure: " + ex.Message);
		}
	}

	private void PBBtnLastOperation_Click(object sender, EventArgs e)
	{
		Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
		if (mdiActiveDocument?.Database == null)
		{
			return;
		}
		Autodesk.AutoCAD.DatabaseServices.Database database = mdiActiveDocument.Database;
		try
		{
			string text = AnLevelMngr.CurrentLayer();
			BimSelectionFilter.GetUntaggedCurves(database, text, 0.001);
			// Passes null rather than the current layer name; if no closed polyline is found, a
			// message asks for one and the method returns before any level is created.
			var source = BimSelectionFilter.GetUntaggedClosedPolylinesSortedByArea(database, null);
			if (source.Count == 0)
			{
				mdiActiveDocument.Editor.WriteMessage("\n" + Resource.msgClosedPolyRequested);
				return;
			}
			// Unlike InsertRoof, this path does not check for other existing BIM levels and simply
			// creates a new one when the layer is not BIM.
			if (!AnLevelMngr.IsBIM(text))
			{
				if (!AnLevelMngr.CreateNewBIMLevelAndSetCurrent())
				{
					mdiActiveDocument.Editor.WriteMessage("\n" + Resource.msgErrorOnCreatingBimLayer);
					return;
				}
				UpdateUI();
			}
			AnpPromptMng.GoFocus();
			// The returned count is printed, for example "… 3" when three roof objects were
			// created.
			int num = AnRoofMngr.RoofCreateId(source);
			mdiActiveDocument.Editor.WriteMessage($"\n{Resource.cmdTotObjCreated} {num}");
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Runs FaldaTag without locking the document, unlike the neighbouring handlers.
	/// </summary>
	private void PBBtnFalda_Click(object sender, EventArgs e)
	{
		if (Application.DocumentManager.MdiActiveDocument == null)
		{
			return;
		}
		AnpPromptMng.GoFocus();
		try
		{
			new SlopeCommands().FaldaTag();
		}
		catch (Exception)
		{
		}
	}

	private void PBBtnEstendi_Click(object sender, EventArgs e)
	{
		Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
		if (mdiActiveDocument == null)
		{
			return;
		}
		AnpPromptMng.GoFocus();
		using (mdiActiveDocument.LockDocument())
		{
			try
			{
				// The extension parameters are read from the document's current layer.
				Wall3DCommand.ExecuteWallExtendFalda(mdiActiveDocument, WallExtendFaldaParams.FromCurrentLayer(mdiActiveDocument));
			}
			catch (Exception)
			{
			}
		}
	}

	private void PBBtnRoofFromSection_Click(object sender, EventArgs e)
	{
		Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
		if (mdiActiveDocument != null)
		{
			AnpPromptMng.GoFocus();
			using (mdiActiveDocument.LockDocument())
			{
				try
				{
					new PillarLoftCommand().PillarLoftEX(PillarLoftCommand.TypeLoftPillarOrRoof._TypeLoftRoof);
				}
				catch (Exception)
				{
				}
			}
			// Runs after the lock is released and even when the command threw, because the
			// exception is swallowed inside.
			UpdateUI();
		}
	}

	private void panelOuter_Resize(object sender, EventArgs e)
	{
		// Keeps the canvas at least 339 pixels wide: an outer width of 250 gives 339, and 500
		// gives 500.
		panelCanvas.Width = Math.Max(339, panelOuter.ClientSize.Width);
	}

	private void PBBtnWallEnvelope_Click(object sender, EventArgs e)
	{
		Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
		if (mdiActiveDocument == null)
		{
			return;
		}
		AnpPromptMng.GoFocus();
		using (mdiActiveDocument.LockDocument())
		{
			try
			{
				new WallEnvelopeCommand().WallEnvelope();
			}
			catch (Exception)
			{
			}
		}
	}

	protected override void Dispose(bool disposing)
	{
		// components owns roofToolTip, so disposing it also releases the tooltip.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Layout and text come from the ComponentResourceManager; PBCurveRoof is wired to
	/// PBVroof_Click, the tip link to LnkLblTip_LinkClicked_1, and btn3D gets no click handler.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(EvroTec.UI.Panels.PBRoofPanel));
		this.lblTitle = new System.Windows.Forms.Label();
		this.LnkLblTip = new System.Windows.Forms.LinkLabel();
		this.pnlLevels = new System.Windows.Forms.Panel();
		this.grp_roof = new System.Windows.Forms.GroupBox();
		this.PBBtnWallEnvelope = new System.Windows.Forms.Button();
		this.PBBtnFalda = new System.Windows.Forms.Button();
		this.PBBtnInsertRoof = new System.Windows.Forms.Button();
		this.PBCurveRoof = new System.Windows.Forms.Button();
		this.PBBtnLastOperation = new System.Windows.Forms.Button();
		this.PBBtnEstendi = new System.Windows.Forms.Button();
		this.PBVault = new System.Windows.Forms.Button();
		this.PBBtnRoofFromSection = new System.Windows.Forms.Button();
		this.pnlActions = new System.Windows.Forms.Panel();
		this.btn3D = new System.Windows.Forms.Button();
		this.panelOuter = new System.Windows.Forms.Panel();
		this.panelCanvas = new System.Windows.Forms.Panel();
		this.PBBtn3D = new System.Windows.Forms.Button();
		this.roofToolTip = new System.Windows.Forms.ToolTip(this.components);
		this.grp_roof.SuspendLayout();
		this.panelOuter.SuspendLayout();
		this.panelCanvas.SuspendLayout();
		base.SuspendLayout();
		componentResourceManager.ApplyResources(this.lblTitle, "lblTitle");
		this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(32, 80, 150);
		this.lblTitle.Name = "lblTitle";
		this.LnkLblTip.ActiveLinkColor = System.Drawing.Color.SteelBlue;
		componentResourceManager.ApplyResources(this.LnkLblTip, "LnkLblTip");
		this.LnkLblTip.LinkColor = System.Drawing.Color.SteelBlue;
		this.LnkLblTip.Name = "LnkLblTip";
		this.LnkLblTip.TabStop = true;
		this.LnkLblTip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(LnkLblTip_LinkClicked_1);
		componentResourceManager.ApplyResources(this.pnlLevels, "pnlLevels");
		this.pnlLevels.Name = "pnlLevels";
		this.grp_roof.Controls.Add(this.PBBtnWallEnvelope);
		this.grp_roof.Controls.Add(this.PBBtnFalda);
		this.grp_roof.Controls.Add(this.PBBtnInsertRoof);
		this.grp_roof.Controls.Add(this.PBCurveRoof);
		this.grp_roof.Controls.Add(this.PBBtnLastOperation);
		this.grp_roof.Controls.Add(this.PBBtnEstendi);
		this.grp_roof.Controls.Add(this.PBVault);
		this.grp_roof.Controls.Add(this.PBBtnRoofFromSection);
		componentResourceManager.ApplyResources(this.grp_roof, "grp_roof");
		this.grp_roof.Name = "grp_roof";
		this.grp_roof.TabStop = false;
		this.PBBtnWallEnvelope.BackColor = System.Drawing.Color.Transparent;
		componentResourceManager.ApplyResources(this.PBBtnWallEnvelope, "PBBtnWallEnvelope");
		this.PBBtnWallEnvelope.ForeColor = System.Drawing.Color.White;
		this.PBBtnWallEnvelope.Image = EvroTec.Properties.Resource.Roof_Poly_Wall_Envelope;
		this.PBBtnWallEnvelope.Name = "PBBtnWallEnvelope";
		this.PBBtnWallEnvelope.UseVisualStyleBackColor = false;
		this.PBBtnWallEnvelope.Click += new System.EventHandler(PBBtnWallEnvelope_Click);
		this.PBBtnFalda.BackColor = System.Drawing.Color.Transparent;
		componentResourceManager.ApplyResources(this.PBBtnFalda, "PBBtnFalda");
		this.PBBtnFalda.ForeColor = System.Drawing.Color.White;
		this.PBBtnFalda.Image = EvroTec.Properties.Resource.Roof_Slope1;
		this.PBBtnFalda.Name = "PBBtnFalda";
		this.PBBtnFalda.UseVisualStyleBackColor = false;
		this.PBBtnFalda.Click += new System.EventHandler(PBBtnFalda_Click);
		this.PBBtnInsertRoof.BackColor = System.Drawing.Color.Transparent;
		componentResourceManager.ApplyResources(this.PBBtnInsertRoof, "PBBtnInsertRoof");
		this.PBBtnInsertRoof.ForeColor = System.Drawing.Color.White;
		this.PBBtnInsertRoof.Image = EvroTec.Properties.Resource.Roof1;
		this.PBBtnInsertRoof.Name = "PBBtnInsertRoof";
		this.PBBtnInsertRoof.UseVisualStyleBackColor = false;
		this.PBBtnInsertRoof.Click += new System.EventHandler(PBBtnInsertRoof_Click);
		this.PBCurveRoof.BackColor = System.Drawing.Color.Transparent;
		this.PBCurveRoof.ForeColor = System.Drawing.Color.White;
		this.PBCurveRoof.Image = EvroTec.Properties.Resource.Roof_from_curve;
		componentResourceManager.ApplyResources(this.PBCurveRoof, "PBCurveRoof");
		this.PBCurveRoof.Name = "PBCurveRoof";
		this.PBCurveRoof.UseVisualStyleBackColor = false;
		this.PBCurveRoof.Click += new System.EventHandler(PBVroof_Click);
		this.PBBtnLastOperation.BackColor = System.Drawing.Color.Transparent;
		componentResourceManager.ApplyResources(this.PBBtnLastOperation, "PBBtnLastOperation");
		this.PBBtnLastOperation.ForeColor = System.Drawing.Color.White;
		this.PBBtnLastOperation.Image = EvroTec.Properties.Resource.Roof_Resto1;
		this.PBBtnLastOperation.Name = "PBBtnLastOperation";
		this.PBBtnLastOperation.UseVisualStyleBackColor = false;
		this.PBBtnLastOperation.Click += new System.EventHandler(PBBtnLastOperation_Click);
		this.PBBtnEstendi.BackColor = System.Drawing.Color.Transparent;
		componentResourceManager.ApplyResources(this.PBBtnEstendi, "PBBtnEstendi");
		this.PBBtnEstendi.ForeColor = System.Drawing.Color.White;
		this.PBBtnEstendi.Image = EvroTec.Properties.Resource.Roof_wall_extend1;
		this.PBBtnEstendi.Name = "PBBtnEstendi";
		this.PBBtnEstendi.UseVisualStyleBackColor = false;
		this.PBBtnEstendi.Click += new System.EventHandler(PBBtnEstendi_Click);
		this.PBVault.BackColor = System.Drawing.Color.Transparent;
		componentResourceManager.ApplyResources(this.PBVault, "PBVault");
		this.PBVault.ForeColor = System.Drawing.Color.White;
		this.PBVault.Image = EvroTec.Properties.Resource.Vault1;
		this.PBVault.Name = "PBVault";
		this.PBVault.UseVisualStyleBackColor = false;
		this.PBVault.Click += new System.EventHandler(PBVault_Click);
		this.PBBtnRoofFromSection.BackColor = System.Drawing.Color.Transparent;
		componentResourceManager.ApplyResources(this.PBBtnRoofFromSection, "PBBtnRoofFromSection");
		this.PBBtnRoofFromSection.ForeColor = System.Drawing.Color.White;
		this.PBBtnRoofFromSection.Image = EvroTec.Properties.Resource.Roof_from_section1;
		this.PBBtnRoofFromSection.Name = "PBBtnRoofFromSection";
		this.PBBtnRoofFromSection.UseVisualStyleBackColor = false;
		this.PBBtnRoofFromSection.Click += new System.EventHandler(PBBtnRoofFromSection_Click);
		componentResourceManager.ApplyResources(this.pnlActions, "pnlActions");
		this.pnlActions.Name = "pnlActions";
		this.btn3D.BackColor = System.Drawing.Color.FromArgb(0, 192, 192);
		this.btn3D.ForeColor = System.Drawing.Color.White;
		componentResourceManager.ApplyResources(this.btn3D, "btn3D");
		this.btn3D.Name = "btn3D";
		this.btn3D.UseVisualStyleBackColor = false;
		componentResourceManager.ApplyResources(this.panelOuter, "panelOuter");
		this.panelOuter.BackColor = System.Drawing.Color.Transparent;
		this.panelOuter.Controls.Add(this.panelCanvas);
		this.panelOuter.Name = "panelOuter";
		this.panelOuter.Resize += new System.EventHandler(panelOuter_Resize);
		this.panelCanvas.Controls.Add(this.PBBtn3D);
		this.panelCanvas.Controls.Add(this.pnlActions);
		this.panelCanvas.Controls.Add(this.grp_roof);
		this.panelCanvas.Controls.Add(this.LnkLblTip);
		this.panelCanvas.Controls.Add(this.pnlLevels);
		this.panelCanvas.Controls.Add(this.lblTitle);
		componentResourceManager.ApplyResources(this.panelCanvas, "panelCanvas");
		this.panelCanvas.Name = "panelCanvas";
		this.PBBtn3D.BackColor = System.Drawing.Color.Transparent;
		componentResourceManager.ApplyResources(this.PBBtn3D, "PBBtn3D");
		this.PBBtn3D.ForeColor = System.Drawing.Color.White;
		this.PBBtn3D.Image = EvroTec.Properties.Resource._2D_3D;
		this.PBBtn3D.Name = "PBBtn3D";
		this.PBBtn3D.UseVisualStyleBackColor = false;
		this.PBBtn3D.Click += new System.EventHandler(PBBtn3D_Click);
		componentResourceManager.ApplyResources(this, "$this");
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.Controls.Add(this.panelOuter);
		base.MinimizeBox = false;
		base.Name = "PBRoofPanel";
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		this.grp_roof.ResumeLayout(false);
		this.panelOuter.ResumeLayout(false);
		this.panelCanvas.ResumeLayout(false);
		base.ResumeLayout(false);
	}
}
