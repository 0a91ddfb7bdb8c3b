/*
 * Draws a vertical stack of month calendars, one block per month, starting at the month in
 * startDate and adding blocks while whole ones fit the control's height; weeks run Monday to
 * Sunday. Days with entries are drawn bold, the inclusive range firstSelected–lastSelected is
 * filled, and today is outlined. OnPaint and PaintMonth compute the layout sizes and arrow
 * rectangles that the mouse handlers read back, so hit testing follows the last paint. A press on
 * a day starts a drag that OnMouseMove extends and OnMouseUp or OnMouseLeave ends, and a press in
 * the left margin picks a whole week. Both report the range through the TimeRangeChanged delegate,
 * and the header arrows shift the first month.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Globalization;

namespace PIMControls
{
    public class DatePicker : UserControl
    {        
        /// <summary>
        /// The one handler called with the first and last day when a selection is completed; the
        /// property assigns this field, so setting it replaces any earlier handler instead of
        /// adding to it.
        /// </summary>
        TimeRangeChanged timeRangeChangedDelegate;
        /// <summary>
        /// Drag state: ST_SELECTING from a press on a day until release or leaving the control,
        /// ST_NORMAL otherwise; only the mouse handlers read it.
        /// </summary>
        private readonly int ST_SELECTING = 1;
        private readonly int ST_NORMAL    = 0;
        /// <summary>
        /// Always the first day of a month, because it is only written through the StartDate
        /// setter; block i shows startDate.AddMonths(i).
        /// </summary>
        private DateTime startDate;
        /// <summary>
        /// Inclusive selected range, compared with each painted day; DateTime.MinValue in both, as
        /// set at construction, highlights no day.
        /// </summary>
        private DateTime firstSelected;
        private DateTime lastSelected;
        private Font normalFont;
        private Font markedFont;
        private Color normalBackColor;
        private Color borderColor;
        private Color subHeaderBackColor;
        private Color selectionBackColor;
        private Color currentDateColor;
        private Color currentDateBackColor;
        private Color headerFontColor;
        private Image  headerBackgroundImage;
        private Color gradientColorTop;
        private Color gradientColorBottom;
        private Image arrowLeft;
        private Image arrowRight;
        private Rectangle leftArrowRect;
        private Rectangle rightArrowRect;
        private int sideMargin;
        private int topMargin;
        private Brush normalFontBrush;
        private Brush markedFontBrush;
        private LinearGradientBrush headerBrush;
        /// <summary>
        /// Maps a day's ToShortDateString text to its number of entries; a key exists only while
        /// its count is at least one, and its presence alone makes the day bold.
        /// </summary>
        private Hashtable dates;
        private CultureInfo culture;
        /// <summary>
        /// Block width: the measured weekday line plus both side margins, recomputed in every
        /// OnPaint.
        /// </summary>
        private int optimalWidth;
        /// <summary>
        /// Height of a month's title band; NormalFont sets it to the font height plus 4 and
        /// HeaderBackgroundImage sets it to the image height, so whichever is set last wins.
        /// </summary>
        private int headerHeight;
        private int subHeaderHeight;
        private int dayRowHeight;
        /// <summary>
        /// monthHeight, colWidth and dayRowHeight are written while painting and read by the hit
        /// tests and SetSelectedRange; they stay 0 until the first paint, and the hit tests divide
        /// by them.
        /// </summary>
        private int monthHeight;
        private int colWidth;
        private int state;
        private System.ComponentModel.Container components;

        public DatePicker()
        {
            InitializeComponent();
            // Captured once here; it only supplies the weekday names, and later changes go through
            // Culture.
            this.culture = Thread.CurrentThread.CurrentCulture;
            this.AutoScroll = true;

            // ResizeRedraw repaints on every resize, so the number of month blocks follows the
            // height; the double-buffer pair keeps the full repaints that each setter triggers
            // from flickering.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            // Initial configurations
            NormalFont = new System.Drawing.Font("Arial", 9.0F);
            // Same bold font the NormalFont setter has just derived from the family and size.
            markedFont = new System.Drawing.Font("Arial", 9.0F, System.Drawing.FontStyle.Bold);
            
            // The setter moves today to the 1st of its month, so the first block shows the current
            // month.
            StartDate = DateTime.Today;
            // MinValue at both ends means no day is highlighted until a selection is made.
            FirstSelected = DateTime.MinValue;
            LastSelected = DateTime.MinValue;
            subHeaderBackColor = Color.Snow;
            SelectionBackColor = Color.IndianRed;
            CurrentDateColor = Color.Firebrick;
            TopMargin = 0;
            sideMargin = 20;
            dates = new Hashtable();
        }

        /// <summary>
        /// Counts one more entry for the day; the key is the short date text, so the time of day is
        /// ignored and two entries on the same day give a count of 2. The control is not repainted.
        /// </summary>
        public void AddEntryForDay(DateTime date)
        {
            if (dates.ContainsKey(date.ToShortDateString()))
            {
                int count = (int)dates[date.ToShortDateString()];
                count++;
                dates[date.ToShortDateString()] = count;
            }
            else
            {
                dates.Add(date.ToShortDateString(), 1);
            }
        }

        /// <summary>
        /// Takes one entry off the day: a count above 1 is decremented, a count of 1 removes the
        /// key so the day stops being bold, and a day with no key is left alone.
        /// </summary>
        public void RemoveEntryForDay(DateTime date)
        {
            if (dates.ContainsKey(date.ToShortDateString()))
            {
                int count = (int)dates[date.ToShortDateString()];
                if (count > 1)
                {
                    count--;
                    dates[date.ToShortDateString()] = count;
                }
                else
                {
                    dates.Remove(date.ToShortDateString());
                }
            }
        }

        /// <summary>
        /// Drops all counts at once without repainting, so bold days stay visible until the next
        /// paint.
        /// </summary>
        public void RemoveAllEntries()
        {
            dates.Clear();
        }

        /// <summary>
        /// The stored delegate is invoked with the final first and last day after a week pick or a
        /// finished drag.
        /// </summary>
        public TimeRangeChanged TimeRangeChanged
        {
            set
            {
                timeRangeChangedDelegate = value;
            }

            get
            {
                return timeRangeChangedDelegate;
            }
        }

        /// <summary>
        /// Returns the Monday on or before the date with the time of day dropped: Wednesday the
        /// 10th gives Monday the 8th, and a Monday gives itself.
        /// </summary>
        static DateTime GetLastMonday(DateTime date)
        {
            DateTime ret = new DateTime(date.Year, date.Month, date.Day);

            while (ret.DayOfWeek != DayOfWeek.Monday)
            {
                ret = ret.AddDays(-1);
            }

            return ret;
        }

        /// <summary>
        /// Returns the Sunday on or after the date with the time dropped: Wednesday the 10th gives
        /// Sunday the 14th, and a Sunday gives itself.
        /// </summary>
        static DateTime GetNextSunday(DateTime date)
        {
            DateTime ret = new DateTime(date.Year, date.Month, date.Day);

            while (ret.DayOfWeek != DayOfWeek.Sunday)
            {
                ret = ret.AddDays(1);
            }

            return ret;
        }

        /// <summary>
        /// Maps a point to the day drawn there, using the layout of OnPaint and PaintMonth: blocks
        /// of monthHeight from topMargin, then the title and weekday bands, then rows of
        /// dayRowHeight and seven columns of colWidth from sideMargin, Monday first. It returns
        /// false for bands, margins and blank cells, leaving hitDate unchanged.
        /// </summary>
        bool GetDateAtPosition(int realX, int realY, ref DateTime hitDate)
        {
            // Calculate the number of extra months - the number of
            // complete months fits into the height of the control
            int extraMonthCount = (realY - topMargin) / monthHeight;

            // Calculate the coordinates relative to the start of the current month block
            int correctedY = realY - extraMonthCount*monthHeight - topMargin - headerHeight - subHeaderHeight;
            int correctedX = realX - sideMargin;

            // Check border
            if (correctedY < 0 || correctedX < 0 || correctedX > 7*colWidth)
            {
                return false;
            }

            // Calculate column and row indices
            int colHit = correctedX/colWidth + 1;
            // Example: if the 1st is a Wednesday, startDateDayOfWeek is 2; a press in the Monday
            // column of the second row gives colHit 1, rowHit 1, dayHit 8 and day 8 - 2 = 6,
            // Monday the 6th.
            int rowHit = correctedY/dayRowHeight;

            // Calculate day index
            int dayHit = colHit + rowHit*7;

            // Get the base month
            DateTime curDate = startDate.AddMonths(extraMonthCount);

            // Need Monday as first day
            DateTime temp = curDate.AddDays(-6);

            // Starting six days before the 1st and walking forward stops on the one Monday on or
            // before the 1st, so the offset below is 0 to 6; a Wednesday 1st gives the Monday two
            // days earlier and an offset of 2.
            while (temp.DayOfWeek != DayOfWeek.Monday)
            {
                temp = temp.AddDays(1);
            }

            // Calculate day count of week
            int startDateDayOfWeek = (int)(curDate - temp).TotalDays;

            // Check day border
            if (dayHit - startDateDayOfWeek <= 0 || dayHit - startDateDayOfWeek > DateTime.DaysInMonth(curDate.Year, curDate.Month))
            {
                // Cells before the 1st (day 0 or less) and after the month's last day lie inside
                // the grid but hold no date.
                return false;
            }

            // Create result
            hitDate = new DateTime(curDate.Year, curDate.Month, dayHit - startDateDayOfWeek);

            // Everything's ok
            return true;
        }

        /// <summary>
        /// Week variant for the left margin: X is not shifted by sideMargin, and a first row that
        /// begins in the previous month yields that month's Monday instead of failing. OnMouseDown
        /// calls it only with X inside the side margin, so while that margin is narrower than a
        /// column colHit is 1 and the result is the Monday that starts the pressed row.
        /// </summary>
        bool GetWeekAtPosition(int realX, int realY, ref DateTime hitDate)
        {
            // Calculate the number of extra months - the number of
            // complete months fits into the height of the control
            int extraMonthCount = (realY - topMargin) / monthHeight;

            // Calculate the coordinates relative to the start of the current month block
            int correctedY = realY - extraMonthCount * monthHeight - topMargin - headerHeight - subHeaderHeight;
            int correctedX = realX;

            // The month title and the weekday row above the first week hold no week.
            if (correctedY < 0)
            {
                return false;
            }

            // Calculate column and row indices
            int colHit = correctedX / colWidth + 1;
            int rowHit = correctedY / dayRowHeight;

            // Calculate day index
            int dayHit = colHit + rowHit * 7;

            // Get the base month
            DateTime curDate = startDate.AddMonths(extraMonthCount);

            // Need Monday as first day
            DateTime temp = curDate.AddDays(-6);

            while (temp.DayOfWeek != DayOfWeek.Monday)
            {
                temp = temp.AddDays(1);
            }

            // Calculate day count of week
            int startDateDayOfWeek = (int)(curDate - temp).TotalDays;

            // Check day border
            if (dayHit - startDateDayOfWeek > DateTime.DaysInMonth(curDate.Year, curDate.Month))
            {
                // Rows past the month's last day fail; OnMouseDown detects this only because
                // hitDate then keeps its MinValue start.
                return false;
            }

            // Create result
            if (dayHit - startDateDayOfWeek > 0)
            {
                hitDate = new DateTime(curDate.Year, curDate.Month, dayHit - startDateDayOfWeek);
            }
            else
            {
                DateTime month = new DateTime(curDate.Year, curDate.Month, 1);
                // Only the first row can reach this branch, and going back startDateDayOfWeek days
                // from the 1st lands on the Monday that begins it: two days before a Wednesday
                // 1st.
                hitDate = month.AddDays(-startDateDayOfWeek);
            }

            // Everything's ok
            return true;
        }

        public void UpdateLanguage()
        {
            this.Refresh();
        }

        /// <summary>
        /// Stores the range, widened to whole Monday–Sunday weeks when it spans more than six days,
        /// and moves StartDate if the range is off screen. A seven-day week pick (span 6) is kept
        /// as given; Wednesday 10th to Friday 19th becomes Monday 8th to Sunday 21st. The
        /// TimeRangeChanged handler is not called here.
        /// </summary>
        public void SetSelectedRange(DateTime first, DateTime last)
        {
            if ((last - first).TotalDays > 6)
            {
                first = GetLastMonday(first);
                last = GetNextSunday(last);
            }

            this.firstSelected = first;
            this.lastSelected = last;

            // Check, whether the selected date can be shown 
            // with the current start date
            if (this.monthHeight != 0)
            {
                // Visible months are counted from the whole height, without topMargin. Example:
                // with startDate March 1 and two blocks, endDate is April 30; a range of May 3–9
                // lies outside, so the StartDate setter moves the view to May 1.
                int itemCount = this.Height / monthHeight;
                DateTime endDate = startDate.AddMonths(itemCount).AddDays(-1);

                if (first > endDate || last < startDate)
                {
                    StartDate = first;
                }
            }

            this.Refresh();
        }

        /// <summary>
        /// Only the weekday header uses this culture. Month titles and entry keys use the thread
        /// culture. Setting it does not repaint; UpdateLanguage does.
        /// </summary>
        public System.Globalization.CultureInfo Culture
        {
            set
            {
                culture = value;
            }
            get
            {
                return culture;
            }
        }

        public DateTime StartDate
        {
            set
            {
                // Any date is moved to the 1st of its month, because the block layout and hit
                // tests count whole months from startDate; a value already on day 1 is stored as
                // given.
                if (value.Day == 1)
                {
                    startDate = value;
                }
                else
                {
                    startDate = new DateTime(value.Year, value.Month, 1);
                }

                this.Refresh();
            }

            get
            {
                return startDate;
            }
        }

        /// <summary>
        /// Sets one end directly and repaints. It neither widens to weeks nor calls the handler,
        /// unlike SetSelectedRange and a finished drag.
        /// </summary>
        public DateTime FirstSelected
        {
            set
            {
                firstSelected = value;
                this.Refresh();
            }

            get
            {
                return firstSelected;
            }
        }
        
        public DateTime LastSelected
        {
            set
            {
                lastSelected = value;
                this.Refresh();
            }

            get
            {
                return lastSelected;
            }
        }

        public Font NormalFont
        {
            // Derives the bold font, both text brushes and both band heights from the new font.
            // The brushes take the ForeColor current at this moment and share one color, so only
            // the weight marks days with entries.
            set
            {
                normalFont = value;
                markedFont = new Font(value.FontFamily, value.Size, System.Drawing.FontStyle.Bold);
                normalFontBrush = new SolidBrush(this.ForeColor);
                markedFontBrush = new SolidBrush(this.ForeColor);
                
                // Replaces any height taken from HeaderBackgroundImage.
                headerHeight = value.Height + 4;
                subHeaderHeight = normalFont.Height + 2;
                this.Refresh();
            }

            get
            {
                return normalFont;
            }
        }

        /// <summary>
        /// Bold version of NormalFont's family and size, set with it.
        /// </summary>
        public Font MarkedFont
        {
            get
            {
                return markedFont;
            }
        }

        /// <summary>
        /// With GradientColorBottom, colors the vertical gradient that fills the title band when
        /// HeaderBackgroundImage is null.
        /// </summary>
        public Color GradientColorTop
        {
            set
            {
                gradientColorTop = value;
                this.Refresh();
            }

            get
            {
                return gradientColorTop;
            }
        }

        public Color GradientColorBottom
        {
            set
            {
                gradientColorBottom = value;
                this.Refresh();
            }

            get
            {
                return gradientColorBottom;
            }
        }
     
        public Color HeaderFontColor
        {
            set
            {
                headerFontColor = value;
                this.Refresh();
            }

            get
            {
                return headerFontColor;
            }
        }

        public Color NormalBackColor
        {
            set
            {
                normalBackColor = value;
                this.Refresh();
            }

            get
            {
                return normalBackColor;
            }
        }

        public Color BorderColor
        {
            set
            {
                borderColor = value;
                this.Refresh();
            }

            get
            {
                return borderColor;
            }
        }

        public Color CurrentDateBackColor
        {
            set
            {
                currentDateBackColor = value;
                this.Refresh();
            }

            get
            {
                return currentDateBackColor;
            }
        }

        public Color SelectionBackColor
        {
            set
            {
                selectionBackColor = value;
                this.Refresh();
            }

            get
            {
                return selectionBackColor;
            }
        }

        public Color SubHeaderBackColor
        {
            set
            {
                subHeaderBackColor = value;
                this.Refresh();
            }

            get
            {
                return subHeaderBackColor;
            }
        }

        /// <summary>
        /// Outlines today's cell, and fills the drawn arrows when arrow images are not both set.
        /// </summary>
        public Color CurrentDateColor
        {
            set
            {
                currentDateColor = value;
                this.Refresh();
            }

            get
            {
                return currentDateColor;
            }
        }

        /// <summary>
        /// Offset of the first month block from the top, added by OnPaint and the hit tests.
        /// </summary>
        public int TopMargin
        {
            set
            {
                this.topMargin = value;
                this.Refresh();
            }

            get
            {
                return topMargin;
            }
        }

        /// <summary>
        /// Blank width on each side of a block; day columns start at it, and a press at or left of
        /// it picks a week.
        /// </summary>
        public int SideMargin
        {
            set
            {
                sideMargin = value;
                this.Refresh();
            }

            get
            {
                return sideMargin;
            }
        }

        public Image HeaderBackgroundImage
        {
            set
            {
                headerBackgroundImage = value;
                // The band takes the image's height; without an image it falls back to the font
                // height, without the +4 that NormalFont adds, or to 40 if no font is set yet.
                if (value != null)
                {
                    this.headerHeight = value.Height;
                }
                else if (normalFont != null)
                {
                    this.headerHeight = normalFont.Height;
                }
                else
                {
                    this.headerHeight = 40;
                }

                this.Refresh();
            }

            get
            {
                return this.headerBackgroundImage;
            }
        }

        /// <summary>
        /// Used only when ArrowRight is set too, and its height sizes both arrow squares; setting
        /// it does not repaint.
        /// </summary>
        public Image ArrowLeft
        {
            set
            {
                arrowLeft = value;
            }

            get
            {
                return arrowLeft;
            }
        }

        public Image ArrowRight
        {
            set
            {
                arrowRight = value;
            }

            get
            {
                return arrowRight;
            }
        }
          
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            // Covers the whole control with BackColor, which then shows in the margins and the
            // gaps between blocks.
            SolidBrush brush = new SolidBrush(this.BackColor);
            pevent.Graphics.FillRectangle(brush, 0,0, Width, Height);
            brush.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Recomputes block width and height from the current fonts on every paint, then draws
            // as many whole blocks as fit below topMargin; a control shorter than one block shows
            // none. Each block is drawn monthHeight - 18 high, leaving a gap before the next.
            base.OnPaint(e);

            Graphics gfx = e.Graphics;
            String dayNames = "";            
            
            // ShortestDayNames starts at Sunday (index 0); mapping i = 7 to 0 puts Monday first
            // and Sunday last, matching the grid.
            for(int i = 1; i < 8; i++)
            {
                int idx;
                if (i == 7)
                    idx = 0;
                else
                    idx = i;
                dayNames += culture.DateTimeFormat.ShortestDayNames[idx]+"  ";
            }
            
            // The two spaces after each name give the line its spacing; PaintMonth divides this
            // width, less the margins, by seven for colWidth.
            optimalWidth = (int)gfx.MeasureString(dayNames, normalFont).Width + 2*sideMargin;
            // Six rows are reserved because a month can span six Monday-based weeks: a 31-day
            // month whose 1st is a Sunday starts in the last column and ends on the sixth row.
            monthHeight = headerHeight+subHeaderHeight + 6 * normalFont.Height+20;
            
            int monthCount = (this.Height - topMargin) / monthHeight;

            for(int i = 0; i < monthCount; i++)
            {
                PaintMonth(gfx, topMargin + i*monthHeight,optimalWidth, monthHeight-18, startDate.AddMonths(i), i==0);                
            }
        }

        /// <summary>
        /// Draws one month block downward from top: title band with image or gradient, centred
        /// title, arrows for the topmost block, weekday band, bordered day area, then each day with
        /// selection fill, today's outline and bold for entries. It also stores colWidth,
        /// dayRowHeight and, for the topmost block, the arrow rectangles the mouse handlers test.
        /// </summary>
        private void PaintMonth(Graphics gfx, int top, int width, int height, DateTime month, bool topmost)
        {
            int curTop = top;
            int myWidth = width-2*sideMargin;
            SizeF titleSize = gfx.MeasureString(month.ToString("MMMM yyyy"), normalFont);            
            int textlen = (int)titleSize.Width;
            
            // Integer division leaves any remainder of myWidth blank at the right of each row.
            colWidth = myWidth/7;
            
            // Only the topmost block has arrows, so only it sets the arrow rectangles that
            // OnMouseDown tests. Their X positions don't depend on the month, so it tests X alone.
            int arrowWidth = this.NormalFont.Height-2;
            int arrowTop = 1;
            int arrowXOffset = 4;
            
            if (topmost)
            {
                // Default arrow squares near both ends of the band, one pixel down; they are
                // replaced below when both arrow images exist.
                leftArrowRect = new Rectangle(arrowXOffset+sideMargin, arrowTop,arrowWidth,arrowWidth);
                rightArrowRect = new Rectangle(sideMargin+myWidth-arrowWidth-arrowXOffset,arrowTop, arrowWidth,arrowWidth);
            }
            
            headerBrush = new LinearGradientBrush( new Point(0,top), new Point(0, top+headerHeight), gradientColorTop, gradientColorBottom);
            
            if (headerBackgroundImage != null)
            {
                gfx.DrawImage(headerBackgroundImage, sideMargin,top,myWidth,headerHeight);
            }
            else
            {                
                gfx.FillRectangle(headerBrush,sideMargin, top, myWidth, headerHeight);
            }
            
            SolidBrush headerFontBrush = new SolidBrush(headerFontColor);
            
            // Centres the title vertically in the band and horizontally by its measured width.
            int monthTop = curTop + (headerHeight/2-normalFont.Height/2);
            gfx.DrawString(month.ToString("MMMM yyyy"), normalFont, headerFontBrush, sideMargin + myWidth/2-textlen/2, monthTop);
            
            curTop += normalFont.Height;
           
            if (topmost)
            {
                if (arrowLeft != null && arrowRight != null)
                {
                    arrowWidth = arrowLeft.Height;
                    // Images are drawn as squares of the left image's height, centred vertically
                    // in the band.
                    arrowTop = headerHeight/2 - arrowWidth/2;
                    
                    leftArrowRect = new Rectangle(arrowXOffset+sideMargin, arrowTop,arrowWidth,arrowWidth);
                    rightArrowRect = new Rectangle(sideMargin+myWidth-arrowWidth-arrowXOffset,arrowTop, arrowWidth,arrowWidth);

                    gfx.DrawImage(arrowLeft, leftArrowRect.X, leftArrowRect.Y, arrowWidth, arrowWidth);
                    gfx.DrawImage(arrowRight, rightArrowRect.X, rightArrowRect.Y, arrowWidth, arrowWidth);
                }
                else
                {
                    SolidBrush normalArrowBrush = new SolidBrush(this.CurrentDateColor);
                    
                    GraphicsPath arrowLeftPath = new GraphicsPath();
                    
                    // Left triangle: from the middle of the left edge to the top-right corner,
                    // down the right edge, and back to the start; the right triangle mirrors it.
                    arrowLeftPath.AddLine(leftArrowRect.X, leftArrowRect.Y+leftArrowRect.Height/2, leftArrowRect.X+leftArrowRect.Width, leftArrowRect.Y);
                    arrowLeftPath.AddLine(leftArrowRect.X+leftArrowRect.Width, leftArrowRect.Y, leftArrowRect.X+leftArrowRect.Width, leftArrowRect.Y+leftArrowRect.Height);
                    arrowLeftPath.AddLine(leftArrowRect.X+leftArrowRect.Width, leftArrowRect.Y+leftArrowRect.Height, leftArrowRect.X, leftArrowRect.Y+leftArrowRect.Height/2);
                    
                    gfx.FillPath(normalArrowBrush, arrowLeftPath);
                    
                    GraphicsPath arrowRightPath = new GraphicsPath();
                    
                    arrowRightPath.AddLine(rightArrowRect.X, rightArrowRect.Y, rightArrowRect.X+rightArrowRect.Width, rightArrowRect.Y+rightArrowRect.Height/2);
                    arrowRightPath.AddLine( rightArrowRect.X+rightArrowRect.Width, rightArrowRect.Y+rightArrowRect.Height/2, rightArrowRect.X,rightArrowRect.Y+rightArrowRect.Height);
                    arrowRightPath.AddLine( rightArrowRect.X,rightArrowRect.Y+rightArrowRect.Height, rightArrowRect.X,  leftArrowRect.Y);
                    
                    gfx.FillPath(normalArrowBrush, arrowRightPath);
                    normalArrowBrush.Dispose();
                    arrowLeftPath.Dispose();
                    arrowRightPath.Dispose();
                }
            }
            
            SolidBrush subHeaderBrush = new SolidBrush(subHeaderBackColor);
            gfx.FillRectangle(subHeaderBrush, sideMargin, top+headerHeight, myWidth, subHeaderHeight);
            subHeaderBrush.Dispose();
                        
            for(int i = 1; i < 8; i++)
            {
                int idx;
                if (i == 7)
                    idx = 0;
                else
                    idx = i;
                
                // Each name starts at the left edge of its column, in the same Monday-first order
                // as the cells.
                gfx.DrawString(culture.DateTimeFormat.ShortestDayNames[idx], normalFont, normalFontBrush, sideMargin+(i-1)*colWidth, (top+headerHeight));
            }
            
            curTop = top + headerHeight+ subHeaderHeight;
            SolidBrush normalBackgroundBrush = new SolidBrush(normalBackColor);
            
            // Inset one pixel so the left border line drawn next is not covered.
            gfx.FillRectangle(normalBackgroundBrush, sideMargin+1, top+headerHeight+subHeaderHeight, myWidth-1,  height-1-headerHeight-subHeaderHeight);            
            Pen borderPen = new Pen(borderColor);
            
            gfx.DrawLine(borderPen, sideMargin, top, sideMargin+myWidth,  top);
            gfx.DrawLine(borderPen, sideMargin, top+headerHeight, sideMargin+myWidth, top+headerHeight);
            gfx.DrawLine(borderPen, sideMargin, top+height, sideMargin+myWidth, top+height);
            gfx.DrawLine(borderPen, sideMargin, top, sideMargin, top+height);
            gfx.DrawLine(borderPen, sideMargin+myWidth, top, sideMargin+myWidth, top+height);
            borderPen.Dispose();
            
            DateTime temp = month.AddDays(-6);
            while (temp.DayOfWeek != DayOfWeek.Monday)
            {
                temp = temp.AddDays(1);
            }
            
            // Days from the week's Monday to the 1st, 0 to 6; this is the 1st's column, the same
            // offset the hit tests compute.
            int startDateDayOfWeek = (int)(month-temp).TotalDays;
            DateTime curDate = month;
            int row = 0;
            int col = startDateDayOfWeek;
            SolidBrush selectionBrush = new SolidBrush(selectionBackColor);
            Pen currentDatePen = new Pen(currentDateColor);
            
            // Walks the month one day at a time, moving right and wrapping to the next row after
            // Sunday.
            while(curDate.Month == month.Month)
            {
                if (curDate >= firstSelected && curDate <= lastSelected)
                {
                    gfx.FillRectangle(selectionBrush, 1+sideMargin+col*colWidth, curTop+row*normalFont.Height, colWidth, normalFont.Height);
                }                

                if (curDate == DateTime.Today)
                {
                    // Painted after the selection fill and with the normal background, so today's
                    // cell shows its outline instead of the selection color even inside the range.
                    gfx.FillRectangle(normalBackgroundBrush, 1+sideMargin+col*colWidth, curTop+row*normalFont.Height, colWidth-1, normalFont.Height-1);
                    gfx.DrawRectangle(currentDatePen, 1+sideMargin+col*colWidth, curTop+row*normalFont.Height, colWidth-1, normalFont.Height-1);
                }

                // "dd" always gives two digits; the leading zero is dropped so single digits can
                // be right-aligned.
                string dayStr = curDate.ToString("dd");
                if (dayStr.StartsWith("0"))
                    dayStr = dayStr.Remove(0,1);

                Font currentFont = normalFont;
                Brush currentBrush = normalFontBrush;
                
                if (dates.Contains(curDate.ToShortDateString()))
                {
                    currentFont = markedFont;
                    currentBrush = markedFontBrush;
                }

                if (dayStr.Length == 1)
                {
                    // Single digits are right-aligned: x is the column's right edge plus 2 minus
                    // the width of a space and the digit; two-digit days start at the column's
                    // left edge.
                    gfx.DrawString(dayStr, currentFont, currentBrush, 2+sideMargin+(col+1)*colWidth-(int)gfx.MeasureString(" "+dayStr, normalFont).Width, curTop+row*normalFont.Height);   
                }
                else
                {
                    gfx.DrawString(dayStr, currentFont, currentBrush, 1+sideMargin+col*colWidth, curTop+row*normalFont.Height);
                }

                col++;
         
                if (col == 7)
                {
                    col = 0;
                    row++;
                }

                curDate = curDate.AddDays(1);
            }

            // Rows are drawn at the font height, and the hit tests divide by this value to find
            // the row.
            dayRowHeight = normalFont.Height;

            headerBrush.Dispose();
            headerFontBrush.Dispose();
            normalBackgroundBrush.Dispose();
            selectionBrush.Dispose();
            currentDatePen.Dispose();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Converts to content coordinates with AutoScrollPosition, then handles three cases in
            // order: the title band (arrows), the left margin (week) and a day cell (start of a
            // drag).
            base.OnMouseDown(e);

            int cursorPosX = e.X + this.AutoScrollPosition.X;
            int cursorPosY = e.Y + this.AutoScrollPosition.Y;

            DateTime hitDate = DateTime.MinValue;

            // Any press less than headerHeight from the top counts as the topmost title band; one
            // that misses both arrows does nothing.
            if (cursorPosY < headerHeight)
            {
                if (cursorPosX >= leftArrowRect.X && cursorPosX <= leftArrowRect.Right)
                {
                    this.StartDate = startDate.AddMonths(-1);
                    return;
                }
                else if (cursorPosX >= rightArrowRect.X && cursorPosX <= rightArrowRect.Right)
                {
                    this.StartDate = startDate.AddMonths(1);
                    return;
                }
            }
            else if (cursorPosX <= sideMargin)
            {
                // new DateTime() equals DateTime.MinValue, the miss marker tested below; the
                // return value of GetWeekAtPosition is ignored because only a hit changes
                // selectedDate.
                DateTime selectedDate = new DateTime();

                GetWeekAtPosition(cursorPosX, cursorPosY, ref selectedDate);

                if (selectedDate == DateTime.MinValue)
                {
                    return;
                }

                // The Monday plus six days is the Sunday, and a span of 6 is not widened, so
                // exactly that week is stored.
                SetSelectedRange(selectedDate, selectedDate.AddDays(6));

                if (this.timeRangeChangedDelegate != null)
                {
                    this.timeRangeChangedDelegate(firstSelected, lastSelected);
                }

                return;
            }
            else if (GetDateAtPosition(cursorPosX, cursorPosY, ref hitDate))
            {
                // The drag starts as a one-day range; the handler is called only when the drag
                // ends.
                this.firstSelected = hitDate;
                this.lastSelected = hitDate;
                this.state = ST_SELECTING;
                this.Refresh();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            int cursorPosX = e.X + this.AutoScrollPosition.X;
            int cursorPosY = e.Y + this.AutoScrollPosition.Y;

            DateTime hitDate = DateTime.MinValue;

            // A drag released over a header, a margin or a blank cell ends as well, with the range
            // it has reached; hitDate then stays MinValue.
            if(GetDateAtPosition(cursorPosX, cursorPosY, ref hitDate) || state == ST_SELECTING)
            {
                // As while dragging, a later day moves the end and an earlier day the start.
                if (hitDate > firstSelected)
                {
                    this.lastSelected = hitDate;
                }
                else if (hitDate < firstSelected && hitDate != DateTime.MinValue)
                {
                    this.firstSelected = hitDate;
                }
                // Ends the drag before the handler runs.
                this.state = ST_NORMAL;

                if (this.TimeRangeChanged != null)
                {
                    // Widening happens only when a handler is set; without one, the dragged range
                    // stays as painted. Example: Tuesday 2nd to Thursday 11th (9 days) becomes
                    // Monday 1st to Sunday 14th.
                    if ((lastSelected - firstSelected).TotalDays > 6)
                    {
                        firstSelected = GetLastMonday(firstSelected);
                        lastSelected = GetNextSunday(lastSelected);
                    }

                    this.TimeRangeChanged(firstSelected, lastSelected);
                }

                // Painted after the widening, so the control shows the range it reported.
                this.Refresh();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving mid-drag ends the selection as a release would, with the range reached so
            // far, widened and reported the same way.
            if (state == ST_SELECTING)
            {
                this.state = ST_NORMAL;

                if (this.TimeRangeChanged != null)
                {
                    if ((lastSelected - firstSelected).TotalDays > 6)
                    {
                        firstSelected = GetLastMonday(firstSelected);
                        lastSelected = GetNextSunday(lastSelected);
                    }

                    this.TimeRangeChanged(firstSelected, lastSelected);
                }
            
                this.Refresh();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Uses the raw X; the pan cursor marks the margin where a press picks a week.
            if (e.X < sideMargin)
            {
                this.Cursor = System.Windows.Forms.Cursors.PanEast;
            }
            else
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

            if(state != ST_SELECTING)
            {
                return;
            }

            int cursorPosX = e.X + this.AutoScrollPosition.X;
            int cursorPosY = e.Y + this.AutoScrollPosition.Y;

            DateTime hitDate = DateTime.MinValue;

            // Moves over bands, margins or blank cells leave the range as it is.
            if (GetDateAtPosition(cursorPosX, cursorPosY, ref hitDate))
            {
                // Pressing on the 10th and moving to the 15th gives 10–15; moving back to the 12th
                // gives 10–12; moving to the 8th then gives 8–12, and moving to the 9th after that
                // gives 8–9.
                if (hitDate > firstSelected)
                {
                    this.lastSelected = hitDate;
                }
                else if (hitDate < firstSelected)
                {
                    this.firstSelected = hitDate;
                }

                this.Refresh();
            }

        }

        private void InitializeComponent()
        {
            this.Name = "DatePicker";
            this.Size = new System.Drawing.Size(184, 280);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
