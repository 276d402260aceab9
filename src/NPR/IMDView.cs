namespace Agilent.SYVOTOR.NPR
{
	using System;
    using System.Collections;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for IMDView.
	/// </summary>
	public class IMDView : System.Windows.Forms.UserControl
	{
		private  System.ComponentModel.Container components = null;

		private AgtNPRProject project = null;
		private Border3DStyle border = Border3DStyle.Sunken;

		// Key->level.
		private Hashtable levelsMeasured = new Hashtable();

		/// <summary>
		/// Int32.MinValue marks that no tone is currently tuned.
		/// </summary>
		private int keyTuned = Int32.MinValue;

		public IMDView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Improve control drawing
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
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
			this.Name = "IMDView";
		}
		#endregion

        #region Measurement event handlers.

		internal void OnTuned(double f) 
        {
			keyTuned = ComputeKey(f);
		}
		
		/// <summary>
		/// Levels are keyed by tone index, so a repeated update for the same tone overwrites the
		/// earlier level.
		/// </summary>
		internal void OnLevelUpdated(double f, double level)
		{
			Int32 key = ComputeKey(f);
			levelsMeasured[key] = level;
		}
		
		internal void OnMeasurementCompleted() 
        {
			// Only the tuned marker is cleared here; measured levels are kept.
			keyTuned = Int32.MinValue;
		}
		
		private Int32 ComputeKey(double f)
        {
			// The key is f divided by the tone spacing, truncated toward zero. For example, f =
			// 1,000,500 with spacing 1000 gives 1000. Project must be set before any event
			// arrives.
			return (Int32) (f / project.Signal.ToneSpacing);
		}
		
		#endregion

        // Properties
		public AgtNPRProject Project 
		{ 
			set { project = value; }
		}

		public Border3DStyle BorderStyle 
		{ 
			get { return border; }
			set { border = value; }
		}
    }
}
