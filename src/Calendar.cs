using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace PIMControls
{
	#region A control that serves as an universal calendar view.
	/// <summary>
	/// Summary description for Calendar.
	/// </summary>
	public class Calendar : System.Windows.Forms.UserControl
	{
		#region Components
		/// <summary> 
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		#endregion
		#region Data strcuctures for overview and detailed view
		/// <summary>
		/// A list of TimelessContainers to save memory by avoiding casts
		/// </summary>
		private ArrayList								timelessContainers;
		/// <summary>
		/// A list of DayView objects to save memory by avoiding casts;
		/// </summary>
		private ArrayList								calendarDays;
		#endregion
		#region Internal subcontainers
		/// <summary>
		/// Panel that contains the days.
		/// </summary>
		private Panel									dayPanel;
        /// <summary>
        /// Panel that contains the todos.
        /// </summary>
        private Panel                                   todoPanel;
		#endregion
		#region Data structures for appointments and tasks
		/// <summary>
		/// Hashtable of appointments. The key is a date in the form of <see cref="DateTime.Ticks"/> 
		/// and the value is an <see cref="ArrayList"/> of <see cref="CalendarDate"/> objects matching
		/// the given day.
		/// </summary>
		private Hashtable								hashedDates;
        /// <summary>
        /// Hashtable of holidays. The key is a date in the form of <see cref="DateTime.Ticks"/> 
        /// and the value is a string describing the holiday.
        /// </summary>
        private Hashtable                               hashedHolidays;
		/// <summary>
		/// A list urgent todos.
		/// </summary>
		private ArrayList					todosUrgent;
		/// <summary>
		/// A list of normal todos.
		/// </summary>
		private ArrayList					todosNormal;
		/// <summary>
		/// A list of todos that are done.
		/// </summary>
		private ArrayList					todosDone;
		#endregion
		#region Delegates
		/// <summary>
		/// A delegate that is called when date was moved via drag'n'drop on view.
		/// </summary>
		private DateMovedDelegate						dateMoved;
		/// <summary>
		/// A delegate that is called when date was resized on view.
		/// </summary>
		private DateResizedDelegate						dateResized;
		/// <summary>
		/// A delegate that is called when user double clicks somewhere on calendar.
		/// </summary>
		internal CalendarDoubleClickedDelegate			calendarDoubleClickedDelegate;
		/// <summary>
		/// A delegate that is called when user double clicks a timeless container in calendar.
		/// </summary>
		internal TimelessContainerDoubleClickedDelegate	timelessContainerDoubleClicked;
		/// <summary>
		/// A delegate that is called when user right clicks a timeless container in calendar.
		/// </summary>
		internal TimelessContainerRightClickedDelegate	timelessContainerRightClicked;
		/// <summary>
		/// A delegate that is called when user double clicks an appointment in calendar.
		/// </summary>
		internal AppointmentDoubleClickedDelegate		appointmentDoubleClickedDelegate;
		/// <summary>
		/// A delegate that is called when user right clicks an appointment in calendar.
		/// </summary>
		internal AppointmentRightClickedDelegate		appointmentRightClickedDelegate;
		/// <summary>
		/// A delegate that is called when user double clicks an task in calendar.
		/// </summary>
		internal TaskDoubleClickedDelegate				taskDoubleClickedDelegate;
		/// <summary>
		/// A delegate that is called when user right clicks a task in calendar.
		/// </summary>
		internal TaskRightClickedDelegate				taskRightClickedDelegate;
		/// <summary>
		/// A delegate that is called when calendar has been resized so that the window might need new scrollbars.
		/// </summary>
		internal ContentSizeChangedDelegate				contentSizeChanged;
		/// <summary>
		/// A delegate that is called when calendar has been scrolled.
		/// </summary>
		internal ContentScrolledDelegate				contentScrolled;
		/// <summary>
		/// A delegate that is called when calendar has been clicked.
		/// </summary>
		internal CalendarClickedDelegate				calendarClicked;
		/// <summary>
		/// A delegate that is called when header is clocked.
		/// </summary>
		internal HeaderClickedDelegate					headerClicked;
		#endregion
		#region Grid internals
		/// <summary>
		/// The first day of range.
		/// </summary>
		private DateTime								start;
		/// <summary>
		/// The last day of range.
		/// </summary>
		private DateTime								end;
		/// <summary>
		/// The Calendar view type (detailed or overview)
		/// </summary>
		internal ViewTypes							viewType	= ViewTypes.DETAILED;
		/// <summary>
		/// The top margin of the control.
		/// </summary>
		private int										topMargin;
		#endregion
		#region Internal drawing strategies
		/// <summary>
		/// The time line's background color.
		/// </summary>
		Color											timeLineBackColor	= Color.WhiteSmoke;
		/// <summary>
		/// The headers background color.
		/// </summary>
		Color											headerBackColor		= Color.WhiteSmoke;
		/// <summary>
		/// The detailed view's background color.
		/// </summary>
		Color											detailedBackColor	= Color.White;
		/// <summary>
		/// The overview's background color.
		/// </summary>
		Color											overviewBackColor	= Color.Snow;
		/// <summary>
		/// The quick view's background color.
		/// </summary>
		Color											quickBackColor		= Color.White;
		/// <summary>
		/// The detailed view's weekend background color.
		/// </summary>
		internal Color									weekendDetailedBackColor = Color.Gray;
		/// <summary>
		/// The overview's weekend background color.
		/// </summary>
		internal Color									weekendOverviewBackColor = Color.Gray;
		/// <summary>
		/// Background color for headers displaying the duration.
		/// </summary>
		Color											calendarHeaderBackColor1		= Color.White;
		/// <summary>
		/// Background color for headers displaying the duration.
		/// </summary>
		Color											calendarHeaderBackColor2		= Color.WhiteSmoke;
		/// <summary>
		/// Background color for headers displaying the current day.
		/// </summary>
		Color											dayHeaderBackColor1			= Color.White;
		/// <summary>
		/// Background color for headers displaying the current day.
		/// </summary>
		Color											dayHeaderBackColor2			= Color.WhiteSmoke;
		/// <summary>
		/// Background color of the to-do view.
		/// </summary>
		Color											todoLargeBackColor	= Color.White;
		/// <summary>
		/// The highlight color of timeless containers.
		/// </summary>
		Color											timelessHighlightColor = Color.Blue;
		/// <summary>
		/// The holidays color.
		/// </summary>
		internal Color									holidayColor = Color.Green;
		/// <summary>
		/// Left navigation arrow.
		/// </summary>
		internal Image									arrowLeft;
		/// <summary>
		/// Right navigation arrow.
		/// </summary>
		internal Image									arrowRight;
        /// <summary>
        /// Whether to show holiday names along with holiday dates.
        /// </summary>
        internal bool                                   showHolidayNames = true;
		#endregion
		#region Internal format properties
		/// <summary>
		/// Standard text font.
		/// </summary>
		internal Font									normalFont;
		/// <summary>
		/// Font for timeline.
		/// </summary>
		internal Font									timelineFont;
		/// <summary>
		/// Header font.
		/// </summary>
		private Font									headerFont;
		/// <summary>
		/// Height of the day line.
		/// </summary>
		internal int									dayLineHeight;
		#endregion
		#region Quickview internals
		/// <summary>
		/// Whether to show a header or not in Quickview.
		/// </summary>
		private bool									qvShowHeader = false;
		/// <summary>
		/// The maximum height of the control (outer panel).
		/// This is used to remember the size when sizing down.
		/// </summary>
		private int										maxHeight = 400;
		#endregion
		#region User specific content
		/// <summary>
		/// UserId.
		/// </summary>
		private string									userId;
		#endregion
		#region Tabs and layout
		/// <summary>
		/// Whether the current drag action is valid.
		/// </summary>
		internal bool									validDraggingAction;
		/// <summary>
		/// Tab control holding the calendar and the todo tab.
		/// </summary>
		private TabControl								mainTab;
		/// <summary>
		/// Tab page for the calendar.
		/// </summary>
		private TabPage									calendarTab;
		/// <summary>
		/// Tab page for the todos.
		/// </summary>
		private TabPage									todoTab;
		/// <summary>
		/// Text displayed in the navigation header.
		/// </summary>
		private string									calendarHeader;
		/// <summary>
		/// Height of the navigation header.
		/// </summary>
		private int										calendarNameHeight;
		/// <summary>
		/// Space below the navigation header.
		/// </summary>
		private int										calendarHeaderSpace;
		/// <summary>
		/// Height of the week day header.
		/// </summary>
		private int										headerHeight;
		/// <summary>
		/// Height of the area for all day entries.
		/// </summary>
		private int										timelessHeaderHeight;
		/// <summary>
		/// Whether to show the time line.
		/// </summary>
		private bool									showTimeLine;
		/// <summary>
		/// Whether to show a scroll bar.
		/// </summary>
		private bool									showScrollBar;
		/// <summary>
		/// The last known width of the control.
		/// </summary>
		private int										oldWidth;
		/// <summary>
		/// The last known height of the control.
		/// </summary>
		private int										oldHeight;
		/// <summary>
		/// Whether times are displayed in 24 hour format.
		/// </summary>
		private bool									is24;
		#endregion
		#region Draw cache
		#region Per-size drawing
		/// <summary>
		/// One day's width in pixels.
		/// </summary>
		private int										cDayWidth;
		/// <summary>
		/// One day's height in pixels.
		/// </summary>
		private int										cDayHeight;
		/// <summary>
		/// How many day panels are drawn in a row. This is only context sensitive with
		/// overview naturally.
		/// </summary>
		private int										parallelDaysCount;
		/// <summary>
		/// Margin needed for drawing the timeline. Zero if the timeline will not be drawn.
		/// </summary>
		private int										timeMargin;
		/// <summary>
		/// Culture of Calendar.
		/// </summary>
		protected					CultureInfo			culture;
		/// <summary>
		/// ResourceManager for culture.
		/// </summary>
		protected					ResourceManager		rm;
		#endregion
		#region Names of the week and short names
		/// <summary>
		/// The keys for the names of the week days.
		/// </summary>
		private string []								weekDayNamesKeys =
															{
																"MONDAY", "TUESDAY", "WEDNESDAY", "THURSDAY", "FRIDAY", "SATURDAY", "SUNDAY"
															};
		/// <summary>
		/// The names of the week days. This matches <see cref="Calendar.weekDayNamesKeys"/>.
		/// </summary>
		private string []								weekDayNames;
		/// <summary>
		/// The keys for the names of the week days from monday to sunday.
		/// </summary>
		private string []								shortWeekDayNamesKeys	=
															{
																"MO", "TU", "WE", "TH", "FR", "SA", "SU"
															};
		/// <summary>
		/// The short names of the week days. This matches <see cref="Calendar.shortWeekDayNamesKeys"/>.
		/// </summary>
		private string []								shortWeekDayNames;
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public Calendar() : base()
		{
			// With no arguments the range is today plus the next three days, so a detailed view
			// shows four columns.
			start = DateTime.Today;
			end = DateTime.Today.AddDays(3);
			rm = new ResourceManager("PIMControls.Strings", typeof(Calendar).Assembly);
			culture = CultureInfo.CurrentCulture;

			Init();
			UpdateLanguage();
		}
        public Calendar(string uid, string headerText, ResourceManager rm, CultureInfo culture, ViewTypes viewType, DateTime start, DateTime end, bool showTimeLine, bool showScrollBar, bool showHolidayNames)
        {
            this.rm = rm;
            this.culture = culture;
            this.viewType = viewType;
            this.calendarHeader = headerText;
            this.userId = uid;
            this.start = start;
            this.end = end;
            this.showTimeLine = showTimeLine;
            this.showScrollBar = showScrollBar;
            this.showHolidayNames = showHolidayNames;

            Init();

            // Init has already set dayPanel.Top, but only for its own view types. This repeats the
            // placement after the fields are known, and the OVERVIEW case drops the all-day strip
            // height.
            if (viewType == ViewTypes.DETAILED)
                dayPanel.Top = TopMargin + calendarNameHeight + calendarHeaderSpace + headerHeight + timelessHeaderHeight;
            else if (viewType == ViewTypes.QUICK)
            {
                dayPanel.Top = 0;
                dayPanel.AutoScroll = true;
            }
            else
                dayPanel.Top = TopMargin + calendarNameHeight + calendarHeaderSpace + headerHeight;

            // This must run after Init, because Init allocates the weekDayNames and
            // shortWeekDayNames arrays that it fills.
            UpdateLanguage();
        }
		#endregion
        private void Init()
        {
            weekDayNames = new string[7];
            shortWeekDayNames = new string[7];

            // Every culture except en-US gets 24-hour times in the time line. en-US gets 12-hour
            // labels in PaintTimeLine.
            if (culture.Name != "en-US")
                is24 = true;

            normalFont = new Font("Arial", 9);
            // The hour digits are drawn 1.8 times larger than the "00" minutes beside them.
            timelineFont = new Font(normalFont.FontFamily, normalFont.Size * 1.8f);
            headerFont = new Font("Arial", 11);
            // One day line is half an hour. The 6 pixels of padding are added to the font height,
            // so a 15 px font gives 21 px lines.
            dayLineHeight = normalFont.Height + 6;

            qvShowHeader = false;

            this.AllowDrop = true;
            SetStyle(ControlStyles.DoubleBuffer, true);

            calendarDays = new ArrayList();
            timelessContainers = new ArrayList();
            hashedDates = new Hashtable();
            hashedHolidays = new Hashtable();
            todosUrgent = new ArrayList();
            todosNormal = new ArrayList();
            todosDone = new ArrayList();

            // The time line column has to fit a large "23" plus a small "00". When the time line
            // is hidden the margin is zero, so day columns start at x = 0.
            timeMargin = MeasureTimeMargin();
            headerHeight = 2 + normalFont.Height;
            calendarNameHeight = 5 + headerFont.Height;
            // This strip has room for two all-day lines plus a 2 px border.
            timelessHeaderHeight = 2 * dayLineHeight + 2;

            InitializeComponent();

            if (viewType != ViewTypes.QUICK)
            {
                mainTab = new TabControl();
                mainTab.Dock = DockStyle.Fill;
                mainTab.SelectedIndexChanged += new EventHandler(mainTab_SelectedIndexChanged);

                calendarTab = new TabPage(rm.GetString("CALENDAR", culture));
                calendarTab.BackColor = BackColor;
                calendarTab.Paint += new PaintEventHandler(calendarTab_Paint);
                calendarTab.MouseDown += new MouseEventHandler(calendarTab_MouseDown);
                calendarTab.MouseMove += new MouseEventHandler(calendarTab_MouseMove);

                todoTab = new TabPage(rm.GetString("TASKS", culture));
                todoTab.BackColor = BackColor;
                todoTab.AutoScroll = true;
                todoTab.Paint += new PaintEventHandler(todoTab_Paint);

                mainTab.TabPages.Add(calendarTab);
                mainTab.TabPages.Add(todoTab);

                this.Controls.Add(mainTab);
            }

            dayPanel = new Panel();

            dayPanel.Left = 0;
            if (viewType == ViewTypes.QUICK)
                if (qvShowHeader)
                    dayPanel.Top = TopMargin + calendarNameHeight + calendarHeaderSpace;
                else
                    dayPanel.Top = 0;
            else
                dayPanel.Top = TopMargin + calendarNameHeight + calendarHeaderSpace + headerHeight + timelessHeaderHeight;
            dayPanel.AutoScroll = showScrollBar;
            // 48 half-hour lines make up one full day. With 21 px lines the scrollable height is
            // 1008 px.
            dayPanel.AutoScrollMinSize = new Size(this.Width, 48 * dayLineHeight);

            MouseUp += new MouseEventHandler(ActivatePanelClick);
            dayPanel.MouseUp += new MouseEventHandler(ActivatePanelClick);
            dayPanel.Scroll += new ScrollEventHandler(dayPanel_Scroll);
            dayPanel.MouseWheel += new MouseEventHandler(dayPanel_MouseWheel);
            dayPanel.Paint += new PaintEventHandler(dayPanel_Paint);

            // The parent of dayPanel depends on the view type. In tabbed modes it sits on the
            // calendar tab, in QUICK mode directly on the control.
            if (viewType != ViewTypes.QUICK)
                calendarTab.Controls.Add(dayPanel);
            else
                Controls.Add(dayPanel);

			// init things in the todo-view
			todoPanel = new Panel();
			todoPanel.BackColor = BackColor;
			int x =0, y = 0;
			if(viewType == ViewTypes.DETAILED || viewType == ViewTypes.OVERVIEW)
			{
				y =  topMargin + calendarNameHeight + 1;
			}
			else if(viewType == ViewTypes.QUICK)
			{
				if(qvShowHeader)
					y += headerHeight;
			}
			todoPanel.Location = new Point(x, y);
			if(viewType == ViewTypes.DETAILED || viewType == ViewTypes.OVERVIEW)
				todoTab.Controls.Add(todoPanel);
			else if(viewType == ViewTypes.QUICK)
				this.Controls.Add(todoPanel);

			DragOver += new DragEventHandler(Calendar_DragOver);
			DragDrop += new DragEventHandler(Calendar_DragDrop);
        
			QueryContinueDrag += new QueryContinueDragEventHandler(Calendar_QueryContinueDrag);
			DragLeave +=new EventHandler(Calendar_DragLeave);

			Paint += new PaintEventHandler(Calendar_Paint);
			Resize += new EventHandler(Calendar_Resize);
			SizeChanged += new EventHandler(Calendar_SizeChanged);
			DoubleClick += new EventHandler(Calendar_DoubleClick);
			MouseDown += new MouseEventHandler(Calendar_MouseDown);

			// DisplayDays returns early while the control has no parent. The first real layout
			// then happens on the first size change or the next SetDisplay.
			DisplayDays(true);
			DisplayTodos();
			// Intersection layout only applies to side-by-side timed appointments, which exist
			// only in DETAILED.
			if(viewType == ViewTypes.DETAILED)
				ManageIntersections();
		}

		/// <summary>
		/// Measures the width of the time line column: a large "23" plus a small "00", or zero
		/// when the time line is hidden.
		/// </summary>
		private int MeasureTimeMargin()
		{
			Graphics gfx = CreateGraphics();
			int margin = showTimeLine ? (int) gfx.MeasureString("23", timelineFont).Width + (int) gfx.MeasureString("00", normalFont).Width : 0;
			gfx.Dispose();
			return margin;
		}

        #region Public interface
        public void Activate()
        {
            ActiveControl = dayPanel;
        }
		/// <summary>
		/// Calls the calendar clicked delegate.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ActivatePanelClick(object sender, MouseEventArgs e)
		{
			if(calendarClicked != null)
				calendarClicked(showScrollBar);
		}

		#region View mode switching
		private HeaderClickLocation GetHeaderLocation(MouseEventArgs e)
		{
			if(e.Y < calendarNameHeight)
			{
				// The left and right 30 px of the header are the navigation arrow hot zones.
				// Everything between them counts as CENTER.
				if(e.X < 30)
					return HeaderClickLocation.LEFT;
				else if(e.X > dayPanel.Width - 30)
					return HeaderClickLocation.RIGHT;
				else
					return HeaderClickLocation.CENTER;
			}
			else return HeaderClickLocation.NONE;
		}

		/// <summary>
		/// The event handler for <see cref="Control.MouseDown"/> for 
		/// the calendar tab.
		/// </summary>
		private void calendarTab_MouseDown(object sender, MouseEventArgs e)
		{
			if(headerClicked != null)
			{
				HeaderClickLocation location = GetHeaderLocation(e);
				if(location != HeaderClickLocation.NONE)
					headerClicked(userId, location);
			}
		}

		/// <summary>
		/// The event handler for <see cref="Control.MouseMove"/> for 
		/// the calendar tab.
		/// </summary>
		private void calendarTab_MouseMove(object sender, MouseEventArgs e)
		{
			HeaderClickLocation location = GetHeaderLocation(e);
			if(location != HeaderClickLocation.NONE)
			{
				if(location == HeaderClickLocation.LEFT)
					Cursor = Cursors.PanWest;
				else if(location == HeaderClickLocation.RIGHT)
					Cursor = Cursors.PanEast;
				else
					Cursor = Cursors.Default;
			}
			else
				Cursor = Cursors.Default;
		}
		#endregion

		#region Language

		/// <summary>
		/// Updates language strings.
		/// </summary>
		public void UpdateLanguage()
		{
			int i = 0;
			foreach(string key in weekDayNamesKeys)
			{
				// Entries are filled by position, so index 0 is Monday and index 6 is Sunday.
				WeekDayNames[i] = rm.GetString(key, culture);
				i++;
			}
			i = 0;
			foreach(string key in shortWeekDayNamesKeys)
			{
				ShortWeekDayNames[i] = rm.GetString(key, culture);
				i++;
			}
		}
		#endregion

		#region Scrolling
		/// <summary>
        /// Scrolls the calendar to the given point.
		/// </summary>
		/// <param name="newAutoScrollPosition">The new auto scroll position.</param>
		public void ScrollCalendar(Point newAutoScrollPosition)
		{
			// Reading AutoScrollPosition returns negative offsets, but setting it expects positive
			// ones. The negation turns a value read from GetScrollPosition back into a valid
			// setter value.
			dayPanel.AutoScrollPosition = new Point(-newAutoScrollPosition.X, -(newAutoScrollPosition.Y));
		}

		/// <summary>
        /// Scrolls the calendar to the given time.
		/// </summary>
		/// <param name="time">The time to scroll to.</param>
		public void ScrollCalendar(DateTime time)
		{
            // The scroll height spans 24 hours, so a time maps linearly onto it.
            int height = dayPanel.AutoScrollMinSize.Height;
            double minutes = time.Hour + time.Minute / 60.0;
            // height / 24 is integer division done before multiplying. With a 1008 px day each
            // hour is 42 px, so 09:30 gives 9.5 * 42 = 399.
            int y = (int)(height / 24 * minutes);

			// y is negated here because the Point overload negates it again. The horizontal
			// position is kept as it is.
			ScrollCalendar(new Point(dayPanel.AutoScrollPosition.X, -y));
		}

		/// <summary>
		/// Gets the current scroll position of the calendar.
		/// </summary>
		/// <returns>The auto scroll position of the day panel.</returns>
		public Point GetScrollPosition()
		{
			return dayPanel.AutoScrollPosition;
		}

		#endregion
		#region Content management
		/// <summary>
		/// Adds a given appointment to the calendar view.
		/// </summary>
		/// <param name="id">Appointment Id.</param>
		/// <param name="userId">User Id.</param>
		/// <param name="subject">Subject.</param>
		/// <param name="infoText">Optional information text.</param>
		/// <param name="fitmaps">Arraylist with Bitmaps.</param>
		/// <param name="color">The background color of the appointment.</param>
		/// <param name="start">Start date of the appointment.</param>
		/// <param name="end">End date of the appointment.</param>
		/// <param name="isAllDay">Whether the appointment is all day.</param>
		/// <param name="writeAccess">Whether content is read-only.</param>
		/// <param name="redraw">Whether the view should be redrawn.</param>
		public void AddDate(string id, string userId, string subject, string infoText, ArrayList fitmaps, Color color, DateTime start, DateTime end, bool isAllDay, bool writeAccess, bool redraw, bool privateProtection)
		{
			CalendarDate date = new CalendarDate(id, userId, subject, infoText, fitmaps, color, start, end, isAllDay, writeAccess, privateProtection);

			// Detailed view displays all dates regardless of time
			if(ViewType != ViewTypes.QUICK)
			{
				// Each appointment is stored once in the bucket of every day it touches. This lets
				// a day look up everything it shows with one hash lookup.
				DateTime current = start.Date;
				// The do/while form means the start day always gets an entry, even when end is
				// earlier than start.
				do
				{
					long ticks = current.Date.Ticks;
					if(hashedDates.ContainsKey(ticks))
						((ArrayList) hashedDates[ticks]).Add(date);
					else
					{
						ArrayList dates= new ArrayList(1);
						dates.Add(date);
						hashedDates.Add(ticks, dates);
					}
					current = current.AddDays(1);
				}
				while(current <= end);
			}
			// Quick-view displays just by start date
			else
			{
				// QUICK mode lists an appointment only under its start day, however long it runs.
				long ticks = start.Date.Ticks;
				if(hashedDates.ContainsKey(ticks))
					((ArrayList) hashedDates[ticks]).Add(date);
				else
				{
					ArrayList dates= new ArrayList(1);
					dates.Add(date);
					hashedDates.Add(ticks, dates);
				}
			}

			// A redraw is skipped when the appointment lies completely outside the visible range
			// start..end.
			if(redraw)
				if(end >= this.start && start <= this.end)
					DisplayDays(false);
		}

		/// <summary>
		/// Adds a given todo to the calendar view.
		/// </summary>
		/// <param name="isUrgent">Whether it is an urgent todo.</param>
		/// <param name="done">Whether the todo has been done.</param>
		/// <param name="id">Appointment Id.</param>
		/// <param name="subject">Subject.</param>
		/// <param name="infoText">Optional information text.</param>
		/// <param name="fitmaps">Arraylist with Bitmaps.</param>
		/// <param name="color">The background color of the todos.</param>
		/// <param name="todoUntil">The deadline of the todo.</param>
		/// <param name="writeAccess">Whether content is read-only.</param>
		/// <param name="redraw">Whether the view should be redrawn.</param>
		public void AddTodo(bool isUrgent, bool done, string id, string subject, string infoText, ArrayList fitmaps, Color color, DateTime todoUntil, int priority, bool writeAccess, bool redraw)
		{
			CalendarTodo todo = new CalendarTodo(id, subject, infoText, fitmaps, color, todoUntil, priority, done, writeAccess);
            // The lists are exclusive. A done task goes to the done list whatever isUrgent says.
            if (done)
                todosDone.Add(todo);
            else if (isUrgent)
                todosUrgent.Add(todo);
            else
                todosNormal.Add(todo);

			if(redraw)
				DisplayTodos();
		}

        #region Holidays
        public void AddHoliday(DateTime date, string name)
        {
            long ticks = date.Date.Ticks;
            // The key is midnight of the day, so only one holiday per day is possible.
            // Hashtable.Add throws when the same day is added twice.
            hashedHolidays.Add(ticks, name);
        }

        private string GetHolidayName(DateTime date)
        {
            long ticks = date.Date.Ticks;
            if (hashedHolidays.ContainsKey(ticks))
                return (string)hashedHolidays[ticks];
            else
                return "";
        }

        public void RemoveAllHolidays()
        {
            try
            {
                hashedHolidays.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        #endregion

		/// <summary>
		/// Removes all days from view.
		/// </summary>
		public void RemoveAllDates()
		{
			hashedDates.Clear();
		}

        /// <summary>
        /// Removes all tasks from view.
        /// </summary>
        public void RemoveAllTodos()
        {
            todosUrgent.Clear();
            todosNormal.Clear();
            todosDone.Clear();
        }

		public void RemoveDate(string id)
		{
			bool removed = false;
			// The whole table is scanned, because the id is not indexed. A copy of it is walked,
			// so that an appointment leaves every day it touches and emptied days can be dropped.
			foreach(DictionaryEntry entry in new ArrayList(hashedDates))
			{
				long ticks = (long) entry.Key;
				ArrayList dates = (ArrayList) entry.Value;
				foreach(CalendarDate date in dates)
				{
					if(date.Id == id)
					{
						// The day's loop stops right after changing its list, so its enumerator is
						// never advanced after that change and does not throw.
						dates.Remove(date);
						if(dates.Count == 0)
							hashedDates.Remove(ticks);
						removed = true;
						break;
					}
				}
			}
			if(removed)
				DisplayDays(false);
		}

		/// <summary>
		/// Changes the title or start/end times of an appointment.
		/// </summary>
		/// <param name="id">Appointment id.</param>
		/// <param name="subject">New subject.</param>
		/// <param name="start">New start time.</param>
		/// <param name="end">New end time.</param>
		public void ChangeDate(string id, string subject, DateTime start, DateTime end)
		{
			// An unknown id is silently ignored.
			CalendarDate date = GetDateForId(id);
			if(date == null)
				return;

			int shiftMinutes, expandMinutes;

			// The new values are given as a shift of the start plus a change in duration. For
			// example, 10:00-11:00 changed to 10:30-12:00 gives shift 30 and expand 60.
			TimeSpan ts = start - date.Start;
			shiftMinutes = (int) ts.TotalMinutes;
			expandMinutes = (int) ((end - start) - (date.End - date.Start)).TotalMinutes;
			
			date.Subject = subject;

			UpdateDays(date, shiftMinutes, expandMinutes);
		}

		/// <summary>
		/// Displays the Calendar tab in front.
		/// </summary>
		public void BringCalendarTabToFront()
		{
			if(mainTab == null) return;
			mainTab.SelectTab(calendarTab);
		}

		/// <summary>
        /// Displays the Todo tab in front.
		/// </summary>
		public void BringTodoTabToFront()
		{
			if(mainTab == null) return;
			mainTab.SelectTab(todoTab);
		}
		#endregion

		#region Display functions
		/// <summary>
		/// Resets the dates visible and redraws everything.
		/// </summary>
		public void SetDisplay()
		{
			DisplayDays(true);
			DisplayTodos();
			ManageIntersections();
		}

		/// <summary>
		/// Resets the dates to display and redraws everything.
		/// </summary>
		/// <param name="start">The start weekday.</param>
		/// <param name="end">The end weekday.</param>
		public void SetDisplay(DateTime start, DateTime end)
		{
			this.start = start;
			this.end = end;
			DisplayDays(true);
			DisplayTodos();
			ManageIntersections();
		}

		/// <summary>
		/// Resets the dates to display, the view type and redraws everything.
		/// </summary>
		/// <param name="start">The start weekday.</param>
		/// <param name="end">The end weekday.</param>
		/// <param name="viewType">The view type to display.</param>
		public void SetDisplay(DateTime start, DateTime end, ViewTypes viewType)
		{
			this.start = start;
			this.end = end;
			this.viewType = viewType;

			if(viewType == ViewTypes.DETAILED)
				dayPanel.Top = TopMargin + calendarNameHeight + calendarHeaderSpace + headerHeight + timelessHeaderHeight;
			else if(viewType == ViewTypes.QUICK)
				dayPanel.Top = calendarHeaderSpace + headerHeight;
			else
				dayPanel.Top = TopMargin + calendarNameHeight + calendarHeaderSpace + headerHeight;

			DisplayDays(true);
			DisplayTodos();
			ManageIntersections();
		}
		#endregion

		#region Render in parent's size
		/// <summary>
		/// Resizes the inner panels to occupy the available space.
		/// </summary>
		public void ResizeInnerPanels()
		{
			// In QUICK mode the panel sizes come from the content in DisplayDays, not from the
			// parent.
			if(viewType == ViewTypes.QUICK)
				return;
			if(calendarTab != null)
			{
				dayPanel.Width = calendarTab.ClientRectangle.Width;
				dayPanel.Height = calendarTab.ClientRectangle.Height - dayPanel.Top;
			}
			else
			{
				dayPanel.Width = ClientRectangle.Width;
				dayPanel.Height = ClientRectangle.Height - dayPanel.Top;
			}
			// Column widths changed, so overlapping appointments have to be laid out again.
			ManageIntersections();
			
			if(todoTab != null)
				todoPanel.Width = todoTab.ClientRectangle.Width;
			else
				todoPanel.Width = ClientRectangle.Width;
			// The task rows are stretched to the new panel width one by one.
			foreach(Control c in todoPanel.Controls)
			{
				c.Width = todoPanel.Width;
				c.Refresh();
			}
		}
        #endregion
        
        #region Printing
		/// <summary>
		/// Renders the Calendar on a GDI+ surface.
		/// </summary>
		/// <param name="gfx">The surface to render on.</param>
		/// <param name="bounds">The size and orientation of the calendar.</param>
		public void Print(Graphics gfx, Rectangle bounds)
		{
			// QUICK has no print layout. Calling Print in that mode draws nothing.
			if(ViewType == ViewTypes.DETAILED)
				PrintDetails(gfx, bounds);
			else if(ViewType == ViewTypes.OVERVIEW)
				PrintOverview(gfx, bounds);
		}

		/// <summary>
		/// Renders the detailed calendar on a GDI+ surface.
		/// </summary>
		/// <param name="gfx">The surface to render on.</param>
		/// <param name="bounds">The size and orientation of the calendar.</param>
		private void PrintDetails(Graphics gfx, Rectangle bounds)
		{
			// Calculate width and font size for day lines and times
			Font printFont = normalFont;
			// The range is inclusive of both ends. Monday..Friday gives 5 columns.
			int numberOfDays = (int) (end.Date - start.Date).TotalDays + 1; // +1 for rounding issues
			DateTime printSelectionDate = start.Date;
			// The page header holds two text lines plus 15 px of space.
			int headerHeight = (printFont.Height + 2) * 2 + 15;
			int printTopMargin = 0;
			int dayHeaderHeight = printFont.Height + 4;
			int allDaySpace = (printFont.Height + 2) * 2;
			int dayHeight = bounds.Height - headerHeight - printTopMargin - dayHeaderHeight - allDaySpace;
			// The hour font follows the height of one printed hour minus 14, and is never smaller
			// than 5 pt. With 1200 px for the day, one hour is 50 px, which gives a 36 pt font.
			Font smallFont = new Font(printFont.FontFamily.Name, Math.Max(5, dayHeight / 24 - 14));
			// The printed day is also divided into 48 half-hour lines.
			int dayLineHeight = dayHeight / 48;
			SizeF realTimeFontSize = gfx.MeasureString("23", smallFont);
			int printTimeMargin = (int) realTimeFontSize.Width + (int) gfx.MeasureString("00", printFont).Width;
			// All days share the width that remains after the time column, in equal parts. The
			// integer remainder is left blank on the right.
			int dayWidth = (bounds.Width - printTimeMargin) / numberOfDays;

			//Print headers
			gfx.DrawString(rm.GetString("PRINT_CALENDAR_OF") + ":", printFont, Brushes.Black, bounds.Left + printTimeMargin, bounds.Top);
			gfx.DrawString(calendarHeader, printFont, Brushes.Black, bounds.Left + printTimeMargin + 120, bounds.Top);
			gfx.DrawString(rm.GetString("PRINT_TIMERANGE") + ":", printFont, Brushes.Black, bounds.Left + printTimeMargin, bounds.Top + printFont.Height + 2);
			gfx.DrawString(start.ToShortDateString() + " - " + end.ToShortDateString(), printFont, Brushes.Black, bounds.Left + printTimeMargin + 120, bounds.Top + printFont.Height + 2);
			string state = rm.GetString("PRINT_STATE") + ": " + DateTime.Now.ToShortDateString();
			int stateWidth = bounds.Right - (int) gfx.MeasureString(state, printFont).Width;
			gfx.DrawString(state, printFont, Brushes.Black, stateWidth, bounds.Top);

			// Draw time line
			SizeF marginMetrics = gfx.MeasureString("00", printFont);
			float rightMargin = marginMetrics.Width;
            gfx.DrawRectangle(Pens.Black, bounds.Left, bounds.Top + headerHeight + dayHeaderHeight + allDaySpace, printTimeMargin, dayHeight);
			// A label is drawn on every second line only, which means one label per full hour.
			for(int i = 0; i < 48; i += 2)
			{
				String timeText = "" + (i / 2);
				
				float timeWidth = gfx.MeasureString(timeText, smallFont).Width;
				int minutesBoundary = i * dayLineHeight + bounds.Top + allDaySpace + headerHeight + dayHeaderHeight + 2;

				int timeMinutesX = bounds.Left + printTimeMargin - (int) rightMargin - 3;
				int timeTimeX = timeMinutesX - (int) timeWidth + 3;

				gfx.DrawString(timeText, smallFont, Brushes.Black, timeTimeX, minutesBoundary);
				gfx.DrawString("00", normalFont, Brushes.Black, timeMinutesX, minutesBoundary);
			}

			// Draw days
			for(int i = 0; i < numberOfDays; i++)
			{
				Rectangle dayBounds = new Rectangle();
				dayBounds.X = bounds.Left + printTimeMargin + i * dayWidth;
				dayBounds.Y = bounds.Top + headerHeight;
				dayBounds.Width = dayWidth;
				dayBounds.Height = bounds.Height - headerHeight - printTopMargin;
				PrintDetailedDay(gfx, printFont, dayBounds, printSelectionDate, i, dayLineHeight, dayHeaderHeight, allDaySpace);
				printSelectionDate = printSelectionDate.AddDays(1);
			}
		}

		/// <summary>
		/// Renders a detailed calendar day.
		/// </summary>
		/// <param name="gfx">The surface to render on.</param>
		/// <param name="printFont">Font to draw with.</param>
		/// <param name="dayBounds">The dimensions of the day.</param>
		/// <param name="currentDay">Date of the day.</param>
		/// <param name="dayNum">Number of day in current bounds.</param>
		/// <param name="dayLineHeight">Height of each line.</param>
		/// <param name="dayHeaderHeight">Height of header area.</param>
		/// <param name="allDaySpace">Height of all-day area.</param>
		private void PrintDetailedDay(Graphics gfx, Font printFont, Rectangle dayBounds, DateTime currentDay, int dayNum, int dayLineHeight, int dayHeaderHeight, int allDaySpace)
		{
			gfx.DrawRectangle(Pens.Black, dayBounds);

			// Day Header
			string dayName = currentDay.DayOfWeek.ToString().Substring(0,2).ToUpper();
			string header = rm.GetString(dayName, culture) + " " + currentDay.Day + "." + currentDay.Month + ".";
			SizeF headerSize = gfx.MeasureString(header, printFont);
			int headerLeft = dayBounds.Left + (int) (dayBounds.Width / 2 - headerSize.Width / 2);
			int headerTop = 1 + dayBounds.Top + (int) (dayHeaderHeight / 2 - headerSize.Height / 2);
			gfx.DrawString(header, printFont, Brushes.Black, headerLeft, headerTop);

			// All day boundaries
			gfx.DrawLine(Pens.Black, dayBounds.Left, dayBounds.Top + dayHeaderHeight, dayBounds.Right, dayBounds.Top + dayHeaderHeight);
			gfx.DrawLine(Pens.Black, dayBounds.Left, dayBounds.Top + dayHeaderHeight + allDaySpace, dayBounds.Right, dayBounds.Top + dayHeaderHeight + allDaySpace);

			// Get the all day entries for this day
			ArrayList allDays = GetDatesForDay(currentDay, true, false);
			int y = dayBounds.Top + dayHeaderHeight;
			int x = dayBounds.Left;
			
			// Draw all day entries
			if(allDays != null)
				foreach(CalendarDate date in allDays)
				{
					Rectangle elementRect = new Rectangle(x, y, dayBounds.Width, dayLineHeight);

					gfx.SetClip(elementRect);
					gfx.DrawImage(date.GetFittingBitmap(200), x, y + 1, dayLineHeight, dayLineHeight);
					gfx.DrawString(date.Subject, printFont, Brushes.Black, x + dayLineHeight + 2, y);
					gfx.ResetClip();

					y += printFont.Height + 2;
				}

			// Draw time sensitive appointments for this day
			foreach(DayView dv in dayPanel.Controls)
				if(dv.day.Date == currentDay)
					foreach(DateView view in dv.dayDates)
					{
						// This scales on-screen pixels to printed pixels. A 150 px wide screen
						// column without margins that is printed 300 px wide gives 2.0.
						double widthMultiplier = (double) dayBounds.Width / (dv.Width - dv.leftMargin - dv.rightMargin);
						double lineMultiplier = (double) dayLineHeight / this.dayLineHeight;

						Rectangle dateRect = new Rectangle();
						dateRect.X = dayBounds.Left + (int) ((view.Left - dv.leftMargin) * widthMultiplier);
						dateRect.Y = dayBounds.Top + dayHeaderHeight + allDaySpace + (int) (view.Top * lineMultiplier);
						dateRect.Width = (int) (view.Width * widthMultiplier);
						dateRect.Height = (int) (view.Height * lineMultiplier);

						// The 5 px strip on the left in the appointment color matches the
						// on-screen marker. Text starts after it.
						gfx.FillRectangle(new SolidBrush(view.cDate.Color), dateRect.Left, dateRect.Top, 5, dateRect.Height);
						gfx.DrawRectangle(Pens.Black, dateRect);

						gfx.SetClip(dateRect);

						// Draw image
						gfx.DrawImage(view.cDate.GetFittingBitmap(200), dateRect.Left + 5, dateRect.Top + 1, dayLineHeight, dayLineHeight);

						// Draw subject
						gfx.DrawString(view.cDate.Subject, printFont, Brushes.Black, dateRect.Left + 5 + dayLineHeight + 2, dateRect.Top + 1);

						// Draw start/end times
						string times = view.cDate.Start.ToString("t") + " - " + view.cDate.End.ToString("t");
						// A short block cannot hold a second line. In that case the times are
						// right-aligned on the subject line over a white patch.
						if(view.Height < dayLineHeight * 2)
						{
							int timeWidth = (int) gfx.MeasureString(times, printFont).Width;
							gfx.FillRectangle(Brushes.White, dateRect.Right - timeWidth, dateRect.Top + 1, timeWidth, printFont.Height - 1);
							gfx.DrawString(times, printFont, Brushes.Black, dateRect.Right - timeWidth, dateRect.Top + 1);
						}
						else
							gfx.DrawString(times, printFont, Brushes.Black, dateRect.Left + 5 + dayLineHeight + 2, dateRect.Top + dayLineHeight + 1);

						gfx.ResetClip();
					}
		}

		/// <summary>
		/// Renders the overview calendar on a GDI+ surface.
		/// </summary>
		/// <param name="gfx">The surface to render on.</param>
		/// <param name="bounds">The size and orientation of the calendar.</param>
		private void PrintOverview(Graphics gfx, Rectangle bounds)
		{
			// Calculate width and font size for day lines and times
			Font printFont = normalFont;

			DateTime realStart = this.start;
			DateTime realEnd = this.end;
			// The range is widened to whole Monday..Sunday weeks so that rows line up.
			FindStartAndEndDates(ref realStart, ref realEnd);

			int numberOfDays = (int) (realEnd - realStart).TotalDays + 1;
			// After widening, the day count is a multiple of 7. Five weeks (35 days) give 5 rows.
			int numberOfRows = numberOfDays / 7; // Seven days in a week
			DateTime printSelectionDate = realStart;

			int headerHeight = (printFont.Height + 2) * 2 + 15;
			int printTopMargin = 0;
			int leftMargin = 0;

			//Print headers
			gfx.DrawString(rm.GetString("PRINT_CALENDAR_OF") + ":", printFont, Brushes.Black, bounds.Left + leftMargin, bounds.Top);
			gfx.DrawString(calendarHeader, printFont, Brushes.Black, bounds.Left + leftMargin + 120, bounds.Top);
			gfx.DrawString(rm.GetString("PRINT_TIMERANGE") + ":", printFont, Brushes.Black, bounds.Left + leftMargin, bounds.Top + printFont.Height + 2);
			gfx.DrawString(start.ToShortDateString() + " - " + end.ToShortDateString(), printFont, Brushes.Black, bounds.Left + leftMargin + 120, bounds.Top + printFont.Height + 2);
			string state = rm.GetString("PRINT_STATE") + ": " + DateTime.Now.ToShortDateString();
			int stateWidth = bounds.Right - (int) gfx.MeasureString(state, printFont).Width;
			gfx.DrawString(state, printFont, Brushes.Black, stateWidth, bounds.Top);

			// Draw days
			Rectangle dayBounds = new Rectangle(bounds.X, bounds.Y + headerHeight,  bounds.Width - leftMargin, bounds.Height - headerHeight - printTopMargin);
			int row = 0, column = 0;
			// Only six columns are used, because Saturday and Sunday share the last column as top
			// and bottom halves.
			int dayWidth = dayBounds.Width / 6;
			int dayHeight = dayBounds.Height / numberOfRows;
			for(int i = 0; i < numberOfDays; i++)
			{
				Rectangle currentDayBounds = Rectangle.Empty;

				if(printSelectionDate.DayOfWeek != DayOfWeek.Saturday && printSelectionDate.DayOfWeek != DayOfWeek.Sunday)
				{
					currentDayBounds = new Rectangle(dayBounds.Left + (column) * dayWidth, dayBounds.Top + row * dayHeight, dayWidth, dayHeight);
					column++;
				}
				else
				{
					if(printSelectionDate.DayOfWeek == DayOfWeek.Saturday)
						currentDayBounds = new Rectangle(dayBounds.Left + column * dayWidth, dayBounds.Top + row * dayHeight, dayWidth, dayHeight / 2);
					else if(printSelectionDate.DayOfWeek == DayOfWeek.Sunday)
					{
						// Sunday takes the lower half of the weekend cell and ends the row.
						currentDayBounds = new Rectangle(dayBounds.Left + column * dayWidth, dayBounds.Top + row * dayHeight + dayHeight / 2, dayWidth, dayHeight / 2);
						column = 0;
						row++;
					}
				}
				PrintOverviewDay(gfx, printFont, currentDayBounds, printSelectionDate);
				printSelectionDate = printSelectionDate.AddDays(1);
			}
		}

		/// <summary>
		/// Renders a overview calendar day.
		/// </summary>
		/// <param name="gfx">The surface to render on.</param>
		/// <param name="printFont">Font to draw with.</param>
		/// <param name="dayBounds">The dimensions of the day.</param>
		/// <param name="currentDay">Date of the day.</param>
		private void PrintOverviewDay(Graphics gfx, Font printFont, Rectangle dayBounds, DateTime currentDay)
		{
			gfx.DrawRectangle(Pens.Black, dayBounds);
			int dayHeaderHeight = printFont.Height + 2;

			// Day Header
			string dayName = currentDay.DayOfWeek.ToString().Substring(0,2).ToUpper();
			string header = rm.GetString(dayName, culture) + " " + currentDay.Day + "." + currentDay.Month + ".";
			SizeF headerSize = gfx.MeasureString(header, printFont);
			int headerLeft = dayBounds.Left + (int) (dayBounds.Width / 2 - headerSize.Width / 2);
			int headerTop = 1 + dayBounds.Top + (int) (dayHeaderHeight / 2 - headerSize.Height / 2);
			gfx.DrawString(header, printFont, Brushes.Black, headerLeft, headerTop);

			// All day boundaries
			gfx.DrawLine(Pens.Black, dayBounds.Left, dayBounds.Top + dayHeaderHeight, dayBounds.Right, dayBounds.Top + dayHeaderHeight);

			// Get the all day entries for this day and draw them
			ArrayList allDays = GetDatesForDay(currentDay, true, false);
			// All-day entries come first, then timed ones, one line each. Lines beyond the cell
			// are clipped away.
			int linesUsed = 0;
			int lineHeight = printFont.Height + 1;
			if(allDays != null)
				foreach(CalendarDate date in allDays)
				{
					Rectangle elementRect = new Rectangle(dayBounds.Left, dayBounds.Top + dayHeaderHeight + linesUsed * lineHeight, dayBounds.Width, lineHeight);

					gfx.SetClip(elementRect);
					gfx.DrawImage(date.GetFittingBitmap(200), elementRect.Left, elementRect.Top, lineHeight, lineHeight);
					gfx.DrawString(date.Subject, printFont, Brushes.Black, elementRect.Left + lineHeight + 2, elementRect.Top);
					gfx.ResetClip();

					linesUsed++;
				}

			// draw time sensitive entries for this day
			ArrayList timedDays = GetDatesForDay(currentDay, false, true);
			if(timedDays != null)
				foreach(CalendarDate date in timedDays)
				{
					Rectangle elementRect = new Rectangle(dayBounds.Left, dayBounds.Top + dayHeaderHeight + linesUsed * lineHeight, dayBounds.Width, lineHeight);

					gfx.SetClip(elementRect);

					gfx.DrawImage(date.GetFittingBitmap(200), elementRect.Left, elementRect.Top, lineHeight, lineHeight);

					// The minutes are printed with two digits, so 9:05 prints as "9:05".
					int timeWidth = (int) gfx.MeasureString(date.Start.Hour + ":" + date.Start.Minute.ToString("00"), printFont).Width;
					gfx.DrawString(date.Start.Hour + ":" + date.Start.Minute.ToString("00"), printFont, Brushes.Black, elementRect.Left + lineHeight + 2, elementRect.Top);
					gfx.DrawString(date.Subject, printFont, Brushes.Black, elementRect.Left + lineHeight + 2 + timeWidth + 5, elementRect.Top);

					gfx.ResetClip();

					linesUsed++;
				}
		}
		#endregion

		#region Color management

		/// <summary>
		/// Sets all used background colors at once.
		/// </summary>
		/// <param name="backColor">Standard back color.</param>
		/// <param name="timeLineBackColor">Back color of the time line.</param>
		/// <param name="timelessHighlightColor">Highlight color for the time continer.</param>
		/// <param name="detailedBackColor">Back color for detailed views.</param>
		/// <param name="weekendDetailedBackColor">Detail's weekend back color.</param>
		/// <param name="overviewBackColor">Back color for overviews.</param>
		/// <param name="weekendOverviewBackColor">Back color for overview weekends.</param>
		/// <param name="todoLargeBackColor">Back color for todos in the todo view.</param>
		/// <param name="quickBackColor">Back color for quick view.</param>
		/// <param name="calendarHeaderBackColor1">Back color for headers displaying the duration.</param>
		/// <param name="calendarHeaderBackColor2">Back color for headers displaying the duration.</param>
		/// <param name="dayHeaderBackColor1">Back color for headers displaying the current day.</param>
        /// <param name="dayHeaderBackColor2">Back color for headers displaying the current day.</param>
        /// <param name="holidayColor">Color for holiday names.</param>
        public void SetAllColors(Color backColor, Color timeLineBackColor, Color timelessHighlightColor, Color detailedBackColor, Color weekendDetailedBackColor, Color overviewBackColor, Color weekendOverviewBackColor, Color todoLargeBackColor, Color quickBackColor, Color calendarHeaderBackColor1, Color calendarHeaderBackColor2, Color dayHeaderBackColor1, Color dayHeaderBackColor2, Color holidayColor)
		{
			// Set the colors
			BackColor = backColor;																	
			if(todoTab != null) todoTab.BackColor = backColor;																	
			if(calendarTab != null) calendarTab.BackColor = backColor;																	
			if(todoPanel != null) todoPanel.BackColor = backColor;																	
			if(dayPanel != null) dayPanel.BackColor = backColor;																	
			// The weekend color is applied through ForeColor, because TimelessContainer takes its
			// fill from ForeColor.
			if(viewType == ViewTypes.DETAILED)		// detailed																
			{																						
				foreach(TimelessContainer tc in timelessContainers)									
				{																					
					if(tc.Day.DayOfWeek == DayOfWeek.Saturday || tc.Day.DayOfWeek == DayOfWeek.Sunday)	
						tc.ForeColor = weekendDetailedBackColor;										
					else																			
						tc.ForeColor = backColor;													
					tc.HighlightColor = timelessHighlightColor;									
				}																					
				foreach(DayView dv in calendarDays)													
					dv.BackColor = detailedBackColor;												
				foreach(Control dv in todoPanel.Controls)											
					if(dv.GetType() == typeof(TodoView))											
						dv.BackColor = todoLargeBackColor;											
			}																						
			else if(viewType == ViewTypes.OVERVIEW)	// overview																
			{																						
				foreach(DayView dv in calendarDays)													
					dv.BackColor = overviewBackColor;												
				foreach(Control dv in todoPanel.Controls)											
					if(dv.GetType() == typeof(TodoView))											
						dv.BackColor = todoLargeBackColor;											
			}																						
			else if(viewType == ViewTypes.QUICK)	// quickview												
			{																						
				foreach(DayView dv in calendarDays)													
					dv.BackColor = quickBackColor;													
				foreach(Control dv in todoPanel.Controls)											
					if(dv.GetType() == typeof(TodoView))											
						dv.BackColor = quickBackColor;												
			}		
			// And internal data structures
			this.timelessHighlightColor = timelessHighlightColor;
			this.detailedBackColor = detailedBackColor;
			this.weekendDetailedBackColor = weekendDetailedBackColor;
			this.overviewBackColor = overviewBackColor;
			this.weekendOverviewBackColor = weekendOverviewBackColor;
			this.todoLargeBackColor = todoLargeBackColor;
			this.quickBackColor = quickBackColor;
			this.timeLineBackColor = timeLineBackColor;
            this.holidayColor = holidayColor;
			this.calendarHeaderBackColor1 = calendarHeaderBackColor1;
			this.calendarHeaderBackColor2 = calendarHeaderBackColor2;
			this.dayHeaderBackColor1 = dayHeaderBackColor1;
			this.dayHeaderBackColor2 = dayHeaderBackColor2;
		}
		#endregion
		#endregion
		#region Properties
		public CultureInfo Culture
		{
			get { return culture; }
			set { culture = value; }
		}
		/// <summary>
		/// First date to display.
		/// </summary>
		public DateTime Start	
		{
			get { return start; }
			set
			{
				// A start later than end is clamped to end, which leaves a one-day range. The same
				// holds for End below.
				if(value > end)
					start = end;
				else 
					start = value;
				// Every change rebuilds all day views.
				DisplayDays(true);
			}
		}

		/// <summary>
		/// Last date to display.
		/// </summary>
		public DateTime End	
		{
			get { return end; }
			set 
			{ 
				if(value < start)
					end = start;
				else
					end = value;
				DisplayDays(true);
			}
		}
	  
		/// <summary>
		/// Getter and setter for the top margin.
		/// </summary>
		public int TopMargin 
		{
			get { return topMargin; }
			set 
			{
				topMargin = value; 
				Refresh();
			}
		}

		/// <summary>
		/// Renderable height of a single cell.
		/// </summary>
		public int DayLineHeight
		{
			get { return dayLineHeight; }
		}

		/// <summary>
		/// Getter and setter for background color of timeline panel.
		/// </summary>
		public Color TimeLineBackColor
		{
			get { return timeLineBackColor;}
			set { 
				timeLineBackColor = value;
				Refresh();
			}
		}
    
		/// <summary>
		/// Set back color for calendar and all sub containers.
		/// </summary>
		public override Color BackColor 
		{
			get { return base.BackColor; }
			set 
			{
				base.BackColor = value;
                
				// Subcontainers
				if(todoTab != null) todoTab.BackColor = value;
				if(calendarTab != null) calendarTab.BackColor = value;
				if(todoPanel != null) todoPanel.BackColor = value;
				if(dayPanel != null) dayPanel.BackColor = value;
                
				// Timeless container (perf optimization, so that all subcontainers don't have
				// to be actual controls as well)
				if(viewType == ViewTypes.DETAILED)
					foreach(TimelessContainer tc in timelessContainers)
						tc.ForeColor = value;													
			}
		}

		/// <summary>
		/// Background color of the timeless container.
		/// </summary>
		public Color TimelessHighlightColor
		{
			get { return timelessHighlightColor; }
			set
			{
				timelessHighlightColor = value;
				foreach(TimelessContainer tc in timelessContainers)
					tc.HighlightColor = value;													
			}
		}

		/// <summary>
		/// Setter function for background color for detailed view.
		/// </summary>
		public Color DetailedBackColor
		{
			get { return detailedBackColor; }
			set
			{
				detailedBackColor = value;
                
				// Call setter for calendar day controls as well
				if(viewType == ViewTypes.DETAILED)
					foreach(DayView dv in calendarDays)
						dv.BackColor = value;													
				Refresh();
			}
		}
		/// <summary>
		/// Setter function for background color for overview.
		/// </summary>
		public Color OverviewBackColor
		{
			get { return overviewBackColor; }
			set
			{
				overviewBackColor = value;
                
				// Call setter for calendar day controls as well
				if(viewType == ViewTypes.OVERVIEW)
					foreach(DayView dv in calendarDays)
						dv.BackColor = value;													
				Refresh();
			}
		}
		/// <summary>
		/// Setter function for background color for todo-tab.
		/// </summary>
		public Color TodoLargeBackColor
		{
			get { return todoLargeBackColor; }
			set
			{
				todoLargeBackColor = value;
                
				if(viewType != ViewTypes.QUICK)
					// Call setter for controls as well
					foreach(Control c in todoPanel.Controls)
						if(c.GetType() == typeof(TodoView))
							c.BackColor = value;													
				Refresh();
			}
		}
		/// <summary>
		/// Setter function for background color for quick view.
		/// </summary>
		public Color QuickBackColor
		{
			get { return quickBackColor; }
			set
			{
				quickBackColor = value;
                
				// Call setter for calendar day controls as well
				if(viewType == ViewTypes.QUICK)
				{
					foreach(DayView dv in calendarDays)
						dv.BackColor = value;													
					foreach(Control c in todoPanel.Controls)
						if(c.GetType() == typeof(TodoView))
							c.BackColor = value;													
				}
				Refresh();
			}
		}

		/// <summary>
		/// Background color for headers displaying the duration.
		/// </summary>
		public Color CalendarHeaderBackColor1
		{
			get { return calendarHeaderBackColor1; }
			set 
			{
				calendarHeaderBackColor1 = value;
			}
		}
		/// <summary>
		/// Background color for headers displaying the duration.
		/// </summary>
		public Color CalendarHeaderBackColor2
		{
			get { return calendarHeaderBackColor2; }
			set 
			{ 
				calendarHeaderBackColor2 = value;
			}
		}
		public Color DayHeaderBackColor1
		{
			get { return dayHeaderBackColor1; }
			set 
			{
				dayHeaderBackColor1 = value;
			}
		}
		public Color DayHeaderBackColor2
		{
			get { return dayHeaderBackColor2; }
			set 
			{ 
				dayHeaderBackColor2 = value;
			}
		}

		public ViewTypes ViewType
		{
			get { return viewType; }
			set 
			{ 
				viewType = value;
				Refresh();
                // Only the stored type changes here. dayPanel.Top and the day views stay as they
                // are until the next SetDisplay or DisplayDays(true).
                if(viewType == ViewTypes.DETAILED)
				    ManageIntersections();
			}
		}

		/// <summary>
		/// Setter for standard font for content.
		/// </summary>
		public Font NormalFont
		{
			get { return normalFont; }
			set
			{
				normalFont = value;
				// All sizes derived from the font are recalculated here in the same way as in
				// Init.
				timelineFont = new Font(normalFont.FontFamily, normalFont.Size * 1.8f);
				timeMargin = MeasureTimeMargin();
				headerHeight = 2 + normalFont.Height;
				dayLineHeight = normalFont.Height + 6;
				// After a font change, 48 of the new lines are needed for a full day.
				dayPanel.AutoScrollMinSize = new Size(this.Width, 48 * dayLineHeight);

				// set Font for DayViews as well
				foreach(DayView dv in calendarDays)
					dv.NormalFont = value;

				Refresh();
			}
		}

		/// <summary>
		/// Getter and setter to specify whether the quick view has a
		/// header displaying the range of the view inside the control.
		/// </summary>
		public bool QvShowHeader
		{
			get { return qvShowHeader; }
			set { qvShowHeader = value; }
		}
		/// <summary>
		/// Setter for whether to show a scroll bar.
		/// </summary>
		public bool ShowScrollBar
		{
			get { return showScrollBar;	}
			set { showScrollBar = value; }
		}
		/// <summary>
		/// Setter for whether to show time line.
		/// </summary>
		public bool ShowTimeLine
		{
			get 
			{ 
				return showTimeLine;
			}
			set 
			{ 
				showTimeLine = value; 
				// The time line margin only affects the layout after the next DisplayDays(true).
				timeMargin = MeasureTimeMargin();
			}
		}

		/// <summary>
		/// Getter and setter for the DateMoved delegate.
		/// </summary>
		public DateMovedDelegate DateMoved
		{
			get { return dateMoved; }
			set { dateMoved = value; }
		}
		/// <summary>
		/// Getter and setter for the DateResized delegate.
		/// </summary>
		public DateResizedDelegate DateResized
		{
			get { return dateResized; }
			set { dateResized = value; }
		}

		public CalendarDoubleClickedDelegate CalendarDoubleClicked
		{
			get { return calendarDoubleClickedDelegate; }
			set { calendarDoubleClickedDelegate = value;}
		}

		/// <summary>
		/// The AppointmentDoubleClicked delegate for this Calendar.
		/// </summary>
		public AppointmentDoubleClickedDelegate AppointmentDoubleClicked
		{
			get { return appointmentDoubleClickedDelegate; }
			set { appointmentDoubleClickedDelegate = value; }
		}
		/// <summary>
        /// The AppointmentRightClicked delegate for this Calendar.
		/// </summary>
		public AppointmentRightClickedDelegate AppointmentRightClicked
		{
			get { return appointmentRightClickedDelegate; }
			set { appointmentRightClickedDelegate = value; }
		}
		/// <summary>
		/// TaskDoubleClicked delegate for this Calendar.
		/// </summary>
		public TaskDoubleClickedDelegate TaskDoubleClicked
		{
			get { return taskDoubleClickedDelegate; }
			set { taskDoubleClickedDelegate = value; }
		}
		/// <summary>
        /// TaskRightClicked delegate for this Calendar.
		/// </summary>
		public TaskRightClickedDelegate TaskRightClicked
		{
			get { return taskRightClickedDelegate; }
			set { taskRightClickedDelegate = value; }
		}
		/// <summary>
		/// Getter and setter for TimelessContainerDoubleClicked delegate.
		/// </summary>
		public TimelessContainerDoubleClickedDelegate TimelessContainerDoubleClicked
		{
			get { return timelessContainerDoubleClicked; }
			set { timelessContainerDoubleClicked = value; }
		}
		/// <summary>
		/// Getter and setter for TimelessContainerRightClicked delegate.
		/// </summary>
		public TimelessContainerRightClickedDelegate TimelessContainerRightClicked
		{
			get { return timelessContainerRightClicked; }
			set { timelessContainerRightClicked = value; }
		}
		/// <summary>
		/// Getter and setter for ContentSizeChanged delegate.
		/// </summary>
		public ContentSizeChangedDelegate ContentSizeChanged
		{
			get { return contentSizeChanged; }
			set { contentSizeChanged = value; }
		}
		/// <summary>
		/// Getter and setter for ContentScrolled delegate.
		/// </summary>
		public ContentScrolledDelegate ContentScrolled
		{
			get { return contentScrolled; }
            // This setter adds the given handler instead of replacing the current one. Assigning
            // twice results in two calls. CalendarClicked and HeaderClicked behave the same way.
            set { contentScrolled += value; }
		}
		/// <summary>
		/// Getter and setter for CalendarClicked delegate.
		/// </summary>
		public CalendarClickedDelegate CalendarClicked
		{
			get { return calendarClicked; }
            set { calendarClicked += value; }
		}
        /// <summary>
        /// Getter and setter for HeaderClicked delegate.
        /// </summary>
        public HeaderClickedDelegate HeaderClicked
        {
            get { return headerClicked; }
            set { headerClicked += value; }
        }

        /// <summary>
        /// Getter for user id.
        /// </summary>
		public string UserId
		{
			get { return userId; }
		}

        /// <summary>
        /// Gets the array of weekday names.
        /// </summary>
		public string[] WeekDayNames
		{
			get { return weekDayNames; }
		}

		/// <summary>
        /// Gets the array of short weekday names.
		/// </summary>
		public string[] ShortWeekDayNames
		{
			get { return shortWeekDayNames; }
		}

		/// <summary>
		/// Getter for resource manager.
		/// </summary>
		public ResourceManager ResourceManager
		{
			get { return rm; }
		}

		/// <summary>
		/// Getter and setter for max height..
		/// </summary>
		public int MaxHeight
		{
			get { return maxHeight; }
			set { maxHeight = value; }
		}

		/// <summary>
		/// Getter and setter for the "left" arrow bitmap.
		/// </summary>
		public Image ArrowLeft
		{
			get { return arrowLeft; }
			set { arrowLeft = value; }
		}
		/// <summary>
		/// Getter and setter for the "right" arrow bitmap.
		/// </summary>
		public Image ArrowRight
		{
			get { return arrowRight; }
			set { arrowRight = value; }
		}
		#endregion
		#region Model -> dayView/TodoView

		#region Getters
		/// <summary>
		/// Gets the list of dates for a specific day.
		/// </summary>
		/// <param name="day">The day to get the dates for.</param>
		/// <param name="getAllDayEntries">Whether to include all day entries.</param>
		/// <param name="getTimedEntries">Whether to include timed entries.</param>
		internal ArrayList GetDatesForDay(DateTime day, bool getAllDayEntries, bool getTimedEntries)
		{
			// Lookups use midnight ticks, matching the keys written in AddDate.
			long ticks = day.Date.Ticks;
			if(hashedDates.ContainsKey(ticks)) 
			{
				// Sort the list; all day events first
				ArrayList all = (ArrayList) hashedDates[ticks];
				ArrayList allDayList = new ArrayList();
				ArrayList timedList = new ArrayList();
				foreach(CalendarDate calendarDate in all)
				{
					if(calendarDate.IsAllDay)
					{
						if(getAllDayEntries)
							allDayList.Add(calendarDate);
					}
					else
					{
						if(getTimedEntries)
							timedList.Add(calendarDate);
					}
				}

				// And return
				ArrayList s = new ArrayList();
				s.AddRange(allDayList);
				s.AddRange(timedList);
				return s;
			}
			else 
				return null;
		}

		/// <summary>
		/// gets calander for ID.
		/// </summary>
		/// <param name="id">subject ID</param>
		/// <returns></returns>
		internal CalendarDate GetDateForId(string id)
		{
			foreach(DictionaryEntry entry in hashedDates)
			{
				ArrayList elements = (ArrayList) entry.Value;
				foreach(CalendarDate date in elements)
				{
					if(date.Id == id)
						return date;
				}
			}
			return null;
		}

		internal DayView GetCalendarDayForDate(DateTime date)
		{
			foreach(DayView day in calendarDays)
			{
				DateTime currentDate = day.day;
				if(currentDate.Date == date.Date)
					return day;
			}
			return null;
		}
		#endregion
        
		/// <summary>
		/// Calculates the width and horizontal start coordinates of the appointments
		/// so that intersections do not overlap.
		/// </summary>
		internal void ManageIntersections()
		{
			// Only DETAILED lays appointments side by side.
			if(viewType != ViewTypes.DETAILED)
				return;
			foreach(DayView dv in calendarDays)
				dv.ManageIntersections(null);
		}

        /// <summary>
        /// Updates all dates that intersect or match the given date
        /// to match the current date's visual representation.
        /// </summary>
        /// <param name="date">The event.</param>
        /// <param name="shiftMinutes">The minutes to shift or move the event.</param>
        /// <param name="expandMinutes">The minutes the expand the event into the future.</param>
		internal void UpdateDays(CalendarDate date, int shiftMinutes, int expandMinutes)
		{
            // Shift the event in the internal time list
			DateTime sDate = date.Start.Date;
			DateTime eDate = date.End.Date;

			// Both ends move by the shift, then only the end moves by the expansion, so the start
			// stays where the shift put it.
			date.Start = date.Start.AddMinutes(shiftMinutes);
			date.End = date.End.AddMinutes(shiftMinutes);
			date.End = date.End.AddMinutes(expandMinutes);

            // Move the event to the correct hash table entries (time changed; change of day)
			for(DateTime current = sDate; current.Date <= eDate.Date; current = current.AddDays(1))
			{
				long ticks = current.Date.Ticks;
				ArrayList dates = (ArrayList) hashedDates[ticks];				
				if(dates != null)
					dates.Remove(date);
			}

			// The range for redrawing covers the old and the new days together. Days the
			// appointment left therefore get redrawn as well. It is filed again only under its new
			// days, and in QUICK mode, as in AddDate, only under its start day.
			if(sDate > date.Start.Date)
				sDate = date.Start.Date;
			if(eDate < date.End.Date)
			{
				eDate = date.End.Date;
			}
			for(DateTime current = date.Start.Date; current.Date <= (viewType == ViewTypes.QUICK ? date.Start.Date : date.End.Date); current = current.AddDays(1))
			{
				long ticks = current.Date.Ticks;
				if(hashedDates.ContainsKey(ticks))
				{
					((ArrayList) hashedDates[ticks]).Add(date);
				}
				else
				{
					ArrayList dates = new ArrayList(1);
					dates.Add(date);
					hashedDates.Add(ticks, dates);
				}
			}

            // Redisplay the event
			if(viewType == ViewTypes.DETAILED)
			{
				foreach(DayView dv in calendarDays)
				{
					DateTime dvd = dv.day;
					// All-day entries are shown in the all-day strips, not as blocks.
					if(sDate <= dvd.Date && eDate >= dvd.Date && !date.IsAllDay)
					{
						dv.UpdateDetailedDate(date, true);
						dv.Refresh();
					}
				}
				foreach(TimelessContainer tc in timelessContainers)
					tc.UpdateDates();
			}
			else if(viewType == ViewTypes.OVERVIEW)
			{
				foreach(DayView dv in calendarDays)
				{
					DateTime dvd = dv.day;
					if(sDate <= dvd.Date && eDate >= dvd.Date)
					{
						dv.ReDisplayAllDates();						
						dv.Refresh();
					}
				}
			}
			else if(viewType == ViewTypes.QUICK)
			{
				// The day views are stacked again from the first one's top, below the header, so a
				// day that changes its height moves the days after it.
				int nextTop = calendarDays.Count > 0 ? ((DayView) calendarDays[0]).Top : 0;
				foreach(DayView dv in calendarDays)
				{
					DateTime dvd = dv.day;
					dv.Top = nextTop;
					if(sDate <= dvd.Date && eDate >= dvd.Date)
					{
						dv.ReDisplayAllDates();
						dv.Refresh();
					}
					nextTop += dv.Height;
				}
			}
		}

		/// <summary>
		/// Fills the todo view with todos.
		/// </summary>
		private void DisplayTodos()
		{
			// Delete all todo controls from view
			todoPanel.Controls.Clear();
            
			int yPos = 0;
			
			// Two view modes require a header, others don't
			if(viewType == ViewTypes.DETAILED || viewType == ViewTypes.OVERVIEW)
			{
				InPanelHeaderView dateHeader = new InPanelHeaderView(rm.GetString("TODOS_NEAR_DEADLINE", culture), todoPanel, yPos, dayHeaderBackColor1, dayHeaderBackColor2);
				todoPanel.Controls.Add(dateHeader);
				// One pixel of space separates each header from the rows below it.
				yPos += dateHeader.Height + 1;

				// add all urgent todos
				foreach(CalendarTodo todo in todosUrgent)
				{
					TodoView view = new TodoView(this, todo, todoPanel, 0, yPos, normalFont);
					todoPanel.Controls.Add(view);
					yPos += view.Height;
				}

				// insert a header for other tasks
				dateHeader = new InPanelHeaderView(rm.GetString("TODOS_NORMAL", culture), todoPanel, yPos, dayHeaderBackColor1, dayHeaderBackColor2);
				todoPanel.Controls.Add(dateHeader);
				yPos += dateHeader.Height + 1;

				// add all normal todos
				foreach(CalendarTodo todo in todosNormal)
				{
					TodoView view = new TodoView(this, todo, todoPanel, 0, yPos, normalFont);
					todoPanel.Controls.Add(view);
					yPos += view.Height;
				}

				// insert a header for done tasks
				dateHeader = new InPanelHeaderView(rm.GetString("TODOS_DONE", culture), todoPanel, yPos, dayHeaderBackColor1, dayHeaderBackColor2);
				todoPanel.Controls.Add(dateHeader);
				yPos += dateHeader.Height + 1;

				// add all done todos
				foreach(CalendarTodo todo in todosDone)
				{
					TodoView view = new TodoView(this, todo, todoPanel, 0, yPos, normalFont);
					todoPanel.Controls.Add(view);
					yPos += view.Height;
				}

				// set the panel's height to proper height (for scrolling and resizing parent)
				todoPanel.Height = yPos;
			}
			else if(viewType == ViewTypes.QUICK)
			{
				// insert a header, as wide as the appointment list above
				todoPanel.Width = dayPanel.Width;
				InPanelHeaderView dateHeader = new InPanelHeaderView(rm.GetString("TASKS", culture), todoPanel, yPos, dayHeaderBackColor1, dayHeaderBackColor2);
				todoPanel.Controls.Add(dateHeader);
				yPos += dateHeader.Height;

				// add urgent todos
				foreach(CalendarTodo todo in todosUrgent)
				{
					TodoView view = new TodoView(this, todo, todoPanel, 0, yPos, normalFont);
					todoPanel.Controls.Add(view);
					yPos += view.Height;
				}
                
				// add normal todos
				foreach(CalendarTodo todo in todosNormal)
				{
					TodoView view = new TodoView(this, todo, todoPanel, 0, yPos, normalFont);
					todoPanel.Controls.Add(view);
					yPos += view.Height;
				}
				// In QUICK mode the task list sits right under the appointment list.
				todoPanel.Top = dayPanel.Top + dayPanel.Height;

				todoPanel.Height = yPos;
				int newHeight = dayPanel.Height + yPos;
				if(qvShowHeader)
				{
					newHeight += TopMargin + calendarNameHeight + calendarHeaderSpace;
				}
				// The control grows or shrinks to fit appointments plus tasks. The host is told so
				// it can adjust its own layout.
				Height = newHeight;

				if(contentSizeChanged != null)
					contentSizeChanged(this);
			}
		}
		#endregion



		#region Update calendar view
        /// <summary>
        /// Updates just the rendered view.
        /// </summary>
		public void UpdateView()
		{
			DisplayDays(false);
		}
        
        /// <summary>
        /// Updates the view and the todos.
        /// </summary>
		public void UpdateAll()
		{
			DisplayDays(true);
			ManageIntersections();
		}

		/// <summary>
		/// Calculates the exact start and end dates for the overview view.
		/// </summary>
		/// <param name="tmpDate">The starting date.</param>
		/// <param name="tmpEnd">The ending date.</param>
		private void FindStartAndEndDates(ref DateTime tmpDate, ref DateTime tmpEnd)
		{
			// The start moves back to the Monday of its week. The offsets count from the start
			// field, not from tmpDate. A Wednesday goes back 2 days.
			if(tmpDate.DayOfWeek == DayOfWeek.Tuesday)
				tmpDate = start.AddDays(-1);
			else if(tmpDate.DayOfWeek == DayOfWeek.Wednesday)
				tmpDate = start.AddDays(-2);
			else if(tmpDate.DayOfWeek == DayOfWeek.Thursday)
				tmpDate = start.AddDays(-3);
			else if(tmpDate.DayOfWeek == DayOfWeek.Friday)
				tmpDate = start.AddDays(-4);
			else if(tmpDate.DayOfWeek == DayOfWeek.Saturday)
				tmpDate = start.AddDays(-5);
			else if(tmpDate.DayOfWeek == DayOfWeek.Sunday)
				tmpDate = start.AddDays(-6);

			// The end moves forward to the Sunday of its week. A Thursday goes forward 3 days, and
			// a Sunday stays where it is.
			if(tmpEnd.DayOfWeek == DayOfWeek.Monday)
				tmpEnd = tmpEnd.AddDays(6);
			else if(tmpEnd.DayOfWeek == DayOfWeek.Tuesday)
				tmpEnd = tmpEnd.AddDays(5);
			else if(tmpEnd.DayOfWeek == DayOfWeek.Wednesday)
				tmpEnd = tmpEnd.AddDays(4);
			else if(tmpEnd.DayOfWeek == DayOfWeek.Thursday)
				tmpEnd = tmpEnd.AddDays(3);
			else if(tmpEnd.DayOfWeek == DayOfWeek.Friday)
				tmpEnd = tmpEnd.AddDays(2);
			else if(tmpEnd.DayOfWeek == DayOfWeek.Saturday)
				tmpEnd = tmpEnd.AddDays(1);
		}

        /// <summary>
        /// Displays all days that should be displayed in range and
        /// the date range changed.
        /// </summary>
        /// <param name="newStartOrEnd">Whether the date range changed.</param>
		private void DisplayDays(bool newStartOrEnd)
		{
			// Check for running or invisible control
			if(Parent == null)
				return;
			if(!Parent.Visible)
				return;

			dayPanel.SuspendLayout();
			// The scroll offset is read before the controls are cleared. New day views are placed
			// with it, so a rebuild keeps the view where it was.
			int oldScrollPos = dayPanel.AutoScrollPosition.Y;

            // Recalculate the widths and maximum number of items drawn parallel
			if(newStartOrEnd)
			{
				// Timeless containers live beside dayPanel on its parent, calendarTab or in QUICK
				// mode the control itself, so they are removed there one by one. They and the day
				// views are disposed, so their window handles are released.
				calendarDays.Clear();
				foreach(Control c in timelessContainers)
				{
					dayPanel.Parent.Controls.Remove(c);
					c.Dispose();
				}
				timelessContainers.Clear();
				foreach(Control c in new ArrayList(dayPanel.Controls))
					c.Dispose();
				dayPanel.Controls.Clear();

				if(calendarTab != null)
				{
					dayPanel.Width = calendarTab.ClientRectangle.Width;
					dayPanel.Height = calendarTab.ClientRectangle.Height - dayPanel.Top;
				}
				int newWidth = calendarTab != null ? calendarTab.ClientRectangle.Width : ClientRectangle.Width;

				if(start == DateTime.MinValue) return;

				DateTime currDate = start;
				DateTime tmpDate = start;
				DateTime tmpEnd = end;

				int colCounter = 0;
				int rowCounter = 0;

				Size useSize = new Size(0, 0);

				// Five rows is the largest number the overview shows without scrolling.
				int rowCount = 5;	// Don't scroll!
				if(viewType == ViewTypes.DETAILED)
					parallelDaysCount = (int) (end - start).TotalDays + 1;
				else if(viewType == ViewTypes.OVERVIEW)
				{
					FindStartAndEndDates(ref currDate, ref tmpEnd);
					tmpDate = tmpEnd;
					parallelDaysCount = 6;
					// The number of weeks in the widened range is capped at 5, and 1 is added. One
					// to six rows are shown, and each row gets an equal part of the panel height.
					rowCount = Math.Min(5, (int) (tmpEnd - start).TotalDays / 7) + 1;
					cDayHeight = dayPanel.ClientRectangle.Height / rowCount;
				}
				else if(viewType == ViewTypes.QUICK)
				{
					parallelDaysCount = 1;
					cDayWidth = newWidth;
					InPanelHeaderView dateHeader = new InPanelHeaderView(rm.GetString("DATES", culture), dayPanel, 0, calendarHeaderBackColor1, calendarHeaderBackColor2);
					dayPanel.Controls.Add(dateHeader);
					
					useSize = new Size(cDayWidth, dateHeader.Height);
				}

				// Recalculate widths and max items
				if(viewType == ViewTypes.DETAILED)
				{
					// Check whether to show vertical scroll bar and
					// adjust width accordingly
					if(showScrollBar && dayPanel.Height < 48 * dayLineHeight)
						newWidth -= 20;
					// The 1 px taken from each column leaves a gap between the days.
					if(parallelDaysCount > 1)
						cDayWidth = (newWidth - timeMargin) / parallelDaysCount - 1;
					else
						cDayWidth = newWidth - timeMargin;
					
					// And set scroll size
					dayPanel.AutoScrollMinSize = new Size(newWidth, 48 * dayLineHeight);
				}
				else if(viewType == ViewTypes.OVERVIEW)
				{
					// Check whether to show vertical scroll bar and
					// adjust width accordingly
					if(rowCount > 5 && showScrollBar)
						newWidth -= 20;
					cDayWidth = newWidth / 6;
					dayPanel.AutoScrollMinSize = new Size(newWidth, cDayHeight * rowCount);
				}
				dayPanel.AutoScroll = showScrollBar;

				// Alternate the background color per month for overviews
				Color overviewColor = overviewBackColor;
				// Overview months alternate between 6% lighter (even months, each channel capped
				// at 255) and 6% darker (odd months). A channel of 200 becomes 212 or 188.
				double colorMul = 1.06;
				while(currDate <= tmpEnd)
				{
					// tmpDate holds the previous day (at first the widened end), so the shade only
					// changes where a month boundary is crossed.
					if(currDate.Month != tmpDate.Month)
					{
						if(currDate.Month % 2 == 0)
						{
							int red = (int) Math.Min(255, overviewColor.R * colorMul);
							int green = (int) Math.Min(255, overviewColor.G * colorMul);
							int blue = (int) Math.Min(255, overviewColor.B * colorMul);
							overviewColor = Color.FromArgb(red, green, blue);
						}
						else
						{
							int red = (int) (overviewColor.R / colorMul);
							int green = (int) (overviewColor.G / colorMul);
							int blue = (int) (overviewColor.B / colorMul);
							overviewColor = Color.FromArgb(red, green, blue);
						}
					}
					tmpDate = currDate;
					if(viewType == ViewTypes.DETAILED)
					{
						// The all-day strip for each column is placed above dayPanel on the tab,
						// and lines up with the column's x position.
						TimelessContainer tc = new TimelessContainer(this, currDate, timelessHighlightColor, detailedBackColor, timeMargin + colCounter * cDayWidth, TopMargin + headerHeight + calendarNameHeight, cDayWidth, timelessHeaderHeight);
						dayPanel.Parent.Controls.Add(tc);
						timelessContainers.Add(tc);

						// Create day view
						int height = dayLineHeight * 48; 
						// The same x formula places the day view under its all-day strip.
						DayView day = new DayView(this, currDate, viewType, detailedBackColor, timeMargin + colCounter * cDayWidth, oldScrollPos, cDayWidth, ref height, GetHolidayName(currDate));
						calendarDays.Add(day);
						dayPanel.Controls.Add(day);
						colCounter++;
						currDate = currDate.AddDays(1);
					}
					else if(viewType == ViewTypes.OVERVIEW)
					{
						DayView dayView = null;
						if(currDate.DayOfWeek == DayOfWeek.Saturday)
						{
							int height = cDayHeight / 2;
							dayView = new DayView(this, currDate, viewType, weekendOverviewBackColor, colCounter * cDayWidth, rowCounter * cDayHeight + oldScrollPos, cDayWidth, ref height, GetHolidayName(currDate));
						} 
						else if(currDate.DayOfWeek == DayOfWeek.Sunday)
						{
							int height = cDayHeight / 2;
							// When the row height is odd, Sunday gets the extra pixel. With a 101
							// px row, Saturday gets 50 px and Sunday 51 px.
							if(height * 2 < cDayHeight) height++;
							dayView = new DayView(this, currDate, viewType, weekendOverviewBackColor, colCounter * cDayWidth, rowCounter * cDayHeight + cDayHeight / 2 + oldScrollPos, cDayWidth, ref height, GetHolidayName(currDate));
							colCounter = 0;
							rowCounter++;
						} 
						else
						{
							int height = cDayHeight;
							dayView = new DayView(this, currDate, viewType, overviewColor, colCounter * cDayWidth, rowCounter * cDayHeight + oldScrollPos, cDayWidth, ref height, GetHolidayName(currDate));
							colCounter++;
						}
						currDate = currDate.AddDays(1);
						calendarDays.Add(dayView);
						dayPanel.Controls.Add(dayView);
					}
					else if(viewType == ViewTypes.QUICK)
					{
						// The requested height is 20. DayView changes it through ref to the height
						// its content needs.
						cDayHeight = 20;
						DayView dayView = new DayView(this, currDate, viewType, quickBackColor, 0, useSize.Height, cDayWidth, ref cDayHeight, GetHolidayName(currDate));
						// The DayView can say no (automatically) if it has no height (not in start and end range)
						if(dayView.Height > dayLineHeight)
						{
							calendarDays.Add(dayView);
							dayPanel.Controls.Add(dayView);
							rowCounter++;
							useSize.Height += cDayHeight;
						}
						currDate = currDate.AddDays(1);
					}
				}
				if(viewType == ViewTypes.QUICK)
				{
					dayPanel.Size = useSize;
					dayPanel.AutoScrollMinSize = useSize;

					int newHeight = useSize.Height + todoPanel.Height;
					if(qvShowHeader)
						newHeight += topMargin + calendarNameHeight + calendarHeaderSpace;
					// Above maxHeight the control stops growing and scrolls instead.
					if(newHeight > maxHeight)
					{
						AutoScroll = true;
						newHeight = maxHeight;
					}
					else
					{
						AutoScroll = false;
					}
					Height = newHeight;

					// The host is notified only when the height differs from the last height
					// recorded in Calendar_SizeChanged.
					if(newHeight != oldHeight && contentSizeChanged != null)
						contentSizeChanged(this);
				}
			}
			else
			{
                // Just display all day elements in range
				int nextTop = 0;
				Size newSize = new Size(cDayWidth, 0);
				foreach(DayView dv in calendarDays)
				{
					if(viewType == ViewTypes.QUICK)
						dv.Top = nextTop;
					int addHeight = dv.ReDisplayAllDates();
					nextTop += addHeight;
				}
				newSize.Height = nextTop;

				foreach(TimelessContainer tc in timelessContainers)
					tc.UpdateDates();

				if(viewType == ViewTypes.QUICK)
				{
					dayPanel.Size = newSize;
					dayPanel.AutoScrollMinSize = newSize;

					int newHeight = newSize.Height + todoPanel.Height;
					if(qvShowHeader)
						newHeight += topMargin + calendarNameHeight + calendarHeaderSpace;
					Height = newHeight;

					if(newHeight != oldHeight && contentSizeChanged != null) contentSizeChanged(this);
				}
			}
			// This matches the SuspendLayout call above. The early return for a missing start
			// leaves this call out.
			dayPanel.ResumeLayout(true);
			Refresh();
			// Refresh does not reach the tab page under Mono, which draws the weekday names.
			if(calendarTab != null)
				calendarTab.Invalidate();
		}
		#endregion

		#region Painting and drawing
		#region Cell geometry functions
		private int GetDayNumForPosition(Point pos) 
		{
			if(viewType == ViewTypes.DETAILED)
				return (pos.X - timeMargin) / cDayWidth;
			else
				return 0;
		}

		/// <summary>
		/// Calculates the date of the given point on the calendar.
		/// </summary>
		/// <param name="pos">Screen position.</param>
		private DateTime GetDateForPosition(Point pos)
		{
			// Six columns per row are counted as seven days, because the last column holds both
			// Saturday (top half) and Sunday (bottom half).
			int x = pos.X / cDayWidth;
			int y = (pos.Y - topMargin - headerHeight) / cDayHeight;
			int day = 0;

			day = y * 7 + x;

			// In the weekend column, the lower half of the cell means Sunday.
			if(x >= 5)
			{
				int middle = y * cDayHeight + topMargin + headerHeight + cDayHeight / 2;
				if(pos.Y > middle)
					day++;
			}

			// Day 0 is the Monday on or before start, which is the same first cell that
			// DisplayDays lays out.
			DateTime calcStart = start;
			while(calcStart.DayOfWeek != DayOfWeek.Monday)
				calcStart = calcStart.AddDays(-1);
			DateTime retVal = calcStart.AddDays(day);

			return retVal;
		}
		#endregion

		/// <summary>
		/// Paints the time line.
		/// </summary>
		/// <param name="gfx"></param>
		private void PaintTimeLine(Graphics gfx)
		{
			int x, y;
			int height;

			y = dayPanel.AutoScrollPosition.Y;
			x = dayPanel.AutoScrollPosition.X;
			height = dayLineHeight * 48;

			// Declare the column as clipping area
			gfx.SetClip(new Rectangle(x, y, timeMargin, height));

			// Fill the background
			try
			{			
				// The gradient runs from left to right across the time column.
				LinearGradientBrush b = new LinearGradientBrush(new Point(x, 0), new Point(x + timeMargin, 0), calendarHeaderBackColor1, calendarHeaderBackColor2);
				gfx.FillRectangle(b, x, 0, x + timeMargin - 1, height);
				b.Dispose();
			}
			catch(Exception e)
			{
				throw e;
			}

			// The frame
			gfx.DrawLine(Pens.LightGray, x, y, x, height + y);
			gfx.DrawLine(Pens.LightGray, x, y, x + timeMargin - 1, y);
			gfx.DrawLine(Pens.Black, x + timeMargin - 1, y, x + timeMargin - 1, height + y);
			gfx.DrawLine(Pens.Black, x, height + y - 1, x + timeMargin - 1, height + y - 1);

			Color color = Color.FromArgb(50,50,50);
			SolidBrush timeBrush = new SolidBrush(color);

			SizeF marginMetrics = gfx.MeasureString("00", normalFont);
			float rightMargin = marginMetrics.Width;
            // Labels go on every second half-hour line, once per hour.
            for(int i = 0; i < 48; i += 2)
			{
				string realTime = "" + (i / 2);
				// In 12-hour mode, hours 13..23 print as 1..11. Hours 0 and 12 stay as they are.
				if(!is24 && i/2 > 12)
				{
					realTime = "" + ((i/2) - 12);
				}
				
				float timeWidth = gfx.MeasureString(realTime, timelineFont).Width;
				// The 4 px offset puts the label just below the line of its hour.
				int minutesBoundary = i * dayLineHeight + y + 4;

				int timeMinutesX = timeMargin - (int) rightMargin - 3 + x;
				int timeTimeX = timeMinutesX - (int) timeWidth + 3;

				gfx.DrawString(realTime, timelineFont, timeBrush, timeTimeX, minutesBoundary);
				gfx.DrawString("00", normalFont, timeBrush, timeMinutesX, minutesBoundary);
			}
			timeBrush.Dispose();
		}

		/// <summary>
		/// Paints week names at upper line of timed cells.
		/// </summary>
		/// <param name="gfx">The graphics surface to paint on.</param>
		private void PaintWeekNames(Graphics gfx)
		{
            // Week names are drawn below the navigation header and centered in the day-header
            // band.
            int y = topMargin + AutoScrollPosition.Y;
			int x = AutoScrollPosition.X;
			if(viewType == ViewTypes.DETAILED)
				x += timeMargin;
			DateTime tmpDate = start;
			int endCount = 0;
			// Without resources there are no names to draw.
			if(rm == null || culture == null) return;
			y += calendarNameHeight + headerHeight / 2 - normalFont.Height / 2;
			if(viewType == ViewTypes.DETAILED)
			{
				while(tmpDate <= end)
				{
					string dayName = tmpDate.DayOfWeek.ToString().Substring(0,2).ToUpper();
					string header = rm.GetString(dayName, culture) + " " + tmpDate.Day + "." + tmpDate.Month + ".";
					int dayNameX = (int) (cDayWidth * endCount + cDayWidth / 2 - gfx.MeasureString(header, normalFont).Width / 2);
					Font realFont = normalFont;
					// Today's column header is drawn in bold.
					if(tmpDate.Date == DateTime.Now.Date)
						realFont = new Font(normalFont.Name, normalFont.Size, FontStyle.Bold);
					gfx.DrawString(header, realFont, Brushes.Black, x + dayNameX, y);
					if(realFont != normalFont)
						realFont.Dispose();
					tmpDate = tmpDate.AddDays(1);
					endCount++;
				}
			}
			else if(viewType == ViewTypes.OVERVIEW)
			{
				// Six names, Monday to Saturday, one per overview column. The Saturday label is
				// also the header of the shared weekend column.
				for(; endCount < 6; endCount++)
				{
					string dayName = this.weekDayNames[endCount];
					int dayNameX = cDayWidth / 2 - (int) gfx.MeasureString(dayName, normalFont).Width / 2;
					dayNameX += endCount * cDayWidth;
					gfx.DrawString(dayName, normalFont, Brushes.Black, x + dayNameX, y);
				}
			}
		}

        /// <summary>
        /// Paint the date range navigation header.
        /// </summary>
        /// <param name="gfx">The surface to paint on.</param>
        /// <param name="drawArrows">Whether to draw the arrows.</param>
		private void PaintHeader(Graphics gfx, bool drawArrows)
		{
			// Calculate drawing origin
			int y = topMargin + this.AutoScrollPosition.Y;
			int x = this.AutoScrollPosition.X;

			if(viewType == ViewTypes.QUICK && !qvShowHeader)
				return;

			int width = dayPanel.Width;
			if(ViewType != ViewTypes.QUICK && mainTab != null && mainTab.SelectedTab == todoTab)
				width = todoTab.Width;

			// Draw the gradiant background
			LinearGradientBrush b = new LinearGradientBrush(new Point(0, y), new Point(0, y + calendarNameHeight), calendarHeaderBackColor1, calendarHeaderBackColor2);
			gfx.FillRectangle(b, x, y, width, calendarNameHeight);
			b.Dispose();
            
			// Draw frame
			gfx.DrawLine(Pens.White, 0, 0, width, 0);
			gfx.DrawLine(Pens.White, 0, 0, 0, calendarNameHeight);
			gfx.DrawLine(Pens.Black, 0, calendarNameHeight, width, calendarNameHeight);
			gfx.DrawLine(Pens.Black, width, 0, width, calendarNameHeight);

			// Draw arrows
			if(drawArrows && arrowLeft != null && arrowRight != null)
			{
                
				int arrowLeftY = calendarNameHeight / 2 - arrowLeft.Height / 2;
				gfx.DrawImage(arrowLeft, 4, arrowLeftY, arrowLeft.Width, arrowLeft.Height);
				gfx.DrawImage(arrowRight, width - arrowRight.Width - 4, arrowLeftY, arrowRight.Width, arrowRight.Height);
			}

			// And header text
			gfx.DrawString(calendarHeader, headerFont, Brushes.Black, x + width / 2 - gfx.MeasureString(calendarHeader, headerFont).Width / 2, y + calendarNameHeight / 2 - headerFont.Height / 2);
		}
		#endregion 

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Name = "Calendar";
			this.Size = new System.Drawing.Size(368, 224);
		}
		#endregion

		/// <summary>
		/// Disposes the drawing resource.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// The event handler for <see cref="Control.MouseWheel"/>. This
		/// is to notify the <see cref="Calendar.ContentScrolled"/> delegate.
		/// </summary>
		private void dayPanel_MouseWheel(object sender, MouseEventArgs e)
		{
			if(contentScrolled != null)
				contentScrolled(dayPanel.AutoScrollPosition);
		}

		/// <summary>
		/// The event handler for <see cref="ScrollableControl.Scroll"/>. This
		/// is to notify the <see cref="Calendar.ContentScrolled"/> delegate.
		/// </summary>
		private void dayPanel_Scroll(object sender, ScrollEventArgs e)
		{
			if(contentScrolled != null)
				contentScrolled(dayPanel.AutoScrollPosition);
		}

		/// <summary>
		/// The event handler for <see cref="Control.DragOver"/>. 
		/// </summary>
		private void Calendar_DragOver(object sender, DragEventArgs e)
		{
			try
			{
				// The dragged element should only be moved, not copied
				if( ( e.AllowedEffect & DragDropEffects.Move ) == DragDropEffects.Move )
				{
					if(e.Data == null) return;
                    
					// Get type from dataformat
					DateView view = (DateView) e.Data.GetData(typeof(DateView));
					// Other data, such as a file, is not moved.
					if(view == null) return;

                    // Read-only appointments can be picked up but not moved.
                    if (!view.cDate.WriteAccess)
                        return;
                    
					// If drag is between two calendar views, disable resizing action
					if(view.calendar != this)
					{
						validDraggingAction = false;
						e.Effect = DragDropEffects.None;
						return;
					}
                    
                    // Initializing the drag itself
					e.Effect = DragDropEffects.Move;

					// Calculate how much to move
					Point localP = PointToClient(new Point(e.X, e.Y));
					Point oldP = view.oldMousePos;
					Point delta = new Point(localP.X - oldP.X, localP.Y - oldP.Y);
					int minutes = 0;

					if(viewType == ViewTypes.DETAILED)
					{
						// How many 30 minute parts
						minutes = delta.Y / dayLineHeight;
						minutes *= 30;

						// How many days
						int startDay = GetDayNumForPosition(oldP);
						int endDay = GetDayNumForPosition(localP);
						if(startDay != endDay)
						{
							// Delta in days
							int diff = endDay - startDay;
							// Each column crossed adds one day, which is 1440 minutes.
							minutes += diff * 1440;
						}
					}
					else if(viewType == ViewTypes.OVERVIEW)
					{
						DateTime start = GetDateForPosition(localP);
						DateTime end = GetDateForPosition(oldP);
						// In the overview, the shift is the whole-day difference between the cell
						// under the pointer and the cell where the drag last moved the
						// appointment.
						minutes = (int) (start - end).TotalMinutes;
					}

					if(viewType == ViewTypes.DETAILED)
					{
						// Moves of less than one step are ignored, so the appointment only snaps
						// in half-hour steps in DETAILED and whole days in OVERVIEW.
						if(Math.Abs(minutes) >= 30)
						{
							UpdateDays(view.cDate, minutes, 0);
							// The reference point moves along with each applied step. Without
							// this, the same distance would be applied again on every DragOver
							// event.
							view.oldMousePos = localP;
						}
					}
					else if(viewType == ViewTypes.OVERVIEW)
					{
						if(Math.Abs(minutes) >= 1440)
						{
							UpdateDays(view.cDate, minutes, 0);
							view.oldMousePos = localP;
						}
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.StackTrace, ex.Message);
			}
		}

		/// <summary>
		/// The event handler for <see cref="Control.DragDrop"/>. This
		/// is to notify the <see cref="Calendar.DateMoved"/> delegate.
		/// </summary>
		private void Calendar_DragDrop(object sender, DragEventArgs e)
		{
			// Get type from dataformat
			DateView view = (DateView) e.Data.GetData(typeof(DateView));
			if(view == null) return;

			// Call delegate
			if(dateMoved != null)
				dateMoved(view.cDate.Id, userId, view.cDate.Start, view.cDate.End);
		}

		/// <summary>
		/// The event handler for <see cref="Control.Paint"/>. 
		/// Boundaries and quick view header in quick view.
		/// </summary>
		private void Calendar_Paint(object sender, PaintEventArgs e)
		{
			if(viewType == ViewTypes.QUICK)
				PaintHeader(e.Graphics, false);
			// A calendar built in QUICK mode has no calendar tab, so it draws the headers itself.
			else if(calendarTab == null)
				calendarTab_Paint(sender, e);
		}
        
		/// <summary>
		/// The event handler for <see cref="Control.Paint"/> for the
		/// <see cref="Calendar.dayPanel"/>. This draws the time line.
		/// </summary>
		private void dayPanel_Paint(object sender, PaintEventArgs e)
		{
			if(!showScrollBar)
				dayPanel.AutoScroll = false;

			if(viewType == ViewTypes.DETAILED && showTimeLine)
				PaintTimeLine(e.Graphics);
		}

		private void Calendar_Resize(object sender, EventArgs e)
		{
		}

		private void Calendar_DoubleClick(object sender, EventArgs e)
		{
		}

		private void Calendar_MouseDown(object sender, MouseEventArgs e)
		{
		}

		private void Calendar_SizeChanged(object sender, EventArgs e)
		{
			// Resize events that keep the size do not rebuild the view. oldHeight is also what
			// DisplayDays compares against when notifying about size changes.
			if(this.Width != oldWidth || this.Height != oldHeight)
			{
				DisplayDays(true);
				oldHeight = this.Height;
				oldWidth = this.Width;
			}
		}

		/// <summary>
		/// The event handler for <see cref="Control.Paint"/> for the
		/// calendar tab. 
		/// </summary>
		private void calendarTab_Paint(object sender, PaintEventArgs e)
		{
			PaintHeader(e.Graphics, true);
			PaintWeekNames(e.Graphics);
		}
        
		/// <summary>
		/// The event handler for <see cref="Control.Paint"/> for the
		/// todo tab.
		/// </summary>
		private void todoTab_Paint(object sender, PaintEventArgs e)
		{
			PaintHeader(e.Graphics, false);
		}

		/// <summary>
		/// The event handler for <see cref="TabControl.SelectedIndexChanged"/>.
		/// </summary>
		private void mainTab_SelectedIndexChanged(object sender, EventArgs e)
		{
			ResizeInnerPanels();
		}

		/// <summary>
		/// The event handler for <see cref="Control.QueryContinueDrag"/>.
		/// This is to cancel the drag if the drag is invalid.
		/// </summary>
		private void Calendar_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			// validDraggingAction is set to false when a drag comes from another Calendar. This
			// stops the drag.
			if(!validDraggingAction)
				e.Action = DragAction.Cancel;
		}

		/// <summary>
		/// The event handler for <see cref="Control.DragLeave"/>.
		/// </summary>
		private void Calendar_DragLeave(object sender, EventArgs e)
		{
			// When the pointer leaves the control, the appointments are drawn again from the
			// model, so no part-way drag visuals are left.
			DisplayDays(false);
		}
	}
	#endregion
}
