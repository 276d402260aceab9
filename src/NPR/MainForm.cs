/*
 * Starts the NPR program and runs its main window. Main shows the splash before building the
 * project from the appSettings, so the splash stays up while settings are parsed; a missing or
 * malformed setting throws before the window exists. The constructor draws the signal's CCDF in
 * the docked view, and the Load handler lets the splash close. Each measurement menu item opens a
 * modal dialog on the one shared project, so all dialogs use the same signal, instrument objects
 * and open connections.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Windows.Forms;

namespace Agilent.SYVOTOR.NPR
{
	/// <summary>
	/// The main window: the signal's CCDF against Gaussian noise, and the menus that open the
	/// measurement dialogs.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem fileMenuItem;
		private System.Windows.Forms.MenuItem exitMenuItem;
		private System.Windows.Forms.MenuItem measurementMenuItem;
		private System.Windows.Forms.MenuItem selfTestMenuItem;
		private System.Windows.Forms.MenuItem applyCorrectionMenuItem;
		private System.Windows.Forms.MenuItem verifyMenuItem;
		private System.Windows.Forms.MenuItem helpMenuItem;
		private System.Windows.Forms.MenuItem aboutMenuItem;
		private CCDFView ccdfView;
		private System.ComponentModel.Container components = null;

		private AgtNPRProject project;
		/// <summary>
		/// Kept only so the Load handler can flag the splash; this form never closes it itself.
		/// </summary>
		private SplashForm splash;

		public MainForm(AgtNPRProject project, SplashForm splash)
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			this.project = project;
			this.splash = splash;
			this.Text = ProductName;
			// ComputeCCDF synthesizes the whole uncorrected waveform here, before the window first
			// shows, so a large ToneCount delays its appearance.
			ccdfView.Data = project.Signal.ComputeCCDF();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.fileMenuItem = new System.Windows.Forms.MenuItem();
			this.exitMenuItem = new System.Windows.Forms.MenuItem();
			this.measurementMenuItem = new System.Windows.Forms.MenuItem();
			this.selfTestMenuItem = new System.Windows.Forms.MenuItem();
			this.applyCorrectionMenuItem = new System.Windows.Forms.MenuItem();
			this.verifyMenuItem = new System.Windows.Forms.MenuItem();
			this.helpMenuItem = new System.Windows.Forms.MenuItem();
			this.aboutMenuItem = new System.Windows.Forms.MenuItem();
			this.ccdfView = new CCDFView();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.fileMenuItem,
																					 this.measurementMenuItem,
																					 this.helpMenuItem});
			// 
			// fileMenuItem
			// 
			this.fileMenuItem.Index = 0;
			this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.exitMenuItem});
			this.fileMenuItem.Text = "&File";
			// 
			// exitMenuItem
			// 
			this.exitMenuItem.Index = 0;
			this.exitMenuItem.Text = "E&xit";
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			// 
			// measurementMenuItem
			// 
			this.measurementMenuItem.Index = 1;
			this.measurementMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.selfTestMenuItem,
																								this.applyCorrectionMenuItem,
																								this.verifyMenuItem});
			this.measurementMenuItem.Text = "&Measurement";
			// 
			// selfTestMenuItem
			// 
			this.selfTestMenuItem.Index = 0;
			this.selfTestMenuItem.Text = "&Self Test...";
			this.selfTestMenuItem.Click += new System.EventHandler(this.selfTestMenuItem_Click);
			// 
			// applyCorrectionMenuItem
			// 
			this.applyCorrectionMenuItem.Index = 1;
			this.applyCorrectionMenuItem.Text = "&Apply Correction...";
			this.applyCorrectionMenuItem.Click += new System.EventHandler(this.applyCorrectionMenuItem_Click);
			// 
			// verifyMenuItem
			// 
			this.verifyMenuItem.Index = 2;
			this.verifyMenuItem.Text = "&Verify...";
			this.verifyMenuItem.Click += new System.EventHandler(this.verifyMenuItem_Click);
			// 
			// helpMenuItem
			// 
			this.helpMenuItem.Index = 2;
			this.helpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.aboutMenuItem});
			this.helpMenuItem.Text = "&Help";
			// 
			// aboutMenuItem
			// 
			this.aboutMenuItem.Index = 0;
			this.aboutMenuItem.Text = "&About...";
			this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
			// 
			// ccdfView
			// 
			this.ccdfView.BackColor = System.Drawing.SystemColors.Window;
			this.ccdfView.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
			this.ccdfView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ccdfView.Name = "ccdfView";
			this.ccdfView.TabIndex = 0;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(560, 400);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ccdfView});
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			SplashForm splash = new SplashForm();
			splash.Show();

			AgtNPRProject project = new AgtNPRProject(ConfigurationSettings.AppSettings);
			Application.Run(new MainForm(project, splash));
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// The splash closes itself once its minimum time is up.
			splash.ReadyToClose = true;
		}

		private void exitMenuItem_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void selfTestMenuItem_Click(object sender, System.EventArgs e)
		{
			SelfTestForm selfTestForm = new SelfTestForm(project);
			selfTestForm.ShowDialog(this);
		}

		private void applyCorrectionMenuItem_Click(object sender, System.EventArgs e)
		{
			// True opens the dialog for Apply Correction and false for Verify; both take the same
			// project, so corrections left in its AgtNPRCorrections by an apply are what a later
			// verify plays.
			FeedbackForm feedbackForm = new FeedbackForm(project, true);
			feedbackForm.ShowDialog(this);
		}

		private void verifyMenuItem_Click(object sender, System.EventArgs e)
		{
			FeedbackForm feedbackForm = new FeedbackForm(project, false);
			feedbackForm.ShowDialog(this);
		}

		private void aboutMenuItem_Click(object sender, System.EventArgs e)
		{
			AboutForm aboutForm = new AboutForm();
			// The release date is the date this build of the program was made.
			aboutForm.ReleaseDate = File.GetLastWriteTime(Application.ExecutablePath).ToShortDateString();
			aboutForm.ShowDialog(this);
		}
	}
}
