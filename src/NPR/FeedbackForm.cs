/*
 * Runs either a correction (Apply) or a verification (Verify) of the project on a worker thread
 * and shows its progress. The progress shown is the elapsed time, the stage and iteration when
 * correcting, status text, and a notch view fed with each tuned frequency and measured level. Load
 * subscribes to the static AgtNPRCorrections events and starts the thread; Closed removes the same
 * handlers. Every update from the worker reaches the controls through Invoke. Close and Save stay
 * disabled until the run completes or fails, and the resulting performance can then be written out
 * as a CSV file.
 */
namespace Agilent.SYVOTOR.NPR
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.ComponentModel;

    using System.Threading;

	using System.Windows.Forms;

	/// <summary>
	/// Summary description for FeedbackForm.
	/// </summary>
	public class FeedbackForm : System.Windows.Forms.Form
	{
        private const string TitleString = "Agilent Signal Studio for Noise Power Ratio";

        // Controls
        private IMDView imdView  ;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Label timeLabel;
        private System.Windows.Forms.TextBox timeTextBox;
        private System.Windows.Forms.TextBox iterationTextBox;
        private System.Windows.Forms.TextBox stageTextBox;
        private System.Windows.Forms.Button abortButton;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.GroupBox correctionGroupBox;
        private System.Windows.Forms.Label iterationLabel;
        private System.Windows.Forms.Label stageLabel;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.Label label1;

        // Reference to the source project.
        private AgtNPRProject project;
        /// <summary>
        /// Holds the result of Apply or Verify. It is assigned on the measurement thread and read
        /// when the results are saved.
        /// </summary>
        private AgtNPRPerformance performance;
        
        /// <summary>
        /// Set at load; ShowElapsedTime measures the elapsed time from here.
        /// </summary>
        private DateTime startTime;
        private bool correcting;
        /// <summary>
        /// Written by the Abort button on the UI thread and read by the worker thread and by
        /// OnMeasurementCompleted.
        /// </summary>
        private bool aborted;
        /// <summary>
        /// Name offered in the save dialog; it is replaced by the last path written successfully.
        /// </summary>
        private string currentFileName = "Untitled";
        	
		private  System.ComponentModel.Container components = null;

		/// <summary>
		/// The correcting flag chooses Apply or Verify. It also decides whether the correction
		/// status box shows and whether the stage and iteration events are handled.
		/// </summary>
		public FeedbackForm(AgtNPRProject project, bool correcting)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Save out parameter.
            this.project = project;
            this.correcting = correcting;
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
            this.imdView = new IMDView();
            this.closeButton = new System.Windows.Forms.Button();
            this.timeLabel = new System.Windows.Forms.Label();
            this.timeTextBox = new System.Windows.Forms.TextBox();
            this.iterationLabel = new System.Windows.Forms.Label();
            this.iterationTextBox = new System.Windows.Forms.TextBox();
            this.stageLabel = new System.Windows.Forms.Label();
            this.stageTextBox = new System.Windows.Forms.TextBox();
            this.abortButton = new System.Windows.Forms.Button();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.saveButton = new System.Windows.Forms.Button();
            this.correctionGroupBox = new System.Windows.Forms.GroupBox();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.correctionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // imdView
            // 
            this.imdView.BackColor = System.Drawing.SystemColors.Window;
            this.imdView.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.imdView.Location = new System.Drawing.Point(16, 160);
            this.imdView.Name = "imdView";
            this.imdView.Size = new System.Drawing.Size(344, 200);
            this.imdView.TabIndex = 1;
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(288, 16);
            this.closeButton.Name = "closeButton";
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "Close";
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // timeLabel
            // 
            this.timeLabel.Location = new System.Drawing.Point(16, 80);
            this.timeLabel.Name = "timeLabel";
            this.timeLabel.Size = new System.Drawing.Size(100, 16);
            this.timeLabel.TabIndex = 4;
            this.timeLabel.Text = "Elapsed Time";
            // 
            // timeTextBox
            // 
            this.timeTextBox.Location = new System.Drawing.Point(16, 96);
            this.timeTextBox.Name = "timeTextBox";
            this.timeTextBox.ReadOnly = true;
            this.timeTextBox.Size = new System.Drawing.Size(96, 20);
            this.timeTextBox.TabIndex = 5;
            this.timeTextBox.Text = "";
            // 
            // iterationLabel
            // 
            this.iterationLabel.Location = new System.Drawing.Point(16, 64);
            this.iterationLabel.Name = "iterationLabel";
            this.iterationLabel.Size = new System.Drawing.Size(100, 16);
            this.iterationLabel.TabIndex = 6;
            this.iterationLabel.Text = "Iteration";
            // 
            // iterationTextBox
            // 
            this.iterationTextBox.Location = new System.Drawing.Point(16, 80);
            this.iterationTextBox.Name = "iterationTextBox";
            this.iterationTextBox.ReadOnly = true;
            this.iterationTextBox.Size = new System.Drawing.Size(96, 20);
            this.iterationTextBox.TabIndex = 7;
            this.iterationTextBox.Text = "";
            // 
            // stageLabel
            // 
            this.stageLabel.Location = new System.Drawing.Point(16, 24);
            this.stageLabel.Name = "stageLabel";
            this.stageLabel.Size = new System.Drawing.Size(100, 16);
            this.stageLabel.TabIndex = 6;
            this.stageLabel.Text = "Stage";
            // 
            // stageTextBox
            // 
            this.stageTextBox.Location = new System.Drawing.Point(16, 40);
            this.stageTextBox.Name = "stageTextBox";
            this.stageTextBox.ReadOnly = true;
            this.stageTextBox.Size = new System.Drawing.Size(96, 20);
            this.stageTextBox.TabIndex = 7;
            this.stageTextBox.Text = "";
            // 
            // abortButton
            // 
            this.abortButton.Location = new System.Drawing.Point(288, 48);
            this.abortButton.Name = "abortButton";
            this.abortButton.TabIndex = 8;
            this.abortButton.Text = "Abort";
            this.abortButton.Click += new System.EventHandler(this.abortButton_Click);
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 370);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(378, 22);
            this.statusBar.TabIndex = 9;
            this.statusBar.Text = "Press Abort to cancel.";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(16, 24);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(96, 23);
            this.saveButton.TabIndex = 10;
            this.saveButton.Text = "Save Results...";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // correctionGroupBox
            // 
            this.correctionGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.stageLabel,
																							  this.iterationLabel,
																							  this.stageTextBox,
																							  this.iterationTextBox});
            this.correctionGroupBox.Location = new System.Drawing.Point(136, 16);
            this.correctionGroupBox.Name = "correctionGroupBox";
            this.correctionGroupBox.Size = new System.Drawing.Size(128, 112);
            this.correctionGroupBox.TabIndex = 11;
            this.correctionGroupBox.TabStop = false;
            this.correctionGroupBox.Text = "Correction Status";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "csv";
            this.saveFileDialog.Filter = "CSV (*.csv)|*.csv";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 144);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 16);
            this.label1.TabIndex = 12;
            this.label1.Text = "Notch Close-up View";
            // 
            // FeedbackForm
            // 
            this.AcceptButton = this.closeButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(378, 392);
            this.ControlBox = false;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label1,
																		  this.correctionGroupBox,
																		  this.saveButton,
																		  this.statusBar,
																		  this.abortButton,
																		  this.timeTextBox,
																		  this.timeLabel,
																		  this.closeButton,
																		  this.imdView});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FeedbackForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "NPR Measurement";
            this.Load += new System.EventHandler(this.FeedbackForm_Load);
            this.Closed += new System.EventHandler(this.FeedbackForm_Closed);
            this.correctionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        private void FeedbackForm_Load(object sender, System.EventArgs e)
        {
            // Save off the start time.
            startTime = DateTime.Now;

            // Disable the close button.
            EnableButtons(false);

            // Hide the correction status group box.
            if (!correcting)
            {
                correctionGroupBox.Visible = false;
            }

            // Add event handlers.
            AgtNPRCorrections.Tuned += new AgtNPRCorrections.TunedHandler(OnTuned);
            AgtNPRCorrections.LevelUpdated += new AgtNPRCorrections.LevelUpdatedHandler(OnLevelUpdated);
            AgtNPRCorrections.MeasurementCompleted += new AgtNPRCorrections.MeasurementCompletedHandler(OnMeasurementCompleted);
            // Iteration and stage events are subscribed only when correcting. Closed removes them
            // under the same condition, so the two handler sets match.
            if (correcting)
            {
                AgtNPRCorrections.IterationUpdated += new AgtNPRCorrections.IterationUpdatedHandler(OnIterationUpdated);
                AgtNPRCorrections.StageUpdated += new AgtNPRCorrections.StageUpdatedHandler(OnStageUpdated);
            }
			
			// The view needs the project before the first tuned or level event arrives, because
			// its key computation divides by the project's tone spacing, so this comes before the
			// thread starts.
			imdView.Project = project;

            // The measurement runs off the UI thread so the form keeps processing its events and
            // Abort clicks while Apply or Verify blocks.
            Thread t = new Thread(new ThreadStart(StartMeasurementProcess));
            t.Start();
        }

        /// <summary>
        /// The events are static, so without removal they would keep this closed form referenced
        /// and keep calling it. Removing with a new delegate works because delegates compare equal
        /// by target and method.
        /// </summary>
        private void FeedbackForm_Closed(object sender, System.EventArgs e)
        {
            // Remove event handlers.
            AgtNPRCorrections.Tuned -= new AgtNPRCorrections.TunedHandler(OnTuned);
            AgtNPRCorrections.LevelUpdated -= new AgtNPRCorrections.LevelUpdatedHandler(OnLevelUpdated);
            AgtNPRCorrections.MeasurementCompleted -= new AgtNPRCorrections.MeasurementCompletedHandler(OnMeasurementCompleted);
            if (correcting)
            {
                AgtNPRCorrections.IterationUpdated -= new AgtNPRCorrections.IterationUpdatedHandler(OnIterationUpdated);
                AgtNPRCorrections.StageUpdated -= new AgtNPRCorrections.StageUpdatedHandler(OnStageUpdated);
            }
        }

        private void StartMeasurementProcess()
        {
            // The flag is reset at the start of each run so that an abort from an earlier run is
            // not reported again.
            aborted = false;
            try
            {
                if (correcting)
                {
                    // After Apply returns, the status is set from the abort flag first and only
                    // then from the result's Succeeded flag.
                    performance = project.Corrections.Apply();

                    if (aborted)
                        SetStatus("Correction aborted");						
                    else
                        if (performance.Succeeded)
                        SetStatus("Correction completed successfully");
                    else
                        SetStatus("Correction failed");
                }
                else
                {
                    performance = project.Corrections.Verify();

                    if (aborted)
                        SetStatus("Verification aborted");						
                    else
                        SetStatus("Verification completed");
                }
            }
            catch (Exception e)
            {
                // Any exception from Apply or Verify goes to OnMeasurementFailed, which re-enables
                // the buttons. The normal path leaves that to the MeasurementCompleted handler.
                OnMeasurementFailed(e.Message);
            }
        }

        private delegate void TextHandler(string text);

        private void SetStatus(string text)
        {
            // Invoke blocks the worker until the UI thread has run the call.
            if (InvokeRequired)
            {
                Invoke(new TextHandler(SetStatus), new object[] {text});
                return;
            }
            statusBar.Text = text;
        }

        private void OnMeasurementFailed(string message)
        {
            if (InvokeRequired)
            {
                Invoke(new TextHandler(OnMeasurementFailed), new object[] {message});
                return;
            }
            MessageBox.Show(this, message, TitleString,
                MessageBoxButtons.OK, 
                MessageBoxIcon.Error);

            ShowElapsedTime();
            EnableButtons(true);
            // The order matters: EnableButtons has just turned Save on, and it is switched off
            // again here after a failure.
            saveButton.Enabled = false;
            // Clears the view's tuned marker, as on normal completion.
            imdView.OnMeasurementCompleted();

            if (correcting) 
                statusBar.Text = "Correction failed";
            else
                statusBar.Text = "Verification failed";
				
            Refresh();
        }

        #region Measurement completed event handlers.

        // AgtNPRCorrections raises these on the measurement thread; like SetStatus and
        // OnMeasurementFailed, each hands itself to the form's own thread, which alone may change
        // the form's controls.

        private void OnTuned(double f) 
        {
            if (InvokeRequired)
            {
                Invoke(new AgtNPRCorrections.TunedHandler(OnTuned), new object[] {f});
                return;
            }
            ShowElapsedTime();
			imdView.OnTuned(f);
            // Refresh repaints at once instead of waiting for the next idle paint.
            Refresh();
	    }
		
		private void OnLevelUpdated(double f, double level)
		{
			if (InvokeRequired)
			{
				Invoke(new AgtNPRCorrections.LevelUpdatedHandler(OnLevelUpdated), new object[] {f, level});
				return;
			}
			imdView.OnLevelUpdated(f, level);
            Refresh();
		}

        private void OnIterationUpdated(int iteration) 
        {
            if (InvokeRequired)
            {
                Invoke(new AgtNPRCorrections.IterationUpdatedHandler(OnIterationUpdated), new object[] {iteration});
                return;
            }
            iterationTextBox.Text = iteration.ToString();
            Refresh();
        }

        private void OnStageUpdated(string stage) 
        {
            if (InvokeRequired)
            {
                Invoke(new AgtNPRCorrections.StageUpdatedHandler(OnStageUpdated), new object[] {stage});
                return;
            }
            stageTextBox.Text = stage;
            Refresh();
        }

        private void OnMeasurementCompleted() 
        {
            if (InvokeRequired)
            {
                Invoke(new AgtNPRCorrections.MeasurementCompletedHandler(OnMeasurementCompleted));
                return;
            }
            ShowElapsedTime();
            EnableButtons(true);

            // After an abort, Close is enabled but Save stays off.
            if (aborted)
            {
                // Disable the save button
                saveButton.Enabled = false;
            }

            imdView.OnMeasurementCompleted();

            Refresh();
        }

        #endregion

        /// <summary>
        /// Passing true enables Close and Save and disables Abort; passing false does the reverse.
        /// Close is the only way out of the form, because ControlBox is false.
        /// </summary>
        private void EnableButtons(Boolean complete)
        {
            closeButton.Enabled = complete;
            saveButton.Enabled = complete;
            abortButton.Enabled = !complete;
        }

        private void ShowElapsedTime()
        {
            TimeSpan timeSpan = DateTime.Now.Subtract(startTime);
            String fullSpanString = timeSpan.ToString();

            // Truncate the fractional seconds for the elapsed time display.
            string[] splitTime = fullSpanString.Split(new char[] {'.'});
            // For example, "00:01:23.4567890" splits into "00:01:23" and the fraction. A span of
            // whole seconds has no '.', and a span of a day or more has two, so in both cases the
            // box keeps its previous text.
            if (splitTime.Length == 2)
            {
                timeTextBox.Text = splitTime[0];
            }
        }

        private void closeButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void abortButton_Click(object sender, System.EventArgs e)
        {
            // The flag is set before Abort is called, so that when Apply or Verify returns, the
            // worker reports the run as aborted.
            aborted = true;
            project.Corrections.Abort();
        }

        /// <summary>
        /// The dialog opens at currentFileName. It returns false when the user cancels or when the
        /// dialog itself throws.
        /// </summary>
        public bool SaveAsFile()
        {
            try
            {
                saveFileDialog.FileName = currentFileName;
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    SaveAsFile(saveFileDialog.FileName);
                    return true;
                }
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, TitleString ,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return false;
        }

        public void SaveAsFile(String filename)
        {
            try
            {
                // FileMode.Create replaces an existing file of the same name.
                FileStream fs = new FileStream(filename, FileMode.Create);
                StreamWriter w = new StreamWriter(fs);

                // Each line holds one "frequency, power" pair, formatted with the current culture.
                // The file is closed even when a write fails.
                try
                {
                    for (int i = 0; i < performance.Count; i++)
                    {
                        double f = performance.GetFrequency(i);
                        double p = performance.GetPower(i);
                        w.WriteLine(f.ToString() + ", " + p.ToString());
                    }
                }
                finally
                {
                    w.Close();
                }
                // Updated only after every line is written and the file is closed.
                currentFileName = filename;
            }
            catch (System.Exception)
            {
                MessageBox.Show("Unable to save " + filename ,
                    TitleString,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Shows the save dialog again after a failure. The path can be changed or the
                // dialog cancelled, and this repeats until a write succeeds or the user cancels.
                SaveAsFile();
            }
        }

        private void saveButton_Click(object sender, System.EventArgs e)
        {
            SaveAsFile();
        }
    }
}
