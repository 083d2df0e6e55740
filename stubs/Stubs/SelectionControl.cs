// Stand-in for the maker's DalleRex.CommonLib library (not available): a small working replacement
// for SelectionControl, written from what PropertiesForm uses. A column of titles on the left; the
// selected title's page is shown beside it.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DalleRex.CommonLib
{
    /// <summary>
    /// Vertical selector: each title is an ItemWidth x ItemHeight cell in the left column; clicking
    /// one selects it and shows its page in the rest of the control.
    /// </summary>
    public class SelectionControl : UserControl
    {
        private readonly List<string> m_Titles = new List<string>();
        private readonly List<Control> m_Pages = new List<Control>();
        private int m_SelectedIndex = -1;

        public Color BorderInner { get; set; } = Color.White;
        public Color BorderOuter { get; set; } = Color.Gray;
        public int ItemHeight { get; set; } = 25;
        public int ItemWidth { get; set; } = 160;

        public SelectionControl()
        {
            DoubleBuffered = true;
        }

        public int Count
        {
            get { return m_Pages.Count; }
        }

        /// <summary>
        /// The shown page, or null; setting a page that was never added selects nothing.
        /// </summary>
        public Control Selected
        {
            get { return m_SelectedIndex < 0 ? null : m_Pages[m_SelectedIndex]; }
            set { SelectedIndex = m_Pages.IndexOf(value); }
        }

        /// <summary>
        /// -1 (or any index outside the list) hides every page.
        /// </summary>
        public int SelectedIndex
        {
            get { return m_SelectedIndex; }
            set
            {
                m_SelectedIndex = (value >= 0 && value < m_Pages.Count) ? value : -1;
                for (int i = 0; i < m_Pages.Count; i++)
                {
                    m_Pages[i].Visible = (i == m_SelectedIndex);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Adds a title and its page; the page fills the area right of the title column and stays
        /// hidden until selected.
        /// </summary>
        public void Add(string strTitle, Control objPage)
        {
            m_Titles.Add(strTitle);
            m_Pages.Add(objPage);
            objPage.Visible = false;
            objPage.Bounds = new Rectangle(ItemWidth + 4, 4, ClientSize.Width - ItemWidth - 8, ClientSize.Height - 8);
            objPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(objPage);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int iIndex = e.Y / ItemHeight;
            if (e.X < ItemWidth && iIndex < m_Titles.Count)
            {
                SelectedIndex = iIndex;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen objOuter = new Pen(BorderOuter))
            using (Pen objInner = new Pen(BorderInner))
            {
                for (int i = 0; i < m_Titles.Count; i++)
                {
                    Rectangle rcItem = new Rectangle(0, i * ItemHeight, ItemWidth - 1, ItemHeight - 1);
                    if (i == m_SelectedIndex)
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, rcItem);
                    }
                    e.Graphics.DrawRectangle(objOuter, rcItem);
                    e.Graphics.DrawRectangle(objInner, Rectangle.Inflate(rcItem, -1, -1));
                    TextRenderer.DrawText(e.Graphics, m_Titles[i], Font, rcItem,
                        i == m_SelectedIndex ? SystemColors.HighlightText : ForeColor,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                }
                e.Graphics.DrawLine(objOuter, ItemWidth + 1, 0, ItemWidth + 1, ClientSize.Height);
            }
        }
    }
}
