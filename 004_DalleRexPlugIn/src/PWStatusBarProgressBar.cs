/*
 * Shows a WinForms ProgressBar, an optional abort button and a caption inside an owner-drawn
 * status bar panel. The panel constructor stores DrawStatusPanelProgress in the panel's handler
 * field; when it runs, it records the panel's bounds and calls Draw. Draw adds the bar to the
 * status bar's controls, sizes the panel, places the bar and button at its right edge and paints
 * the caption to the left of the bar. Setting Value clamps it, toggles visibility and invalidates
 * the status bar so the panel is drawn again. Interpolate maps values linearly from one range to
 * another.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace DalleRex.PlugIn
{
    public class PWStatusBarProgressBar
    {
        /// <summary>
        /// Initial settings for the panel constructor; its constructor assigns all four fields.
        /// </summary>
        public class PWStatusBarProgressBarProperties
        {
            public int Minimum;
            public int Maximum = 100;
            public int Value;
            public string Text = "";

            public PWStatusBarProgressBarProperties(int iMinimum, int iMaximum, int iValue, string strText)
            {
                Minimum = iMinimum;
                Maximum = iMaximum;
                Value = iValue;
                Text = strText;
            }
        }

        /// <summary>
        /// Pixel gap between the caption and the bar, and between the bar and the abort button.
        /// </summary>
        public const int PROGRESS_BAR_GAP = 2;

        /// <summary>
        /// Added to the status bar's controls only inside Draw.
        /// </summary>
        private ProgressBar m_ProgressBar = new ProgressBar();
        private PWStatusBarPanel m_objPWStatusBarPanel;
        private string m_strProgressText = "";
        private ResourceManager resourceManager = new ResourceManager("DalleRex.PlugIn.Language",
                                                            Assembly.GetExecutingAssembly());

        private Button m_btnAbort;
        /// <summary>
        /// Read in Draw: when true and no button exists yet, the button is created on that draw.
        /// </summary>
        public bool HasAbortButton = false;
        public event EventHandler AbortButtonClicked;

        /// <summary>
        /// Panel rectangle from the latest draw event; the bar and button positions are derived
        /// from it.
        /// </summary>
        public Rectangle Bounds = new Rectangle();

        /// <summary>
        /// Stores the bounds only; with no panel, Value changes invalidate nothing and no draw
        /// handler is stored.
        /// </summary>
        public PWStatusBarProgressBar(Rectangle rcBounds)
        {
             Bounds = rcBounds;
        }
    
        public int Minimum
        {
            get
            {
                return m_ProgressBar.Minimum;
            }
            set
            {
                // ProgressBar rejects a negative Minimum with ArgumentOutOfRangeException.
                m_ProgressBar.Minimum = value;
            }
        }

        public int Maximum
        {
            get
            {
                return m_ProgressBar.Maximum;
            }
            set
            {
                m_ProgressBar.Maximum = value;
            }
        }

        public int Value
        {
            get
            {
                return m_ProgressBar.Value;
            }
            set
            {
                // Values above Maximum are clamped; values below Minimum reach ProgressBar, which
                // throws ArgumentOutOfRangeException.
                if (value > m_ProgressBar.Maximum)
                {
                    m_ProgressBar.Value = m_ProgressBar.Maximum;
                }
                else
                {
                    m_ProgressBar.Value = value;
                }

                // Visible only when past Minimum: with a 0..100 range, Value 0 hides the bar and
                // button and 1 shows them.
                m_ProgressBar.Visible = (m_ProgressBar.Value > m_ProgressBar.Minimum) ? true : false;
                
                if (m_btnAbort != null)
                {
                    m_btnAbort.Visible = (m_ProgressBar.Value > m_ProgressBar.Minimum) ? true : false;
                }

                // Invalidating the status bar raises a fresh owner draw, which lays out and
                // repaints through DrawStatusPanelProgress.
                if (m_objPWStatusBarPanel != null && m_objPWStatusBarPanel.Parent != null)
                {
                    m_objPWStatusBarPanel.Parent.Invalidate();
                }
            }
        }

        public string Text
        {
            get
            {
                return m_strProgressText;
            }
            set
            {
                // Setting the text does not invalidate; it appears on the next draw.
                m_strProgressText = value;
            }
        }

        /// <summary>
        /// Constructor for the progress bat
        /// </summary>
        /// <param name="objPWStatusBarPanel"></param>
        /// <param name="objPWStatusBarProgressBarProperties"></param>
        public PWStatusBarProgressBar(PWStatusBarPanel objPWStatusBarPanel, ref PWStatusBarProgressBarProperties objPWStatusBarProgressBarProperties)
        {
            // A null argument becomes a 0..100 default, and since it is passed by ref, the
            // caller's variable receives that object.
            if (objPWStatusBarProgressBarProperties == null)
            {
                objPWStatusBarProgressBarProperties = new PWStatusBarProgressBarProperties(0, 100, 0, "");
            }

            // Minimum and Maximum go in before Value so the clamp uses the new range; no panel is
            // stored yet, so this Value set invalidates nothing.
            Minimum = objPWStatusBarProgressBarProperties.Minimum;
            Maximum = objPWStatusBarProgressBarProperties.Maximum;
            Value = objPWStatusBarProgressBarProperties.Value;
            Text = objPWStatusBarProgressBarProperties.Text;

            m_objPWStatusBarPanel = objPWStatusBarPanel;
            // A null panel throws NullReferenceException here, after the progress values are
            // applied.
            m_objPWStatusBarPanel.Style = StatusBarPanelStyle.OwnerDraw;
            m_objPWStatusBarPanel.AutoSize = StatusBarPanelAutoSize.None;
            // Overwrites any handler already stored in the panel's field.
            m_objPWStatusBarPanel.OnStatusBarDrawItemEventHandler = new StatusBarDrawItemEventHandler(this.DrawStatusPanelProgress);
        }

        /// <summary>
        /// The button copies Bounds but is one pixel higher and two taller, and its width is 1.3
        /// times the measured localized caption plus 4: a 40 px caption gives 40 * 1.3 + 4 = 56. It
        /// starts hidden until Value passes Minimum.
        /// </summary>
        private void CreateAbortButton(StatusBarPanel objStatusBarPanel)
        {
            m_btnAbort = new Button();
            m_btnAbort.Text = resourceManager.GetString("srAbort");
            m_btnAbort.Click += new EventHandler(m_btnAbort_Click);
            m_btnAbort.Visible = false;
            m_btnAbort.FlatStyle = FlatStyle.System;
            m_btnAbort.Bounds = Bounds;
            m_btnAbort.Top -= 1;
            m_btnAbort.Height += 2;
            // Needs the panel attached to a status bar; the Graphics is disposed right after
            // measuring.
            using (Graphics objGraphics = objStatusBarPanel.Parent.CreateGraphics())
            {
                m_btnAbort.Width = (int)(objGraphics.MeasureString(m_btnAbort.Text, objStatusBarPanel.Parent.Font).Width * 1.3 + 4);
            }
            objStatusBarPanel.Parent.Controls.Add(m_btnAbort);
        }

        /// <summary>
        /// Draws the progressbar on the status panel
        /// </summary>
        /// <param name="objGraphics"></param>
        /// <param name="objStatusBarPanel"></param>
        private void Draw(Graphics objGraphics, StatusBarPanel objStatusBarPanel)
        {
            // Stays zero when there is no text, so measuring happens only when needed.
            SizeF objTextSizeF = new SizeF(0, 0);

            if (Text != "")
            {
                objTextSizeF = objGraphics.MeasureString(Text, objStatusBarPanel.Parent.Font);
            }

			// Runs on each draw, so the bar joins the status bar's controls the first time the
			// panel paints.
			objStatusBarPanel.Parent.Controls.Add(m_ProgressBar);					
			// Panel width is a 100 px bar plus 4, or 100 plus twice the button width plus 8 with
			// the button. It is written only when it changes, since writing it repaints the panel.
			if (this.HasAbortButton && (m_btnAbort == null))
			{
				this.CreateAbortButton(objStatusBarPanel);
			}
			// With a 56 px button the width is 100 + 112 + 8 = 220; without a button it is 104.
			int iPanelWidth = this.HasAbortButton ? 100 + m_btnAbort.Width * 2 + 8 : 100 + 4;
			if (objStatusBarPanel.Width != iPanelWidth)
			{
				objStatusBarPanel.Width = iPanelWidth;
			}
			
			Rectangle objRectangle = Bounds;
			// The 100 px bar sits PROGRESS_BAR_GAP in from the panel's right edge: Bounds X 200
			// and width 204 give X = 200 + 204 - 102 = 302.
			objRectangle.X += Bounds.Width - 100 - PROGRESS_BAR_GAP;
			objRectangle.Width = 100;
			if (this.HasAbortButton)
			{
				// A 56 px button moves the bar 58 px left; the button itself is pinned 2 px inside
				// the status bar's right edge, not the panel's bounds.
				objRectangle.X -= (m_btnAbort.Width + PROGRESS_BAR_GAP);
				m_btnAbort.Left = objStatusBarPanel.Parent.Width - (m_btnAbort.Width + 2);
			}
            
            m_ProgressBar.Bounds = objRectangle;
            
            // The text is right-aligned against the bar by its measured width, PROGRESS_BAR_GAP
            // before it, and vertically centred on the parent. With the bar at X 302 and text 60,
            // X = 302 - (60 + 2) = 240.
            if (Text != "")
            {
                using (StringFormat format = new StringFormat())
                using (SolidBrush objBrush = new SolidBrush(Color.FromKnownColor(System.Drawing.KnownColor.Highlight)))
                {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    int iXpos = objRectangle.X - ((int)objTextSizeF.Width + PROGRESS_BAR_GAP);
                    objGraphics.DrawString(Text,
                        objStatusBarPanel.Parent.Font,
                        objBrush,
                        (float)iXpos,
                        (float)(objStatusBarPanel.Parent.Height / 2),
                        format);
                }
            }
        }

        /// <summary>
        /// Delegate to draw the actual progressbar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawStatusPanelProgress(object sender, StatusBarDrawItemEventArgs e)
        {
			// Fresh bounds are stored before layout. Drawing uses e.Graphics: under Mono the status
			// bar paints through a buffer, which covers what a new Graphics from the parent draws.
			Bounds = e.Bounds;
			// Nothing is drawn without an attached panel that has a parent, though Bounds is still
			// updated.
			if (m_objPWStatusBarPanel != null && m_objPWStatusBarPanel.Parent != null)
			{
				Draw(e.Graphics, m_objPWStatusBarPanel);
			}
        }

        /// <summary>
        /// Function to interpolate any value to percent range
        /// </summary>
        /// <param name="dSourceValue"></param>
        /// <param name="dMinSourceValue"></param>
        /// <param name="dMaxSourceValue"></param>
        /// <param name="dMinTargetValue"></param>
        /// <param name="dMaxTargetValue"></param>
        /// <returns></returns>
        public static double Interpolate(double dSourceValue, double dMinSourceValue, double dMaxSourceValue, double dMinTargetValue, double dMaxTargetValue)
        {
            // Linear mapping: 25 in 0..50 mapped to 0..100 gives 0 + 100 * 25 / 50 = 50. Equal
            // source bounds divide by zero in double arithmetic, giving infinity or NaN rather
            // than an exception.
            return dMinTargetValue + ((dMaxTargetValue - dMinTargetValue) * (dSourceValue - dMinSourceValue) / (dMaxSourceValue - dMinSourceValue));
        }

        /// <summary>
        /// Function to interpolate any value to percent range
        /// </summary>
        /// <param name="dSourceValue"></param>
        /// <param name="dMinSourceValue"></param>
        /// <param name="dMaxSourceValue"></param>
        /// <param name="iMinTargetValue"></param>
        /// <param name="iMaxTargetValue"></param>
        /// <returns></returns>
        public static int Interpolate(double dSourceValue, double dMinSourceValue, double dMaxSourceValue, int iMinTargetValue, int iMaxTargetValue)
        {
            // Math.Round defaults to round-half-to-even, so 2.5 gives 2 and 3.5 gives 4.
            return (int)Math.Round(Interpolate(dSourceValue, dMinSourceValue, dMaxSourceValue, (double)iMinTargetValue, (double)iMaxTargetValue));
        }

        /// <summary>
        /// Value returns to Minimum. The bar and button are hidden explicitly whatever the range.
        /// </summary>
        public void Clear()
        {
            // The Value setter also invalidates the status bar, so the cleared state is repainted.
            this.Value = this.Minimum;
            this.Text = "";
            if (m_btnAbort != null)
            {
                m_btnAbort.Visible = false;
            }
            m_ProgressBar.Visible = false;
        }

        private void m_btnAbort_Click (object sender, System.EventArgs e)
        {
            // The event is raised with this progress bar as sender, not the button.
            if (AbortButtonClicked != null)
                AbortButtonClicked(this, new EventArgs());
        }
    }
}
