/*
 * Shows a borderless, dark license activation dialog. The caller must run Prepare before showing
 * it, because Prepare loads settings through Ordering and takes the newlic helper that every
 * button handler reads. Activation copies the typed code into Ordering.newLicenseKey and calls
 * newlic.Activate. Only on a genuine status does it reveal and fill the license data box and save
 * settings. Both close buttons mark Ordering as inactive and save when the status is not genuine,
 * but only the Close button sets dontRun. The isBridge flag picks which module grid is shown and
 * which one answers cell clicks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EventLoggerAndDebug;
using Histra.Classes;
using TeltaZo;
using BelleLio;
using UtilityLibrary.Properties;

namespace UtilityLibrary
{
	public class frmActiveLicense : Form
	{
		/// <summary>
		/// Set in Prepare. True shows modules_Dgv in Panel1 and collapses Panel2 with
		/// modulesHAV_Dgv; false does the reverse.
		/// </summary>
		private bool isBridge;

		private CryptlexHelper newlic;

		/// <summary>
		/// Set only by the Close button and not by the start button, so the caller can tell the two
		/// exits apart after the form closes.
		/// </summary>
		public bool dontRun;

		private const int WM_NCLBUTTONDOWN = 161;

		private const int HT_CAPTION = 2;

		private IContainer components;

		/// <summary>
		/// Lowers the base grey of 90 to 41, so bcolor is RGB(41, 41, 41).
		/// </summary>
		private static int delta = -49;

		internal GroupBox GroupBox2;

		internal Label info_Lb;

		internal Button closeAndStart_Btn;

		internal PictureBox logo_PB;

		internal Button active_Btn;

		internal GroupBox dataLicense_GBox;

		internal Label mod_info_Lb;

		internal Label Label5;

		internal DataGridView modules_Dgv;

		internal TextBox leaseDate_TxB;

		internal Label Label3;

		internal TextBox upDateAllow_TxB;

		internal Label Label4;

		internal TextBox software_TxB;

		internal Label Label2;

		internal TextBox username_TxB;

		internal Label Label1;

		internal TextBox token_Txb;

		internal Label Label8;

		private SplitContainer moduleSplit;

		internal DataGridView modulesHAV_Dgv;

		internal TextBox licenseID_TxB;

		internal Label label6;

		internal Button close_Btn;

		private DataGridViewCheckBoxColumn RST_BRcolumn;

		private DataGridViewCheckBoxColumn B1_BR_column;

		private DataGridViewCheckBoxColumn B2_BR_column;

		private DataGridViewCheckBoxColumn B3_BR_column;

		private DataGridViewCheckBoxColumn RAIL_BR_column;

		private DataGridViewCheckBoxColumn ROAD_BR_column;

		private DataGridViewCheckBoxColumn IMP_EXP_BR_column;

		private DataGridViewCheckBoxColumn EXP_BR_Column;

		private DataGridViewCheckBoxColumn SVA_BR_Column;

		private DataGridViewCheckBoxColumn REP_BR_Column;

		private DataGridViewCheckBoxColumn RST_AV_column;

		private DataGridViewCheckBoxColumn IMP_EXP_AV_column;

		private DataGridViewCheckBoxColumn EXP_AV_column;

		private DataGridViewCheckBoxColumn S64_AV_column;

		private DataGridViewCheckBoxColumn SVA_AV_column;

		private DataGridViewCheckBoxColumn REP_AV_column;

		internal Button button1;

		private TableLayoutPanel tableLayoutPanel1;

		private Panel panel1;

		internal Label Label_release;

		private Color bcolor = Color.FromArgb(90 + delta, 90 + delta, 90 + delta);

		private Color fcolor = Color.White;

		private Color bordC = Color.Gray;

		private int bordTh = 1;

		private ButtonBorderStyle bordSt = ButtonBorderStyle.Solid;

		[DllImport("user32.dll", EntryPoint="ReleaseCapture")]
		private static extern void ReleaseCapture();

		[DllImport("user32.dll", EntryPoint="SendMessage")]
		private static extern void SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

		public frmActiveLicense()
		{
			InitializeComponent();
			// Colours are applied after InitializeComponent so they replace the designer's
			// SystemColors.Control.
			BackColor = bcolor;
			ForeColor = fcolor;
			// Recurses through every nested control, so group boxes, panels and grids all take the
			// dark theme.
			SetControlColor(Controls, bcolor, fcolor);
			// Padding equal to bordTh keeps docked children off the one-pixel border drawn in
			// SenzaIntestazione_Paint.
			base.Padding = new Padding(bordTh);
			DoubleBuffered = true;
			base.Paint += SenzaIntestazione_Paint;
		}

		private void SenzaIntestazione_Paint(object sender, PaintEventArgs e)
		{
			// The form has FormBorderStyle.None, so this paints all four sides itself with the
			// same colour, width and style.
			ControlPaint.DrawBorder(e.Graphics, base.ClientRectangle, bordC, bordTh, bordSt, bordC, bordTh, bordSt, bordC, bordTh, bordSt, bordC, bordTh, bordSt);
		}

		public void Prepare(Icon _icon, Image _logo, bool _isBridge)
		{
			isBridge = _isBridge;
			base.Icon = _icon;
			logo_PB.Image = _logo;
			// ReadSettings runs before newlic is copied from Ordering, and every handler below
			// dereferences newlic.
			Ordering.ReadSettings();
			newlic = Ordering.newlic;
			// License details stay hidden until an activation succeeds.
			foreach (object control in dataLicense_GBox.Controls)
			{
				((Control)control).Visible = false;
			}
			dataLicense_GBox.Text = "";
			token_Txb.Text = Ordering.newLicenseKey;
			moduleSplit.Panel1Collapsed = !isBridge;
			moduleSplit.Panel2Collapsed = isBridge;
			mod_info_Lb.Text = "";
			Label_release.Text = Software.ReadInstalledVersion();
			Label_release.ForeColor = Color.White;
		}

		private void active_Btn_Click(object sender, EventArgs e)
		{
			Ordering.newLicenseKey = token_Txb.Text;
			// The form is disabled while Activate runs, so no other button can act on newlic
			// during the call.
			base.Enabled = false;
			newlic.Activate(Ordering.newLicenseKey, true);
			base.Enabled = true;
			if (newlic.licenseStatus == CryptlexHelper.LicenseStatusEnum.StatusLPGenuineGenuineLicense)
			{
				Ordering.IsActiveted = true;
				foreach (object control in dataLicense_GBox.Controls)
				{
					((Control)control).Visible = true;
				}
				dataLicense_GBox.Text = "License Data";
				info_Lb.Text = "License activated.";
				ReadDataLic();
				Ordering.WriteSettings();
			}
			else
			{
				// TopMost is dropped so this always-on-top form does not cover the message box.
				// The return skips clearing the grid selections.
				base.TopMost = false;
				MessageBoxWindow.Show("Activation failed. " + ReflectUti.ToText(newlic.licenseStatus) + ".", Software.NameHiStrA, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation, System.Windows.MessageBoxResult.OK, 0d, 0d);
				return;
			}
			modules_Dgv.ClearSelection();
			modulesHAV_Dgv.ClearSelection();
		}

		private void ReadDataLic()
		{
			username_TxB.Text = newlic.name;
			software_TxB.Text = newlic.type;
			licenseID_TxB.Text = newlic.subscriptionId;
			// A year above 3000 marks a date with no limit. An update date in 9999 falls back to
			// the expiry date, and an expiry in 9999 shows -Unlimited-.
			upDateAllow_TxB.Text = ((newlic.updateExpires.Year > 3000) ? newlic.expires.ToShortDateString() : newlic.updateExpires.ToShortDateString());
			leaseDate_TxB.Text = ((newlic.expires.Year <= 3000) ? newlic.expires.ToShortDateString() : "-Unlimited-");
			// Values follow column order. The hidden EXP column gets false, and SVA is always
			// checked, as are S64 and SVA in the second grid.
			modules_Dgv.Rows.Add(newlic.hasModule["HB-RST"], newlic.hasModule["HB-B1"], newlic.hasModule["HB-B2"], newlic.hasModule["HB-B3"], newlic.hasModule["HB-RAIL"], newlic.hasModule["HB-ROAD"], newlic.hasModule["HB-IMP-EXP"], false, true, newlic.hasModule["HB-R"]);
			modulesHAV_Dgv.Rows.Add(newlic.hasModule["H-RST"], newlic.hasModule["H-IMP-EXP"], false, true, true, newlic.hasModule["H-R"]);
		}

		private void close_Btn_Click(object sender, EventArgs e)
		{
			// Start button: dontRun stays false, and an unactivated state is saved as inactive
			// before closing.
			if (newlic.licenseStatus != CryptlexHelper.LicenseStatusEnum.StatusLPGenuineGenuineLicense)
			{
				Ordering.IsActiveted = false;
				Ordering.WriteSettings();
			}
			Close();
		}

		private void close_Btn_Click_1(object sender, EventArgs e)
		{
			dontRun = true;
			if (newlic.licenseStatus != CryptlexHelper.LicenseStatusEnum.StatusLPGenuineGenuineLicense)
			{
				Ordering.IsActiveted = false;
				Ordering.WriteSettings();
			}
			Close();
		}

		private void modules_Dgv_MouseLeave(object sender, EventArgs e)
		{
			modules_Dgv.ClearSelection();
			modulesHAV_Dgv.ClearSelection();
			mod_info_Lb.Text = "";
		}

		private void modules_Dgv_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			(isBridge ? modules_Dgv : modulesHAV_Dgv).Rows[0].Cells[e.ColumnIndex].Selected = true;
			DataGridViewColumn dataGridViewColumn = (isBridge ? modules_Dgv.Columns[e.ColumnIndex] : modulesHAV_Dgv.Columns[e.ColumnIndex]);
			// The tests run in turn, so a later match overwrites an earlier one. A column with
			// none of the keys, such as EXP, leaves the label unchanged.
			if (dataGridViewColumn.Name.Contains("RST"))
			{
				mod_info_Lb.Text = "Structural Reinforcements Module";
			}
			if (dataGridViewColumn.Name.Contains("B1"))
			{
				mod_info_Lb.Text = "If checked only 1 span allowed";
			}
			if (dataGridViewColumn.Name.Contains("B2"))
			{
				mod_info_Lb.Text = "If checked only 2 span allowed";
			}
			if (dataGridViewColumn.Name.Contains("B3"))
			{
				mod_info_Lb.Text = "If checked only 3 span allowed";
			}
			if (dataGridViewColumn.Name.Contains("RAIL"))
			{
				mod_info_Lb.Text = "Rail Bridges option Module";
			}
			if (dataGridViewColumn.Name.Contains("ROAD"))
			{
				mod_info_Lb.Text = "Road Bridges option Module";
			}
			if (dataGridViewColumn.Name.Contains("IMP_EXP"))
			{
				mod_info_Lb.Text = "DXF Import-Export Module";
			}
			if (dataGridViewColumn.Name.Contains("SVA"))
			{
				mod_info_Lb.Text = "Seismic Vulnerability Assessment Module";
			}
			if (dataGridViewColumn.Name.Contains("REP"))
			{
				mod_info_Lb.Text = "Report and Table Module";
			}
			if (dataGridViewColumn.Name.Contains("S64"))
			{
				mod_info_Lb.Text = "Solver 64bit Module";
			}
		}

		private void SetControlColor(Control.ControlCollection _controls, Color color, Color fcolor)
		{
			foreach (Control _control in _controls)
			{
				_control.BackColor = color;
				_control.ForeColor = fcolor;
				if (_control.Controls != null)
				{
					SetControlColor(_control.Controls, color, fcolor);
				}
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			token_Txb.Text = System.Windows.Clipboard.GetText();
		}

		private void TableLayoutPanel1_MouseDown(object sender, MouseEventArgs e)
		{
			// Releasing capture and sending WM_NCLBUTTONDOWN with HT_CAPTION (161, 2) makes
			// Windows treat the press as a title-bar drag. This lets the logo, version label or
			// layout panel move the borderless form.
			if (e.Button == MouseButtons.Left)
			{
				ReleaseCapture();
				SendMessage(base.Handle, 161, 2, 0);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a three-row table: the logo and version label on top, then a panel with the code
		/// box, paste button, Active button, license data box and close buttons. The second module
		/// grid starts collapsed and the EXP columns hidden.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(UtilityLibrary.frmActiveLicense));
			this.GroupBox2 = new System.Windows.Forms.GroupBox();
			this.close_Btn = new System.Windows.Forms.Button();
			this.info_Lb = new System.Windows.Forms.Label();
			this.closeAndStart_Btn = new System.Windows.Forms.Button();
			this.logo_PB = new System.Windows.Forms.PictureBox();
			this.active_Btn = new System.Windows.Forms.Button();
			this.dataLicense_GBox = new System.Windows.Forms.GroupBox();
			this.licenseID_TxB = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.moduleSplit = new System.Windows.Forms.SplitContainer();
			this.modules_Dgv = new System.Windows.Forms.DataGridView();
			this.RST_BRcolumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.B1_BR_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.B2_BR_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.B3_BR_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.RAIL_BR_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.ROAD_BR_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IMP_EXP_BR_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.EXP_BR_Column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.SVA_BR_Column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.REP_BR_Column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.modulesHAV_Dgv = new System.Windows.Forms.DataGridView();
			this.RST_AV_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IMP_EXP_AV_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.EXP_AV_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.S64_AV_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.SVA_AV_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.REP_AV_column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.mod_info_Lb = new System.Windows.Forms.Label();
			this.Label5 = new System.Windows.Forms.Label();
			this.leaseDate_TxB = new System.Windows.Forms.TextBox();
			this.Label3 = new System.Windows.Forms.Label();
			this.upDateAllow_TxB = new System.Windows.Forms.TextBox();
			this.Label4 = new System.Windows.Forms.Label();
			this.software_TxB = new System.Windows.Forms.TextBox();
			this.Label2 = new System.Windows.Forms.Label();
			this.username_TxB = new System.Windows.Forms.TextBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.token_Txb = new System.Windows.Forms.TextBox();
			this.Label8 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.Label_release = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.GroupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.logo_PB).BeginInit();
			this.dataLicense_GBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.moduleSplit).BeginInit();
			this.moduleSplit.Panel1.SuspendLayout();
			this.moduleSplit.Panel2.SuspendLayout();
			this.moduleSplit.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.modules_Dgv).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.modulesHAV_Dgv).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			this.GroupBox2.Controls.Add(this.close_Btn);
			this.GroupBox2.Controls.Add(this.info_Lb);
			this.GroupBox2.Controls.Add(this.closeAndStart_Btn);
			this.GroupBox2.Location = new System.Drawing.Point(3, 206);
			this.GroupBox2.Name = "GroupBox2";
			this.GroupBox2.Size = new System.Drawing.Size(572, 40);
			this.GroupBox2.TabIndex = 14;
			this.GroupBox2.TabStop = false;
			this.close_Btn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.close_Btn.Location = new System.Drawing.Point(505, 11);
			this.close_Btn.Name = "close_Btn";
			this.close_Btn.Size = new System.Drawing.Size(53, 23);
			this.close_Btn.TabIndex = 9;
			this.close_Btn.Text = "Close";
			this.close_Btn.UseVisualStyleBackColor = true;
			this.close_Btn.Click += new System.EventHandler(close_Btn_Click_1);
			this.info_Lb.AutoSize = true;
			this.info_Lb.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.info_Lb.Location = new System.Drawing.Point(8, 16);
			this.info_Lb.Name = "info_Lb";
			this.info_Lb.Size = new System.Drawing.Size(272, 13);
			this.info_Lb.TabIndex = 8;
			this.info_Lb.Text = "The license is not active. HiStrA will start in Demo mode.";
			this.closeAndStart_Btn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.closeAndStart_Btn.Location = new System.Drawing.Point(418, 11);
			this.closeAndStart_Btn.Name = "closeAndStart_Btn";
			this.closeAndStart_Btn.Size = new System.Drawing.Size(81, 23);
			this.closeAndStart_Btn.TabIndex = 7;
			this.closeAndStart_Btn.Text = "Start HiStrA";
			this.closeAndStart_Btn.UseVisualStyleBackColor = true;
			this.closeAndStart_Btn.Click += new System.EventHandler(close_Btn_Click);
			this.logo_PB.Dock = System.Windows.Forms.DockStyle.Right;
			this.logo_PB.Image = UtilityLibrary.Properties.Resources.HISTRA_BRIDGES_orizz_colore;
			this.logo_PB.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.logo_PB.Location = new System.Drawing.Point(84, 3);
			this.logo_PB.Name = "logo_PB";
			this.tableLayoutPanel1.SetRowSpan(this.logo_PB, 2);
			this.logo_PB.Size = new System.Drawing.Size(374, 128);
			this.logo_PB.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.logo_PB.TabIndex = 13;
			this.logo_PB.TabStop = false;
			this.logo_PB.MouseDown += new System.Windows.Forms.MouseEventHandler(TableLayoutPanel1_MouseDown);
			this.active_Btn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.active_Btn.Location = new System.Drawing.Point(486, 1);
			this.active_Btn.Name = "active_Btn";
			this.active_Btn.Size = new System.Drawing.Size(75, 23);
			this.active_Btn.TabIndex = 12;
			this.active_Btn.Text = "Active";
			this.active_Btn.UseVisualStyleBackColor = true;
			this.active_Btn.Click += new System.EventHandler(active_Btn_Click);
			this.dataLicense_GBox.Controls.Add(this.licenseID_TxB);
			this.dataLicense_GBox.Controls.Add(this.label6);
			this.dataLicense_GBox.Controls.Add(this.moduleSplit);
			this.dataLicense_GBox.Controls.Add(this.mod_info_Lb);
			this.dataLicense_GBox.Controls.Add(this.Label5);
			this.dataLicense_GBox.Controls.Add(this.leaseDate_TxB);
			this.dataLicense_GBox.Controls.Add(this.Label3);
			this.dataLicense_GBox.Controls.Add(this.upDateAllow_TxB);
			this.dataLicense_GBox.Controls.Add(this.Label4);
			this.dataLicense_GBox.Controls.Add(this.software_TxB);
			this.dataLicense_GBox.Controls.Add(this.Label2);
			this.dataLicense_GBox.Controls.Add(this.username_TxB);
			this.dataLicense_GBox.Controls.Add(this.Label1);
			this.dataLicense_GBox.Location = new System.Drawing.Point(4, 29);
			this.dataLicense_GBox.Name = "dataLicense_GBox";
			this.dataLicense_GBox.Size = new System.Drawing.Size(572, 179);
			this.dataLicense_GBox.TabIndex = 11;
			this.dataLicense_GBox.TabStop = false;
			this.dataLicense_GBox.Text = "License Data";
			this.licenseID_TxB.Location = new System.Drawing.Point(86, 42);
			this.licenseID_TxB.Name = "licenseID_TxB";
			this.licenseID_TxB.ReadOnly = true;
			this.licenseID_TxB.Size = new System.Drawing.Size(127, 20);
			this.licenseID_TxB.TabIndex = 17;
			this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label6.Location = new System.Drawing.Point(10, 42);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(70, 19);
			this.label6.TabIndex = 16;
			this.label6.Text = "License id";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.moduleSplit.Location = new System.Drawing.Point(6, 111);
			this.moduleSplit.Name = "moduleSplit";
			this.moduleSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.moduleSplit.Panel1.Controls.Add(this.modules_Dgv);
			this.moduleSplit.Panel2.Controls.Add(this.modulesHAV_Dgv);
			this.moduleSplit.Panel2Collapsed = true;
			this.moduleSplit.Size = new System.Drawing.Size(560, 50);
			this.moduleSplit.TabIndex = 15;
			this.modules_Dgv.AllowUserToAddRows = false;
			this.modules_Dgv.AllowUserToDeleteRows = false;
			this.modules_Dgv.AllowUserToResizeColumns = false;
			this.modules_Dgv.AllowUserToResizeRows = false;
			this.modules_Dgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.modules_Dgv.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
			dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopCenter;
			dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle.Font = new System.Drawing.Font("Tahoma", 8.25f);
			dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.modules_Dgv.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
			this.modules_Dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.modules_Dgv.Columns.AddRange(this.RST_BRcolumn, this.B1_BR_column, this.B2_BR_column, this.B3_BR_column, this.RAIL_BR_column, this.ROAD_BR_column, this.IMP_EXP_BR_column, this.EXP_BR_Column, this.SVA_BR_Column, this.REP_BR_Column);
			this.modules_Dgv.Location = new System.Drawing.Point(4, 3);
			this.modules_Dgv.MultiSelect = false;
			this.modules_Dgv.Name = "modules_Dgv";
			this.modules_Dgv.ReadOnly = true;
			this.modules_Dgv.RowHeadersVisible = false;
			this.modules_Dgv.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.modules_Dgv.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.modules_Dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.modules_Dgv.Size = new System.Drawing.Size(548, 40);
			this.modules_Dgv.TabIndex = 13;
			this.modules_Dgv.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(modules_Dgv_CellClick);
			this.modules_Dgv.MouseLeave += new System.EventHandler(modules_Dgv_MouseLeave);
			this.RST_BRcolumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.RST_BRcolumn.HeaderText = "RST";
			this.RST_BRcolumn.MinimumWidth = 50;
			this.RST_BRcolumn.Name = "RST_BRcolumn";
			this.RST_BRcolumn.ReadOnly = true;
			this.RST_BRcolumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.B1_BR_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.B1_BR_column.HeaderText = "B1";
			this.B1_BR_column.MinimumWidth = 50;
			this.B1_BR_column.Name = "B1_BR_column";
			this.B1_BR_column.ReadOnly = true;
			this.B1_BR_column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.B2_BR_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.B2_BR_column.HeaderText = "B2";
			this.B2_BR_column.MinimumWidth = 50;
			this.B2_BR_column.Name = "B2_BR_column";
			this.B2_BR_column.ReadOnly = true;
			this.B2_BR_column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.B3_BR_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.B3_BR_column.HeaderText = "B3";
			this.B3_BR_column.MinimumWidth = 50;
			this.B3_BR_column.Name = "B3_BR_column";
			this.B3_BR_column.ReadOnly = true;
			this.B3_BR_column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.RAIL_BR_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.RAIL_BR_column.HeaderText = "RAIL";
			this.RAIL_BR_column.MinimumWidth = 50;
			this.RAIL_BR_column.Name = "RAIL_BR_column";
			this.RAIL_BR_column.ReadOnly = true;
			this.RAIL_BR_column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.ROAD_BR_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ROAD_BR_column.HeaderText = "ROAD";
			this.ROAD_BR_column.MinimumWidth = 50;
			this.ROAD_BR_column.Name = "ROAD_BR_column";
			this.ROAD_BR_column.ReadOnly = true;
			this.IMP_EXP_BR_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.IMP_EXP_BR_column.HeaderText = "IMP-EXP";
			this.IMP_EXP_BR_column.MinimumWidth = 50;
			this.IMP_EXP_BR_column.Name = "IMP_EXP_BR_column";
			this.IMP_EXP_BR_column.ReadOnly = true;
			this.IMP_EXP_BR_column.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.EXP_BR_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.EXP_BR_Column.HeaderText = "EXP";
			this.EXP_BR_Column.MinimumWidth = 50;
			this.EXP_BR_Column.Name = "EXP_BR_Column";
			this.EXP_BR_Column.ReadOnly = true;
			this.EXP_BR_Column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.EXP_BR_Column.Visible = false;
			this.SVA_BR_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.SVA_BR_Column.HeaderText = "SVA";
			this.SVA_BR_Column.MinimumWidth = 50;
			this.SVA_BR_Column.Name = "SVA_BR_Column";
			this.SVA_BR_Column.ReadOnly = true;
			this.SVA_BR_Column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.REP_BR_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.REP_BR_Column.HeaderText = "REP";
			this.REP_BR_Column.MinimumWidth = 50;
			this.REP_BR_Column.Name = "REP_BR_Column";
			this.REP_BR_Column.ReadOnly = true;
			this.modulesHAV_Dgv.AllowUserToAddRows = false;
			this.modulesHAV_Dgv.AllowUserToDeleteRows = false;
			this.modulesHAV_Dgv.AllowUserToResizeColumns = false;
			this.modulesHAV_Dgv.AllowUserToResizeRows = false;
			this.modulesHAV_Dgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.modulesHAV_Dgv.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopCenter;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25f);
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.modulesHAV_Dgv.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.modulesHAV_Dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.modulesHAV_Dgv.Columns.AddRange(this.RST_AV_column, this.IMP_EXP_AV_column, this.EXP_AV_column, this.S64_AV_column, this.SVA_AV_column, this.REP_AV_column);
			this.modulesHAV_Dgv.Location = new System.Drawing.Point(6, 4);
			this.modulesHAV_Dgv.MultiSelect = false;
			this.modulesHAV_Dgv.Name = "modulesHAV_Dgv";
			this.modulesHAV_Dgv.ReadOnly = true;
			this.modulesHAV_Dgv.RowHeadersVisible = false;
			this.modulesHAV_Dgv.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.modulesHAV_Dgv.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.modulesHAV_Dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.modulesHAV_Dgv.Size = new System.Drawing.Size(548, 40);
			this.modulesHAV_Dgv.TabIndex = 14;
			this.modulesHAV_Dgv.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(modules_Dgv_CellClick);
			this.modulesHAV_Dgv.MouseLeave += new System.EventHandler(modules_Dgv_MouseLeave);
			this.RST_AV_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.RST_AV_column.HeaderText = "RST";
			this.RST_AV_column.MinimumWidth = 50;
			this.RST_AV_column.Name = "RST_AV_column";
			this.RST_AV_column.ReadOnly = true;
			this.RST_AV_column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.IMP_EXP_AV_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.IMP_EXP_AV_column.HeaderText = "IMP-EXP";
			this.IMP_EXP_AV_column.MinimumWidth = 50;
			this.IMP_EXP_AV_column.Name = "IMP_EXP_AV_column";
			this.IMP_EXP_AV_column.ReadOnly = true;
			this.IMP_EXP_AV_column.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.EXP_AV_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.EXP_AV_column.HeaderText = "EXP";
			this.EXP_AV_column.MinimumWidth = 50;
			this.EXP_AV_column.Name = "EXP_AV_column";
			this.EXP_AV_column.ReadOnly = true;
			this.EXP_AV_column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.EXP_AV_column.Visible = false;
			this.S64_AV_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.S64_AV_column.HeaderText = "S64";
			this.S64_AV_column.MinimumWidth = 50;
			this.S64_AV_column.Name = "S64_AV_column";
			this.S64_AV_column.ReadOnly = true;
			this.SVA_AV_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.SVA_AV_column.HeaderText = "SVA";
			this.SVA_AV_column.MinimumWidth = 50;
			this.SVA_AV_column.Name = "SVA_AV_column";
			this.SVA_AV_column.ReadOnly = true;
			this.SVA_AV_column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.REP_AV_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.REP_AV_column.HeaderText = "REP";
			this.REP_AV_column.MinimumWidth = 50;
			this.REP_AV_column.Name = "REP_AV_column";
			this.REP_AV_column.ReadOnly = true;
			this.mod_info_Lb.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.mod_info_Lb.Location = new System.Drawing.Point(8, 159);
			this.mod_info_Lb.Name = "mod_info_Lb";
			this.mod_info_Lb.Size = new System.Drawing.Size(557, 13);
			this.mod_info_Lb.TabIndex = 9;
			this.mod_info_Lb.Text = "Module...";
			this.mod_info_Lb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.Label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label5.Location = new System.Drawing.Point(8, 97);
			this.Label5.Name = "Label5";
			this.Label5.Size = new System.Drawing.Size(125, 13);
			this.Label5.TabIndex = 14;
			this.Label5.Text = "Active Modules";
			this.Label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.leaseDate_TxB.Location = new System.Drawing.Point(431, 42);
			this.leaseDate_TxB.Name = "leaseDate_TxB";
			this.leaseDate_TxB.ReadOnly = true;
			this.leaseDate_TxB.Size = new System.Drawing.Size(127, 20);
			this.leaseDate_TxB.TabIndex = 12;
			this.Label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label3.Location = new System.Drawing.Point(286, 45);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(139, 13);
			this.Label3.TabIndex = 11;
			this.Label3.Text = "License Expiration";
			this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.upDateAllow_TxB.Location = new System.Drawing.Point(431, 18);
			this.upDateAllow_TxB.Name = "upDateAllow_TxB";
			this.upDateAllow_TxB.ReadOnly = true;
			this.upDateAllow_TxB.Size = new System.Drawing.Size(127, 20);
			this.upDateAllow_TxB.TabIndex = 10;
			this.Label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label4.Location = new System.Drawing.Point(286, 21);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(139, 13);
			this.Label4.TabIndex = 9;
			this.Label4.Text = "Updates Expiration";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.software_TxB.Location = new System.Drawing.Point(86, 67);
			this.software_TxB.Name = "software_TxB";
			this.software_TxB.ReadOnly = true;
			this.software_TxB.Size = new System.Drawing.Size(127, 20);
			this.software_TxB.TabIndex = 8;
			this.Label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label2.Location = new System.Drawing.Point(10, 66);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(70, 20);
			this.Label2.TabIndex = 7;
			this.Label2.Text = "Version";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.username_TxB.Location = new System.Drawing.Point(86, 17);
			this.username_TxB.Name = "username_TxB";
			this.username_TxB.ReadOnly = true;
			this.username_TxB.Size = new System.Drawing.Size(127, 20);
			this.username_TxB.TabIndex = 6;
			this.Label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label1.Location = new System.Drawing.Point(10, 19);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(70, 19);
			this.Label1.TabIndex = 0;
			this.Label1.Text = "User Name";
			this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.token_Txb.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.token_Txb.Location = new System.Drawing.Point(153, 3);
			this.token_Txb.Name = "token_Txb";
			this.token_Txb.Size = new System.Drawing.Size(312, 20);
			this.token_Txb.TabIndex = 10;
			this.Label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label8.Location = new System.Drawing.Point(7, 6);
			this.Label8.Name = "Label8";
			this.Label8.Size = new System.Drawing.Size(107, 17);
			this.Label8.TabIndex = 9;
			this.Label8.Text = "Activation code";
			this.Label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.button1.BackColor = System.Drawing.Color.Transparent;
			this.button1.FlatAppearance.BorderSize = 0;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Image = (System.Drawing.Image)componentResourceManager.GetObject("button1.Image");
			this.button1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button1.Location = new System.Drawing.Point(120, 1);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(28, 23);
			this.button1.TabIndex = 15;
			this.button1.UseVisualStyleBackColor = false;
			this.button1.Click += new System.EventHandler(button1_Click);
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 78.30508f));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 21.69492f));
			this.tableLayoutPanel1.Controls.Add(this.Label_release, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.logo_PB, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 114f));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 86f));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(590, 392);
			this.tableLayoutPanel1.TabIndex = 16;
			this.tableLayoutPanel1.MouseDown += new System.Windows.Forms.MouseEventHandler(TableLayoutPanel1_MouseDown);
			this.Label_release.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Label_release.Font = new System.Drawing.Font("Segoe UI Variable Display", 15.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.Label_release.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_release.Location = new System.Drawing.Point(464, 0);
			this.Label_release.Name = "Label_release";
			this.Label_release.Size = new System.Drawing.Size(123, 114);
			this.Label_release.TabIndex = 18;
			this.Label_release.Text = "2026.00.00";
			this.Label_release.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.Label_release.MouseDown += new System.Windows.Forms.MouseEventHandler(TableLayoutPanel1_MouseDown);
			this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
			this.panel1.Controls.Add(this.token_Txb);
			this.panel1.Controls.Add(this.Label8);
			this.panel1.Controls.Add(this.button1);
			this.panel1.Controls.Add(this.dataLicense_GBox);
			this.panel1.Controls.Add(this.GroupBox2);
			this.panel1.Controls.Add(this.active_Btn);
			this.panel1.Location = new System.Drawing.Point(3, 137);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(584, 252);
			this.panel1.TabIndex = 17;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			base.ClientSize = new System.Drawing.Size(590, 392);
			base.ControlBox = false;
			base.Controls.Add(this.tableLayoutPanel1);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "frmActiveLicense";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "frmActiveLicense";
			base.TopMost = true;
			this.GroupBox2.ResumeLayout(false);
			this.GroupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.logo_PB).EndInit();
			this.dataLicense_GBox.ResumeLayout(false);
			this.dataLicense_GBox.PerformLayout();
			this.moduleSplit.Panel1.ResumeLayout(false);
			this.moduleSplit.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.moduleSplit).EndInit();
			this.moduleSplit.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.modules_Dgv).EndInit();
			((System.ComponentModel.ISupportInitialize)this.modulesHAV_Dgv).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
