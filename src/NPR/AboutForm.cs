/*
 * Shows a borderless about box over a stretched background image, with the version from
 * AppVersionInfo and a release date the caller sets through ReleaseDate before the form loads. On
 * load the form switches to an I-beam cursor and starts the timer; the first tick stops the timer,
 * repaints and restores the default cursor.
 */
namespace Agilent.SYVOTOR.NPR {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	///		Summary description for AboutForm.
	/// </summary>
	public class AboutForm : Form {
		private Timer timer1;
		private Button btOK;
		private Label txtAppInfo;
		private Label txtReleaseDate;
		private Label label1;
		private System.ComponentModel.IContainer components;

		private string appTitle = "";
		private string relDate = "";
		private string year = "";

		public AboutForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Improve control drawing.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// UserPaint with AllPaintingInWmPaint skips the separate background erase, so the
			// Paint handler does all the drawing; DoubleBuffer draws off-screen to avoid flicker.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
		}

		/// <summary>
		///		Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.btOK = new System.Windows.Forms.Button();
			this.txtAppInfo = new System.Windows.Forms.Label();
			this.txtReleaseDate = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// btOK
			// 
			this.btOK.BackColor = System.Drawing.SystemColors.Control;
			this.btOK.Location = new System.Drawing.Point(320, 256);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(56, 24);
			this.btOK.TabIndex = 0;
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// txtAppInfo
			// 
			this.txtAppInfo.BackColor = System.Drawing.Color.Transparent;
			this.txtAppInfo.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtAppInfo.ForeColor = System.Drawing.Color.White;
			this.txtAppInfo.Location = new System.Drawing.Point(184, 128);
			this.txtAppInfo.Name = "txtAppInfo";
			this.txtAppInfo.Size = new System.Drawing.Size(152, 16);
			this.txtAppInfo.TabIndex = 1;
			this.txtAppInfo.Text = "app info";
			// 
			// txtReleaseDate
			// 
			this.txtReleaseDate.BackColor = System.Drawing.Color.Transparent;
			this.txtReleaseDate.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtReleaseDate.ForeColor = System.Drawing.Color.White;
			this.txtReleaseDate.Location = new System.Drawing.Point(184, 144);
			this.txtReleaseDate.Name = "txtReleaseDate";
			this.txtReleaseDate.Size = new System.Drawing.Size(200, 16);
			this.txtReleaseDate.TabIndex = 2;
			this.txtReleaseDate.Text = "release date";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Arial Black", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.AliceBlue;
			this.label1.Location = new System.Drawing.Point(299, 239);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "2003 - 2005";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// AboutForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(57)), ((System.Byte)(114)));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(388, 291);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtReleaseDate);
			this.Controls.Add(this.txtAppInfo);
			this.Controls.Add(this.btOK);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.AboutForm_Load);
			this.Paint += new PaintEventHandler(this.AboutForm_Paint);
			this.ResumeLayout(false);

		}
		#endregion

		private void AboutForm_Load(object sender, System.EventArgs e) {
			this.Cursor = Cursors.IBeam;

			// The version comes from AppVersionInfo, which matches the AssemblyVersion attribute;
			// Mono's ProductVersion does not read that attribute and gives 1.0.0.0.
			txtAppInfo.Text = "Version: " + AppVersionInfo.Version;
			// If ReleaseDate was not set before the form loaded, the empty default leaves only the
			// "Release Date: " prefix.
			txtReleaseDate.Text = "Release Date: " + relDate;

			timer1.Enabled = true;
		}

		public string ApplicationTitle {
			get { return appTitle; }
			set { appTitle = value; }
		}

		public string ReleaseDate {
			get { return relDate; }
			set { relDate = value; }
		}

		public string CopyrightYear {
			get { return year; }
			set { year = value; }
		}

		private void timer1_Tick(object sender, System.EventArgs e) {
			// Turning the timer off first makes this handler run only once.
			timer1.Enabled = false;
			Refresh();
			this.Cursor = Cursors.Default;
		}

		private void btOK_Click(object sender, System.EventArgs e) {
			Close();
		}

		private void AboutForm_Paint(object sender, PaintEventArgs e) {
            // Stretches the background image to fill the whole client area.
            e.Graphics.DrawImage(BackgroundImage, ClientRectangle);
		}

    }
}
