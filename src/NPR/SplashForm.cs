/*
 * Shows a borderless, topmost splash window that closes when clicked, or on a timer tick after its
 * owner sets ReadyToClose. The first tick comes 5000 ms after the form is created. The timer then
 * polls every 100 ms until the flag is set. The background image is drawn by the form itself, with
 * double buffering.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.SYVOTOR.NPR
{
	public class SplashForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer splashTimer;
		private System.Windows.Forms.Label label1;
		private bool readyToClose = false;
		private string appTitle = "";
		private string year = "";
		private System.ComponentModel.IContainer components;

		public SplashForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// These three styles together make the form paint itself in a single buffered pass,
			// which is done by SplashForm_Paint.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true); 
			SetStyle(ControlStyles.AllPaintingInWmPaint, true); 
		}
		
		public bool ReadyToClose {
			get { return readyToClose; }
			set { readyToClose = value; }
		}

		public string ApplicationTitle
		{
			get {return appTitle;}
			set { appTitle = value;}
		}

		public string CopyrightYear
		{
			get {return year;}
			set { year = value;}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SplashForm));
			this.splashTimer = new System.Windows.Forms.Timer(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// splashTimer
			// 
			this.splashTimer.Enabled = true;
			this.splashTimer.Interval = 5000;
			this.splashTimer.Tick += new System.EventHandler(this.splashTimer_Tick);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(57)), ((System.Byte)(114)));
			this.label1.Font = new System.Drawing.Font("Arial Black", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.AliceBlue;
			this.label1.Location = new System.Drawing.Point(344, 238);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = " 2003 - 2005";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SplashForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(432, 272);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SplashForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SplashForm";
			this.TopMost = true;
			this.Click += new System.EventHandler(this.SplashForm_Click);
			this.Load += new System.EventHandler(this.SplashForm_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SplashForm_Paint);
			this.ResumeLayout(false);
		}
		#endregion

		private void splashTimer_Tick(object sender, System.EventArgs e)
		{
			// Trace: at 5000 ms, if the flag is still false, the interval drops to 100. The form
			// then closes within about 100 ms of the flag being set.
			if (readyToClose == true) {
				splashTimer.Stop();
				this.Close();
			} else 
				splashTimer.Interval = 100;
		}

		private void SplashForm_Load(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.IBeam;
			splashTimer.Enabled = true;
		}

		private void SplashForm_Click(object sender, System.EventArgs e)
		{
			splashTimer.Stop();
			this.Close();
		}
		private void SplashForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Drawing into ClientRectangle scales the image to fill the whole client area.
			e.Graphics.DrawImage(this.BackgroundImage, ClientRectangle);
		}
	}
}
