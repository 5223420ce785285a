/*
 * Shows a modeless progress window with a running count of exported objects and a Cancel button.
 * The exporter adds to the count through IncreaseNumberObjectsExported, which repaints the window
 * and pumps messages. The button only sets a flag, and the next count update turns that flag into
 * an OperationCanceledException thrown into the exporter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Resources;

namespace HomeServerEtsExportAddIn
{
	public class ExportProgress : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelNumObjects;
		private System.Windows.Forms.Button buttonCancel;

		private System.ComponentModel.IContainer components = null;

		private uint _objectsExported = 0;

		private bool _canceled = false;

		public ExportProgress()
		{
			InitializeComponent();
		}

		#region Clean up

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		/// <summary>
		/// Layout and text come from the ExportProgress resources; only the cancel result, wait
		/// cursor, fixed border and hidden control and window boxes are set in code.
		/// </summary>
		private void InitializeComponent()
		{
			// Make resource manager to resolve translations
			ResourceManager rm = new ResourceManager(typeof(ExportProgress));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelNumObjects = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.AccessibleDescription = ((string)(rm.GetObject("label1.AccessibleDescription")));
			this.label1.AccessibleName = ((string)(rm.GetObject("label1.AccessibleName")));
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("label1.Anchor")));
			this.label1.AutoSize = ((bool)(rm.GetObject("label1.AutoSize")));
			this.label1.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("label1.Dock")));
			this.label1.Enabled = ((bool)(rm.GetObject("label1.Enabled")));
			this.label1.Font = ((System.Drawing.Font)(rm.GetObject("label1.Font")));
			this.label1.Image = ((System.Drawing.Image)(rm.GetObject("label1.Image")));
			this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("label1.ImageAlign")));
			this.label1.ImageIndex = ((int)(rm.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("label1.ImeMode")));
			this.label1.Location = ((System.Drawing.Point)(rm.GetObject("label1.Location")));
			this.label1.Name = "label1";
			this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("label1.RightToLeft")));
			this.label1.Size = ((System.Drawing.Size)(rm.GetObject("label1.Size")));
			this.label1.TabIndex = ((int)(rm.GetObject("label1.TabIndex")));
			this.label1.Text = rm.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(rm.GetObject("label1.Visible")));
			this.label2.AccessibleDescription = ((string)(rm.GetObject("label2.AccessibleDescription")));
			this.label2.AccessibleName = ((string)(rm.GetObject("label2.AccessibleName")));
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("label2.Anchor")));
			this.label2.AutoSize = ((bool)(rm.GetObject("label2.AutoSize")));
			this.label2.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("label2.Dock")));
			this.label2.Enabled = ((bool)(rm.GetObject("label2.Enabled")));
			this.label2.Font = ((System.Drawing.Font)(rm.GetObject("label2.Font")));
			this.label2.Image = ((System.Drawing.Image)(rm.GetObject("label2.Image")));
			this.label2.ImageAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("label2.ImageAlign")));
			this.label2.ImageIndex = ((int)(rm.GetObject("label2.ImageIndex")));
			this.label2.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("label2.ImeMode")));
			this.label2.Location = ((System.Drawing.Point)(rm.GetObject("label2.Location")));
			this.label2.Name = "label2";
			this.label2.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("label2.RightToLeft")));
			this.label2.Size = ((System.Drawing.Size)(rm.GetObject("label2.Size")));
			this.label2.TabIndex = ((int)(rm.GetObject("label2.TabIndex")));
			this.label2.Text = rm.GetString("label2.Text");
			this.label2.TextAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("label2.TextAlign")));
			this.label2.Visible = ((bool)(rm.GetObject("label2.Visible")));
			this.labelNumObjects.AccessibleDescription = ((string)(rm.GetObject("labelNumObjects.AccessibleDescription")));
			this.labelNumObjects.AccessibleName = ((string)(rm.GetObject("labelNumObjects.AccessibleName")));
			this.labelNumObjects.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("labelNumObjects.Anchor")));
			this.labelNumObjects.AutoSize = ((bool)(rm.GetObject("labelNumObjects.AutoSize")));
			this.labelNumObjects.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("labelNumObjects.Dock")));
			this.labelNumObjects.Enabled = ((bool)(rm.GetObject("labelNumObjects.Enabled")));
			this.labelNumObjects.Font = ((System.Drawing.Font)(rm.GetObject("labelNumObjects.Font")));
			this.labelNumObjects.Image = ((System.Drawing.Image)(rm.GetObject("labelNumObjects.Image")));
			this.labelNumObjects.ImageAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("labelNumObjects.ImageAlign")));
			this.labelNumObjects.ImageIndex = ((int)(rm.GetObject("labelNumObjects.ImageIndex")));
			this.labelNumObjects.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("labelNumObjects.ImeMode")));
			this.labelNumObjects.Location = ((System.Drawing.Point)(rm.GetObject("labelNumObjects.Location")));
			this.labelNumObjects.Name = "labelNumObjects";
			this.labelNumObjects.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("labelNumObjects.RightToLeft")));
			this.labelNumObjects.Size = ((System.Drawing.Size)(rm.GetObject("labelNumObjects.Size")));
			this.labelNumObjects.TabIndex = ((int)(rm.GetObject("labelNumObjects.TabIndex")));
			this.labelNumObjects.Text = rm.GetString("labelNumObjects.Text");
			this.labelNumObjects.TextAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("labelNumObjects.TextAlign")));
			this.labelNumObjects.Visible = ((bool)(rm.GetObject("labelNumObjects.Visible")));
			this.buttonCancel.AccessibleDescription = ((string)(rm.GetObject("buttonCancel.AccessibleDescription")));
			this.buttonCancel.AccessibleName = ((string)(rm.GetObject("buttonCancel.AccessibleName")));
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("buttonCancel.Anchor")));
			this.buttonCancel.BackgroundImage = ((System.Drawing.Image)(rm.GetObject("buttonCancel.BackgroundImage")));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("buttonCancel.Dock")));
			this.buttonCancel.Enabled = ((bool)(rm.GetObject("buttonCancel.Enabled")));
			this.buttonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(rm.GetObject("buttonCancel.FlatStyle")));
			this.buttonCancel.Font = ((System.Drawing.Font)(rm.GetObject("buttonCancel.Font")));
			this.buttonCancel.Image = ((System.Drawing.Image)(rm.GetObject("buttonCancel.Image")));
			this.buttonCancel.ImageAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("buttonCancel.ImageAlign")));
			this.buttonCancel.ImageIndex = ((int)(rm.GetObject("buttonCancel.ImageIndex")));
			this.buttonCancel.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("buttonCancel.ImeMode")));
			this.buttonCancel.Location = ((System.Drawing.Point)(rm.GetObject("buttonCancel.Location")));
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("buttonCancel.RightToLeft")));
			this.buttonCancel.Size = ((System.Drawing.Size)(rm.GetObject("buttonCancel.Size")));
			this.buttonCancel.TabIndex = ((int)(rm.GetObject("buttonCancel.TabIndex")));
			this.buttonCancel.Text = rm.GetString("buttonCancel.Text");
			this.buttonCancel.TextAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("buttonCancel.TextAlign")));
			this.buttonCancel.Visible = ((bool)(rm.GetObject("buttonCancel.Visible")));
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			this.AccessibleDescription = ((string)(rm.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(rm.GetObject("$this.AccessibleName")));
			this.AutoScaleBaseSize = ((System.Drawing.Size)(rm.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(rm.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(rm.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(rm.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(rm.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(rm.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.labelNumObjects);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.Enabled = ((bool)(rm.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(rm.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(rm.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(rm.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(rm.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(rm.GetObject("$this.MinimumSize")));
			this.Name = "ExportProgress";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(rm.GetObject("$this.StartPosition")));
			this.Text = rm.GetString("$this.Text");
			this.ResumeLayout(false);
		}

		#region Functions for external calls
		/// <summary>
		/// The setter replaces the count instead of adding to it, and it does not check for cancel.
		/// </summary>
		public uint NumberObjectsExported
		{
			set
			{
				_objectsExported = value;
				labelNumObjects.Text = _objectsExported.ToString();
				this.Refresh();
			}
			get
			{
				return _objectsExported;
			}
		}

		public void IncreaseNumberObjectsExported(
			uint number)
		{
			_objectsExported += number;
			labelNumObjects.Text = _objectsExported.ToString();
			this.Refresh();
			// DoEvents lets the window repaint and handle clicks, including Cancel, while the
			// export holds the thread. A Cancel click is thrown from here, so that the export
			// stops and its caller catches it.
			Application.DoEvents();
			if (_canceled)
				throw new OperationCanceledException ("User canceled the operation!");
		}

		#endregion

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// An exception thrown here would end in the message loop, not in the export.
			_canceled = true;
		}
	}

	/// <summary>
	/// Exception-class for user cancelation
	/// </summary>
	public class OperationCanceledException : Exception
	{
		public OperationCanceledException(string message) : base (message)  {}
	}
}
