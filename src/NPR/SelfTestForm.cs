/*
 * Runs a fixed chain of checks on the project's signal generator and spectrum analyzer, and shows
 * each check's result as an icon beside its label. On load the form disables Close and starts a
 * timer. The first tick stops the timer and starts a worker thread that runs RunSelfTest, so the
 * dialog can paint while the checks block. Most checks run only if the check they depend on
 * passed. The worker changes controls only through helpers that marshal to the UI thread with
 * Invoke. Close is enabled again when the chain ends, whatever the results.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace Agilent.SYVOTOR.NPR
{
	public class SelfTestForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.GroupBox sgGroupBox;
		private System.Windows.Forms.Label sgSoftwareOptionLabel;
		private System.Windows.Forms.Label sgARBLabel;
		private System.Windows.Forms.Label sgFirmwareCompatibilityLabel;
		private System.Windows.Forms.Label sgModelSupportLabel;
		private System.Windows.Forms.Label sgTestIOLabel;
		private System.Windows.Forms.GroupBox saGroupBox;
		private System.Windows.Forms.Label saRFReferenceLabel;
		private System.Windows.Forms.Label saRFConnectionLabel;
		private System.Windows.Forms.Label saFirmwareCompatibilityLabel;
		private System.Windows.Forms.Label saModelSupportLabel;
		private System.Windows.Forms.Label saTestIOLabel;
		private System.Windows.Forms.Label sgTestIOPassFailLabel;
		private System.Windows.Forms.Label sgModelSupportPassFailLabel;
		private System.Windows.Forms.Label sgFirmwareCompatibilityPassFailLabel;
		private System.Windows.Forms.Label sgARBPassFailLabel;
		private System.Windows.Forms.Label sgSoftwareOptionPassFailLabel;
		private System.Windows.Forms.Label saRFConnectionPassFailLabel;
		private System.Windows.Forms.Label saRFReferencePassFailLabel;
		private System.Windows.Forms.Label saTestIOPassFailLabel;
		private System.Windows.Forms.Label saFirmwareCompatibilityPassFailLabel;
		private System.Windows.Forms.Label saModelSupportPassFailLabel;
		private System.Windows.Forms.ImageList statusImageList;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.Timer startTimer;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Provides the SignalGenerator and SpectrumAnalyzer objects that the checks call. It is
		/// set once, in the constructor.
		/// </summary>
		private AgtNPRProject project;

		public SelfTestForm( AgtNPRProject project )
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			// Setup the class
			this.project = project;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The image list and start timer were created with components as their container, so
			// disposing it releases both of them.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelfTestForm));
			this.sgGroupBox = new System.Windows.Forms.GroupBox();
			this.sgTestIOPassFailLabel = new System.Windows.Forms.Label();
			this.sgSoftwareOptionLabel = new System.Windows.Forms.Label();
			this.sgARBLabel = new System.Windows.Forms.Label();
			this.sgFirmwareCompatibilityLabel = new System.Windows.Forms.Label();
			this.sgModelSupportLabel = new System.Windows.Forms.Label();
			this.sgTestIOLabel = new System.Windows.Forms.Label();
			this.sgModelSupportPassFailLabel = new System.Windows.Forms.Label();
			this.sgFirmwareCompatibilityPassFailLabel = new System.Windows.Forms.Label();
			this.sgARBPassFailLabel = new System.Windows.Forms.Label();
			this.sgSoftwareOptionPassFailLabel = new System.Windows.Forms.Label();
			this.saGroupBox = new System.Windows.Forms.GroupBox();
			this.saRFReferenceLabel = new System.Windows.Forms.Label();
			this.saRFConnectionLabel = new System.Windows.Forms.Label();
			this.saFirmwareCompatibilityLabel = new System.Windows.Forms.Label();
			this.saModelSupportLabel = new System.Windows.Forms.Label();
			this.saTestIOLabel = new System.Windows.Forms.Label();
			this.saRFConnectionPassFailLabel = new System.Windows.Forms.Label();
			this.saRFReferencePassFailLabel = new System.Windows.Forms.Label();
			this.saTestIOPassFailLabel = new System.Windows.Forms.Label();
			this.saFirmwareCompatibilityPassFailLabel = new System.Windows.Forms.Label();
			this.saModelSupportPassFailLabel = new System.Windows.Forms.Label();
			this.closeButton = new System.Windows.Forms.Button();
			this.statusImageList = new System.Windows.Forms.ImageList(this.components);
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.startTimer = new System.Windows.Forms.Timer(this.components);
			this.sgGroupBox.SuspendLayout();
			this.saGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// sgGroupBox
			// 
			this.sgGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.sgTestIOPassFailLabel,
																					 this.sgSoftwareOptionLabel,
																					 this.sgARBLabel,
																					 this.sgFirmwareCompatibilityLabel,
																					 this.sgModelSupportLabel,
																					 this.sgTestIOLabel,
																					 this.sgModelSupportPassFailLabel,
																					 this.sgFirmwareCompatibilityPassFailLabel,
																					 this.sgARBPassFailLabel,
																					 this.sgSoftwareOptionPassFailLabel});
			this.sgGroupBox.Location = new System.Drawing.Point(16, 16);
			this.sgGroupBox.Name = "sgGroupBox";
			this.sgGroupBox.Size = new System.Drawing.Size(208, 160);
			this.sgGroupBox.TabIndex = 3;
			this.sgGroupBox.TabStop = false;
			this.sgGroupBox.Text = "Signal Generator Tests";
			// 
			// sgTestIOPassFailLabel
			// 
			this.sgTestIOPassFailLabel.Location = new System.Drawing.Point(16, 32);
			this.sgTestIOPassFailLabel.Name = "sgTestIOPassFailLabel";
			this.sgTestIOPassFailLabel.Size = new System.Drawing.Size(16, 16);
			this.sgTestIOPassFailLabel.TabIndex = 9;
			// 
			// sgSoftwareOptionLabel
			// 
			this.sgSoftwareOptionLabel.Location = new System.Drawing.Point(40, 128);
			this.sgSoftwareOptionLabel.Name = "sgSoftwareOptionLabel";
			this.sgSoftwareOptionLabel.Size = new System.Drawing.Size(144, 16);
			this.sgSoftwareOptionLabel.TabIndex = 8;
			this.sgSoftwareOptionLabel.Text = "Software Option";
			// 
			// sgARBLabel
			// 
			this.sgARBLabel.Location = new System.Drawing.Point(40, 104);
			this.sgARBLabel.Name = "sgARBLabel";
			this.sgARBLabel.Size = new System.Drawing.Size(144, 16);
			this.sgARBLabel.TabIndex = 6;
			this.sgARBLabel.Text = "ARB Present";
			// 
			// sgFirmwareCompatibilityLabel
			// 
			this.sgFirmwareCompatibilityLabel.Location = new System.Drawing.Point(40, 80);
			this.sgFirmwareCompatibilityLabel.Name = "sgFirmwareCompatibilityLabel";
			this.sgFirmwareCompatibilityLabel.Size = new System.Drawing.Size(144, 16);
			this.sgFirmwareCompatibilityLabel.TabIndex = 4;
			this.sgFirmwareCompatibilityLabel.Text = "Firmware Compatibility";
			// 
			// sgModelSupportLabel
			// 
			this.sgModelSupportLabel.Location = new System.Drawing.Point(40, 56);
			this.sgModelSupportLabel.Name = "sgModelSupportLabel";
			this.sgModelSupportLabel.Size = new System.Drawing.Size(144, 16);
			this.sgModelSupportLabel.TabIndex = 2;
			this.sgModelSupportLabel.Text = "Model Support";
			// 
			// sgTestIOLabel
			// 
			this.sgTestIOLabel.Location = new System.Drawing.Point(40, 32);
			this.sgTestIOLabel.Name = "sgTestIOLabel";
			this.sgTestIOLabel.Size = new System.Drawing.Size(144, 16);
			this.sgTestIOLabel.TabIndex = 0;
			this.sgTestIOLabel.Text = "I/O Connection";
			// 
			// sgModelSupportPassFailLabel
			// 
			this.sgModelSupportPassFailLabel.Location = new System.Drawing.Point(16, 56);
			this.sgModelSupportPassFailLabel.Name = "sgModelSupportPassFailLabel";
			this.sgModelSupportPassFailLabel.Size = new System.Drawing.Size(16, 16);
			this.sgModelSupportPassFailLabel.TabIndex = 9;
			// 
			// sgFirmwareCompatibilityPassFailLabel
			// 
			this.sgFirmwareCompatibilityPassFailLabel.Location = new System.Drawing.Point(16, 80);
			this.sgFirmwareCompatibilityPassFailLabel.Name = "sgFirmwareCompatibilityPassFailLabel";
			this.sgFirmwareCompatibilityPassFailLabel.Size = new System.Drawing.Size(16, 16);
			this.sgFirmwareCompatibilityPassFailLabel.TabIndex = 9;
			// 
			// sgARBPassFailLabel
			// 
			this.sgARBPassFailLabel.Location = new System.Drawing.Point(16, 104);
			this.sgARBPassFailLabel.Name = "sgARBPassFailLabel";
			this.sgARBPassFailLabel.Size = new System.Drawing.Size(16, 16);
			this.sgARBPassFailLabel.TabIndex = 9;
			// 
			// sgSoftwareOptionPassFailLabel
			// 
			this.sgSoftwareOptionPassFailLabel.Location = new System.Drawing.Point(16, 128);
			this.sgSoftwareOptionPassFailLabel.Name = "sgSoftwareOptionPassFailLabel";
			this.sgSoftwareOptionPassFailLabel.Size = new System.Drawing.Size(16, 16);
			this.sgSoftwareOptionPassFailLabel.TabIndex = 9;
			// 
			// saGroupBox
			// 
			this.saGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.saRFReferenceLabel,
																					 this.saRFConnectionLabel,
																					 this.saFirmwareCompatibilityLabel,
																					 this.saModelSupportLabel,
																					 this.saTestIOLabel,
																					 this.saRFConnectionPassFailLabel,
																					 this.saRFReferencePassFailLabel,
																					 this.saTestIOPassFailLabel,
																					 this.saFirmwareCompatibilityPassFailLabel,
																					 this.saModelSupportPassFailLabel});
			this.saGroupBox.Location = new System.Drawing.Point(248, 16);
			this.saGroupBox.Name = "saGroupBox";
			this.saGroupBox.Size = new System.Drawing.Size(208, 160);
			this.saGroupBox.TabIndex = 4;
			this.saGroupBox.TabStop = false;
			this.saGroupBox.Text = "Spectrum Analyzer Tests";
			// 
			// saRFReferenceLabel
			// 
			this.saRFReferenceLabel.Location = new System.Drawing.Point(48, 128);
			this.saRFReferenceLabel.Name = "saRFReferenceLabel";
			this.saRFReferenceLabel.Size = new System.Drawing.Size(144, 16);
			this.saRFReferenceLabel.TabIndex = 8;
			this.saRFReferenceLabel.Text = "RF Reference";
			// 
			// saRFConnectionLabel
			// 
			this.saRFConnectionLabel.Location = new System.Drawing.Point(48, 104);
			this.saRFConnectionLabel.Name = "saRFConnectionLabel";
			this.saRFConnectionLabel.Size = new System.Drawing.Size(144, 16);
			this.saRFConnectionLabel.TabIndex = 6;
			this.saRFConnectionLabel.Text = "RF Connection";
			// 
			// saFirmwareCompatibilityLabel
			// 
			this.saFirmwareCompatibilityLabel.Location = new System.Drawing.Point(48, 80);
			this.saFirmwareCompatibilityLabel.Name = "saFirmwareCompatibilityLabel";
			this.saFirmwareCompatibilityLabel.Size = new System.Drawing.Size(144, 16);
			this.saFirmwareCompatibilityLabel.TabIndex = 4;
			this.saFirmwareCompatibilityLabel.Text = "Firmware Compatibility";
			// 
			// saModelSupportLabel
			// 
			this.saModelSupportLabel.Location = new System.Drawing.Point(48, 56);
			this.saModelSupportLabel.Name = "saModelSupportLabel";
			this.saModelSupportLabel.Size = new System.Drawing.Size(144, 16);
			this.saModelSupportLabel.TabIndex = 2;
			this.saModelSupportLabel.Text = "Model Support";
			// 
			// saTestIOLabel
			// 
			this.saTestIOLabel.Location = new System.Drawing.Point(48, 32);
			this.saTestIOLabel.Name = "saTestIOLabel";
			this.saTestIOLabel.Size = new System.Drawing.Size(144, 16);
			this.saTestIOLabel.TabIndex = 0;
			this.saTestIOLabel.Text = "I/O Connection";
			// 
			// saRFConnectionPassFailLabel
			// 
			this.saRFConnectionPassFailLabel.Location = new System.Drawing.Point(24, 104);
			this.saRFConnectionPassFailLabel.Name = "saRFConnectionPassFailLabel";
			this.saRFConnectionPassFailLabel.Size = new System.Drawing.Size(16, 16);
			this.saRFConnectionPassFailLabel.TabIndex = 9;
			// 
			// saRFReferencePassFailLabel
			// 
			this.saRFReferencePassFailLabel.Location = new System.Drawing.Point(24, 128);
			this.saRFReferencePassFailLabel.Name = "saRFReferencePassFailLabel";
			this.saRFReferencePassFailLabel.Size = new System.Drawing.Size(16, 16);
			this.saRFReferencePassFailLabel.TabIndex = 9;
			// 
			// saTestIOPassFailLabel
			// 
			this.saTestIOPassFailLabel.Location = new System.Drawing.Point(24, 32);
			this.saTestIOPassFailLabel.Name = "saTestIOPassFailLabel";
			this.saTestIOPassFailLabel.Size = new System.Drawing.Size(16, 16);
			this.saTestIOPassFailLabel.TabIndex = 9;
			// 
			// saFirmwareCompatibilityPassFailLabel
			// 
			this.saFirmwareCompatibilityPassFailLabel.Location = new System.Drawing.Point(24, 80);
			this.saFirmwareCompatibilityPassFailLabel.Name = "saFirmwareCompatibilityPassFailLabel";
			this.saFirmwareCompatibilityPassFailLabel.Size = new System.Drawing.Size(16, 16);
			this.saFirmwareCompatibilityPassFailLabel.TabIndex = 9;
			// 
			// saModelSupportPassFailLabel
			// 
			this.saModelSupportPassFailLabel.Location = new System.Drawing.Point(24, 56);
			this.saModelSupportPassFailLabel.Name = "saModelSupportPassFailLabel";
			this.saModelSupportPassFailLabel.Size = new System.Drawing.Size(16, 16);
			this.saModelSupportPassFailLabel.TabIndex = 9;
			// 
			// closeButton
			// 
			this.closeButton.Location = new System.Drawing.Point(200, 192);
			this.closeButton.Name = "closeButton";
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "Close";
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// statusImageList
			// 
			this.statusImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth16Bit;
			this.statusImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.statusImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("statusImageList.ImageStream")));
			this.statusImageList.TransparentColor = System.Drawing.Color.White;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 226);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(474, 22);
			this.statusBar.TabIndex = 5;
			// 
			// startTimer
			// 
			this.startTimer.Tick += new System.EventHandler(this.startTimer_Tick);
			// 
			// SelfTestForm
			// 
			this.AcceptButton = this.closeButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(474, 248);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.statusBar,
																		  this.closeButton,
																		  this.sgGroupBox,
																		  this.saGroupBox});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SelfTestForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Self Test";
			this.Load += new System.EventHandler(this.SelfTestForm_Load);
			this.sgGroupBox.ResumeLayout(false);
			this.saGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void SelfTestForm_Load(object sender, System.EventArgs e)
		{
			// The button stays disabled until the worker's final Invoke of EnableCloseButton. The
			// form has no control box, and Enter triggers the disabled AcceptButton, which does
			// nothing.
			closeButton.Enabled = false;
			startTimer.Start();
		}

		private void startTimer_Tick(object sender, System.EventArgs e)
		{
			// Stopping the timer first makes it fire only once. The checks run on a new thread so
			// that the UI thread stays free to paint and to run the worker's Invoke calls.
			startTimer.Stop();

			Thread thread = new Thread( new ThreadStart( RunSelfTest ) );
			thread.Start();
		}

		/// <summary>
		/// The signal generator chain runs I/O, then model, then firmware, then ARB and software
		/// option. The analyzer chain runs I/O, then model, then firmware, then RF connection, then
		/// RF reference. A skipped check keeps its false flag and an empty icon. For example, if
		/// the generator's TestIO throws, every later generator check and both RF checks are
		/// skipped. The analyzer's I/O, model and firmware checks still run.
		/// </summary>
		private void RunSelfTest()
		{
			SetStatus( "Testing..." );

			bool sgTestIOPassed = false;

			try
			{
				BeginTest( sgTestIOPassFailLabel );
				project.SignalGenerator.TestIO();
				PassTest( sgTestIOPassFailLabel );
				sgTestIOPassed = true;
			}
			catch( Exception exception )
			{
				SetStatus( "Signal Generator I/O test failed" );
				FailTest( sgTestIOPassFailLabel );
				// Invoke is synchronous and the box is modal, so the worker waits here until the
				// user dismisses the warning.
				ShowWarning( exception.Message );
			}

			bool sgModelSupportPassed = false;

			if ( sgTestIOPassed )
			{
				BeginTest( sgModelSupportPassFailLabel );

				if ( project.SignalGenerator.IsModelSupported() )
				{
					PassTest( sgModelSupportPassFailLabel );
					sgModelSupportPassed = true;
				}
				else
				{
					SetStatus( "Signal Generator model is not supported" );
					FailTest( sgModelSupportPassFailLabel );
				}
			}

			bool sgFirmwareCompatibilityPassed = false;

			if ( sgModelSupportPassed )
			{
				BeginTest( sgFirmwareCompatibilityPassFailLabel );

				if ( project.SignalGenerator.HasCompatibleFirmware() )
				{
					PassTest( sgFirmwareCompatibilityPassFailLabel );
					sgFirmwareCompatibilityPassed = true;
				}
				else
				{
					SetStatus( "Signal Generator does not have compatible firmware" );
					FailTest( sgFirmwareCompatibilityPassFailLabel );
				}
			}

			bool sgARBPassed = false;

			if ( sgFirmwareCompatibilityPassed )
			{
				BeginTest( sgARBPassFailLabel );

				if ( project.SignalGenerator.HasARB() )
				{
					PassTest( sgARBPassFailLabel );
					sgARBPassed = true;
				}
				else
				{
					SetStatus( "Signal Generator is not equipped with an ARB" );
					FailTest( sgARBPassFailLabel );
				}
			}

			bool sgSoftwareOptionPassed = false;

			// This check depends on the firmware result, not on the ARB result, so it still runs
			// when the ARB check fails.
			if ( sgFirmwareCompatibilityPassed )
			{
				BeginTest( sgSoftwareOptionPassFailLabel );

				if ( project.SignalGenerator.HasSoftwareOption() )
				{
					PassTest( sgSoftwareOptionPassFailLabel );
					sgSoftwareOptionPassed = true;
				}
				else
				{
					SetStatus( "Signal Generator does not have the required software option" );
					FailTest( sgSoftwareOptionPassFailLabel );
				}
			}

			bool saTestIOPassed = false;

			try
			{
				BeginTest( saTestIOPassFailLabel );
				project.SpectrumAnalyzer.TestIO();
				PassTest( saTestIOPassFailLabel );
				saTestIOPassed = true;
			}
			catch( Exception exception )
			{
				SetStatus( "Spectrum Analyzer I/O test failed" );
				FailTest( saTestIOPassFailLabel );
				ShowWarning( exception.Message );
			}

			bool saModelSupportPassed = false;

			if ( saTestIOPassed )
			{
				BeginTest( saModelSupportPassFailLabel );

				if ( project.SpectrumAnalyzer.IsModelSupported() )
				{
					PassTest( saModelSupportPassFailLabel );
					saModelSupportPassed = true;
				}
				else
				{
					SetStatus( "Spectrum Analyzer model is not supported" );
					FailTest( saModelSupportPassFailLabel );
				}
			}

			bool saFirmwareCompatibilityPassed = false;

			if ( saModelSupportPassed )
			{
				BeginTest( saFirmwareCompatibilityPassFailLabel );

				if ( project.SpectrumAnalyzer.HasCompatibleFirmware() )
				{
					PassTest( saFirmwareCompatibilityPassFailLabel );
					saFirmwareCompatibilityPassed = true;
				}
				else
				{
					SetStatus( "Spectrum Analyzer does not have compatible firmware" );
					FailTest( saFirmwareCompatibilityPassFailLabel );
				}
			}

			bool saRFConnectionPassed = false;

			// This check needs both instruments to be past model support. It does not depend on
			// either firmware check.
			if ( sgModelSupportPassed && saModelSupportPassed )
			{
				BeginTest( saRFConnectionPassFailLabel );

				if ( project.SpectrumAnalyzer.HasRFConnection() )
				{
					PassTest( saRFConnectionPassFailLabel );
					saRFConnectionPassed = true;
				}
				else
				{
					SetStatus( "Spectrum Analyzer does not have an RF connection to the Signal Generator" );
					FailTest( saRFConnectionPassFailLabel );
				}
			}

			bool saRFReferencePassed = false;

			if ( saRFConnectionPassed )
			{
				BeginTest( saRFReferencePassFailLabel );

				if ( project.SpectrumAnalyzer.HasRFReference() )
				{
					PassTest( saRFReferencePassFailLabel );
					saRFReferencePassed = true;
				}
				else
				{
					SetStatus( "Spectrum Analyzer does not share an RF reference with the Signal Generator" );
					FailTest( saRFReferencePassFailLabel );
				}
			}

			// EnableCloseButton has no InvokeRequired check of its own, so the worker must call it
			// through Invoke.
			Invoke( new MethodInvoker( EnableCloseButton ) );

			// The success text appears only when all ten flags are true. Otherwise each failure
			// overwrote the status bar, so it shows the last failing check's message.
			if ( sgTestIOPassed && sgModelSupportPassed && sgFirmwareCompatibilityPassed && sgARBPassed && sgSoftwareOptionPassed && saTestIOPassed && saModelSupportPassed && saFirmwareCompatibilityPassed && saRFConnectionPassed && saRFReferencePassed )
			{
				SetStatus( "All tests passed" );
				// Refresh changes the form, so it too must be sent to the UI thread from this
				// worker.
				Invoke( new MethodInvoker( this.Refresh ) );
			}
		}

		/// <summary>
		/// These delegates match the helpers' signatures so that each helper can pass itself to
		/// Control.Invoke.
		/// </summary>
		private delegate void TestHandler( Label label );
		private delegate void TextHandler( string text );

		/// <summary>
		/// Image indexes are 0 while running, 1 for pass and 2 for fail, so the image list resource
		/// must keep that order. Refresh repaints at once so each step shows as it happens. Called
		/// from the checks' thread, these and the helpers below hand themselves to the form's own
		/// thread, which alone may change its controls.
		/// </summary>
		private void BeginTest( Label label )
		{
			if ( InvokeRequired )
			{
				Invoke( new TestHandler( BeginTest ), new object[] { label } );
				return;
			}
			label.Image = statusImageList.Images[ 0 ];
			this.Refresh();
		}

		private void PassTest( Label label )
		{
			if ( InvokeRequired )
			{
				Invoke( new TestHandler( PassTest ), new object[] { label } );
				return;
			}
			label.Image = statusImageList.Images[ 1 ];
			this.Refresh();
		}

		private void FailTest( Label label )
		{
			if ( InvokeRequired )
			{
				Invoke( new TestHandler( FailTest ), new object[] { label } );
				return;
			}
			label.Image = statusImageList.Images[ 2 ];
			this.Refresh();
		}

		private void SetStatus( string text )
		{
			if ( InvokeRequired )
			{
				Invoke( new TextHandler( SetStatus ), new object[] { text } );
				return;
			}
			statusBar.Text = text;
		}

		private void ShowWarning( string message )
		{
			if ( InvokeRequired )
			{
				Invoke( new TextHandler( ShowWarning ), new object[] { message } );
				return;
			}
			// Passing this as the owner makes the warning modal to the self-test dialog.
			MessageBox.Show( this, message, "Agilent Signal Studio for Noise Power Ratio", MessageBoxButtons.OK, MessageBoxIcon.Warning );
		}

		private void EnableCloseButton()
		{
			closeButton.Enabled = true;
		}

		private void closeButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	} // end class SelfTestForm
} // end namespace Agilent.SYVOTOR.NPR
