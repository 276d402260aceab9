namespace Agilent.SYVOTOR.NPR
{
	using System;
    using System.Collections;
	using System.Drawing;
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

		/// <summary>
		/// A bar per tone key on a dB scale, in CCDFView's manner; the tuned key is marked by a red
		/// line.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Draw the 3D border around the edge of the control.
			ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, border);

			// Grid pen.
			Pen gridPen = new Pen(System.Drawing.Color.LightGray, 1);

			// Text resources.
			Brush textBrush = new SolidBrush(Color.Black);
			Font labelFont = new Font(FontFamily.GenericSansSerif, 8);

			// The drawing area.
			Rectangle r = new Rectangle(55, 15,
				ClientRectangle.Width - 48 - 24, ClientRectangle.Height - 24 - 16);

			// Draw the drawing area.
			e.Graphics.DrawRectangle(gridPen, r.Left, r.Top, r.Width, r.Height);

			// The keys in frequency order, the tuned one included before its level arrives.
			ArrayList keys = new ArrayList(levelsMeasured.Keys);
			if (keyTuned != Int32.MinValue && !levelsMeasured.ContainsKey(keyTuned))
			{
				keys.Add(keyTuned);
			}
			keys.Sort();

			// The scale runs in 10 dB steps from above the highest level down at least 100 dB, and
			// below the lowest.
			double top = 0;
			double bottom = -100;
			if (levelsMeasured.Count > 0)
			{
				double highest = Double.NegativeInfinity;
				double lowest = Double.PositiveInfinity;
				foreach (double level in levelsMeasured.Values)
				{
					highest = Math.Max(highest, level);
					lowest = Math.Min(lowest, level);
				}
				top = Math.Ceiling(highest / 10) * 10;
				bottom = Math.Min(top - 100, Math.Floor(lowest / 10) * 10);
			}
			int steps = (int) ((top - bottom) / 10);

			// Calculate linear scaling gains; the offset places top exactly on r.Top.
			double gain_y = r.Height / (bottom - top);
			double offset_y = r.Top - (gain_y * top);

			// Grid lines every 10 dB, labels every 20 dB.
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Far;
			sf.LineAlignment = StringAlignment.Center;
			for (int step = 0; step <= steps; step++)
			{
				double dB = top - 10 * step;
				int ypos = (int)((dB * gain_y) + offset_y);
				if (step > 0 && step < steps)
					e.Graphics.DrawLine(gridPen, r.Left, ypos, r.Right, ypos);
				if (step % 2 == 0)
					e.Graphics.DrawString(Convert.ToString(dB) + " dBm", labelFont, textBrush, r.Left - 3, ypos, sf);
			}

			// Tell paint to clip to the drawing area.
			e.Graphics.SetClip(r);

			// One slot per key: the level as a bar, the tuned key as a red line through its slot.
			Brush barBrush = new SolidBrush(Color.Blue);
			Pen tunedPen = new Pen(Color.Red, 2);
			for (int i = 0; i < keys.Count; i++)
			{
				int slot = r.Width / keys.Count;
				int x = r.Left + i * slot;
				if (levelsMeasured.ContainsKey(keys[i]))
				{
					int y = (int)(((double) levelsMeasured[keys[i]] * gain_y) + offset_y);
					e.Graphics.FillRectangle(barBrush, x + slot / 4, y, Math.Max(slot / 2, 1), r.Bottom - y);
				}
				if ((int) keys[i] == keyTuned)
				{
					e.Graphics.DrawLine(tunedPen, x + slot / 2, r.Top, x + slot / 2, r.Bottom);
				}
			}

			// The pens, brushes, font and format hold GDI handles until disposed.
			gridPen.Dispose();
			tunedPen.Dispose();
			textBrush.Dispose();
			barBrush.Dispose();
			labelFont.Dispose();
			sf.Dispose();
		}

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
