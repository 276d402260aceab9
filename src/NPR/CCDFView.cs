namespace Agilent.SYVOTOR.NPR
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for CCDFView.
	/// </summary>
	public class CCDFView : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		private Border3DStyle border = Border3DStyle.Sunken;
        private double[] ccdfData = null;

		public CCDFView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Improve control drawing.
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ForeColor = System.Drawing.SystemColors.WindowFrame;
			this.Name = "CCDFView";
		}
		#endregion

        protected override void OnPaint(PaintEventArgs e)
        {
			// Draw the 3D border around the edge of the control.
            ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, border);

            // Grid pen.
            Pen gridPen = new Pen(System.Drawing.Color.LightGray , 1);

			// Text resources.
			Brush textBrush = new SolidBrush(Color.Black);
			Font labelFont = new Font(FontFamily.GenericSansSerif, 8);

            // The drawing area.
            Rectangle r = new Rectangle(55, 15 , 
                ClientRectangle.Width - 48 - 24, ClientRectangle.Height - 24 - 16);

            // Draw the drawing area.
            e.Graphics.DrawRectangle(gridPen, r.Left, r.Top, r.Width, r.Height);

            // ++++++++++ Draw Grid lines for the y-axis. +++++++++++

            // Calculate linear scaling gains.
            double gain_y = r.Height / ( Math.Log10(0.0001) - Math.Log10(100));
            // The offset places 100% exactly on r.Top.
            double offset_y = (r.Top - (gain_y * Math.Log10(100)));

            // Log axis (range is 100% to 0.0001%).
            double i;
 
            // Define the grid coordinates.
            Point p1 = new Point();
            Point p2 = new Point();

            // This steps down by decades (100, 10, ... 0.0001), giving seven labels. Lines are
            // drawn only for the inner decades because the two end values lie on the rectangle's
            // own edges.
            for (i = 100 ; i >= 0.0001 ; i = (i / 10) )
            {
                // Compute y coordinate.
                int ypos = (int)((Math.Log10(i) * gain_y) + offset_y);

                // Prepare the line coordinates.
                p1.X = r.Left;
                p1.Y = ypos;
                p2.X = r.Right;
                p2.Y = ypos;

                // Draw line.
                if ((i < 100) && (i > 0.0001))
                    e.Graphics.DrawLine(gridPen, p1, p2);
        
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Far ;
                sf.LineAlignment = StringAlignment.Center;

                // Text labels
                e.Graphics.DrawString(Convert.ToString(i) + "%", labelFont , 
                    textBrush, r.Left - 3, ypos, sf);
                sf.Dispose();
            }

            // ++++++++++ Draw Grid lines for the x-axis. +++++++++++

            const int SAMP_AREA = 151;
            const double SAMP_INCR = 1.0 / 10 ;

            double REFWIN_BASE = 0;
            // There are 151 samples spaced 0.1 apart, so the x axis runs from 0 to 15.
            double REFWIN_TOP = SAMP_INCR * (SAMP_AREA - 1);

			// Calculate the x-axis scaling gains.
            double gain_x = r.Width / (REFWIN_TOP - REFWIN_BASE);
			// Because the base is 0, the offset equals r.Left.
			double offset_x = (r.Left - (gain_x * REFWIN_BASE));

            // Draw grid lines.
            for (i = REFWIN_BASE; i <= REFWIN_TOP ; i += 1)
            {
                // Convert sample to screen coordinates.
                int xpos = (int)((i * gain_x) + offset_x);

                // Prepare to draw the line.
                p1.X = xpos;
                p1.Y = r.Top;
                p2.X = xpos;
                p2.Y = r.Bottom;

                // Draw line.
                if (i < REFWIN_TOP && i > REFWIN_BASE)
                    e.Graphics.DrawLine(gridPen, p1, p2);

                // Labels appear every 5 units only: 0, 5, 10 and 15.
                if ((int)i % 5 == 0)
                {
                    // Display labels.
                    e.Graphics.DrawString(Convert.ToString(i), labelFont , textBrush, xpos - 6 , r.Bottom + 3);
                }
            }

            // Draw the theoretical value using an appropriately designed equation.

            // Create a wider pen.
            Pen curvePen = new Pen(Color.LightGray , 2);

            // Change y coordinates to log scale to account for measurements between 100 and 0.0001.  
            // Create an array list to store the coordinates.
            ArrayList al = new ArrayList(SAMP_AREA);

            // Tell paint to clip to the drawing area.
            e.Graphics.SetClip(r);

            // Calculate and draw the points on the curve.
            for (double u = REFWIN_BASE; u < REFWIN_TOP; u += SAMP_INCR)
            {
                // Compute the theoretical probability.
                double v =  100 * Math.Exp( -Math.Pow(10, u / 10 )) ;

                // Convert PAMP to a y coordinate.
                int y = (int)((Math.Log10(v) * gain_y) + offset_y);

                // Convert u to an x coordinate.
                int x = (int)((u * gain_x) + offset_x);

                // Append point to the ArrayList
                al.Add(new Point(x, y));
            }

            // Convert list to points array.
            Point[] ps = (Point[])al.ToArray(typeof(Point));

            // Draw lines segments the array implies.
            e.Graphics.DrawLines(curvePen, ps);

            // Draw the measurements, if any.
            if (ccdfData != null)
            {
                Pen p = new Pen(Color.Blue, 1);
                al = new ArrayList(SAMP_AREA);
                for (int sampleIndex = 0; sampleIndex < ccdfData.Length; sampleIndex++)
                {
                    // A zero sample is mapped to a log value of -100 instead of Log10(0), which is
                    // minus infinity. That point lands far below the plot and is clipped. Other
                    // samples are treated as fractions and scaled to percent.
                    double p_amp = ccdfData[sampleIndex] == 0 ? -100 : Math.Log10(ccdfData[sampleIndex] * 100);
                    // Sample i is plotted at x = i * 0.1. Entries beyond index 150 fall past the
                    // right edge and are clipped.
                    double sampleX = sampleIndex * SAMP_INCR;

                    // Convert PAMP to a y coordinate.
                    int y = (int)((p_amp * gain_y) + offset_y);

                    // Convert sampleX to an x coordinate.
                    int x = (int)((sampleX * gain_x) + offset_x);
                    
                    al.Add(new Point(x, y));
                }
        
                Point[] points = (Point[])al.ToArray(typeof(Point));
                // DrawLines needs at least two points, so Data must hold two or more entries when
                // it is not null.
                e.Graphics.DrawLines(p, points);
                p.Dispose();
            }

            // The pens, brush and font hold GDI handles until disposed.
            gridPen.Dispose();
            curvePen.Dispose();
            textBrush.Dispose();
            labelFont.Dispose();
        }
        
        // Properties
		public Border3DStyle BorderStyle 
		{ 
			get { return border; }
			set { border  = value; }
		}

        /// <summary>
        /// The array is kept by reference, and setting it does not repaint the control. The caller
        /// has to invalidate it to show new data.
        /// </summary>
        public double[] Data
        {
            get { return ccdfData; }
            set { ccdfData = value; }
        }
	}
}
