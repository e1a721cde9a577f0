using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    public partial class Checker
    {
        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripMenuItem saveResultsToCSVToolStripMenuItem;
        private ToolStripMenuItem saveDetailsToCSVToolStripMenuItem;
        private ToolStripMenuItem copyToClipboardToolStripMenuItem;
        private ToolStripMenuItem runNowToolStripMenuItem;
        private ToolStripMenuItem runAutomaticallyToolStripMenuItem;
        private ToolStripMenuItem cancelToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem hideUncheckedTestsToolStripMenuItem;
        private ToolStripMenuItem includeDCMAMetricNumberToolStripMenuItem;
        private ToolStripMenuItem includeCIOBMetricToolStripMenuItem;
        private ToolStripMenuItem cancelHighlightFilterToolStripMenuItem;
        private ToolStripMenuItem ForUserDefaultTestsToolStripMenuItem;
        private ToolStripMenuItem TraceToolStripMenuItem;
        private DataGridView dataGridView1;
        private DataGridView dataGridView2;
        private DataGridViewTextBoxColumn ColumnCondition;
        private DataGridViewCheckBoxColumn ColumnTest;
        private DataGridViewTextBoxColumn ColumnThreshold;
        private DataGridViewTextBoxColumn ColumnExclude;
        private DataGridViewTextBoxColumn ColumnGoal;
        private DataGridViewTextBoxColumn ColumnResult;
        private DataGridViewTextBoxColumn ColumnSortOrder;
        private DataGridViewButtonColumn ColumnMore;
        private DataGridViewTextBoxColumn ColumnLine;
        private Label labelStatusDate;
        private DateTimePicker dateTimePickerStatus;
        private TextBox textBox1;
        private RichTextBox richTextBox1;
        private ToolTip toolTip1;

        /// <summary>
        /// Adds a menu item with its handler to a menu.
        /// </summary>
        private static ToolStripMenuItem AddMenuItem(ToolStripMenuItem p_menu, string p_sText, EventHandler p_handler)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(p_sText, null, p_handler);
            p_menu.DropDownItems.Add(item);
            return item;
        }

        /// <summary>
        /// The grid of checks holds its columns by index in the order condition, test, threshold,
        /// exclude, goal, result, sort order, more; they are shown in the order test, condition,
        /// threshold, goal, result, exclude, sort order, more. The narrow grid on its left numbers
        /// the lines.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            menuStrip1 = new MenuStrip();
            dataGridView1 = new DataGridView();
            dataGridView2 = new DataGridView();
            ColumnCondition = new DataGridViewTextBoxColumn();
            ColumnTest = new DataGridViewCheckBoxColumn();
            ColumnThreshold = new DataGridViewTextBoxColumn();
            ColumnExclude = new DataGridViewTextBoxColumn();
            ColumnGoal = new DataGridViewTextBoxColumn();
            ColumnResult = new DataGridViewTextBoxColumn();
            ColumnSortOrder = new DataGridViewTextBoxColumn();
            ColumnMore = new DataGridViewButtonColumn();
            ColumnLine = new DataGridViewTextBoxColumn();
            labelStatusDate = new Label();
            dateTimePickerStatus = new DateTimePicker();
            textBox1 = new TextBox();
            richTextBox1 = new RichTextBox();
            toolTip1 = new ToolTip(components);
            ((ISupportInitialize)dataGridView1).BeginInit();
            ((ISupportInitialize)dataGridView2).BeginInit();
            SuspendLayout();

            fileToolStripMenuItem = new ToolStripMenuItem("&File");
            fileToolStripMenuItem.DropDownOpening += new EventHandler(fileToolStripMenuItem_DropDownOpening);
            printToolStripMenuItem = AddMenuItem(fileToolStripMenuItem, "&Print...", buttonPrint_Click);
            AddMenuItem(fileToolStripMenuItem, "Print Screen &Display...", screenDisplayToolStripMenuItem_Click);
            saveResultsToCSVToolStripMenuItem = AddMenuItem(fileToolStripMenuItem, "Save &Results to CSV...", saveToCSVToolStripMenuItem_Click);
            saveDetailsToCSVToolStripMenuItem = AddMenuItem(fileToolStripMenuItem, "Save D&etails to CSV...", saveDetailsToCSVToolStripMenuItem_Click);
            copyToClipboardToolStripMenuItem = AddMenuItem(fileToolStripMenuItem, "&Copy to Clipboard", copyToClipboardToolStripMenuItem_Click);
            fileToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
            AddMenuItem(fileToolStripMenuItem, "C&lose", buttonClose_Click);

            ToolStripMenuItem runTestsToolStripMenuItem = new ToolStripMenuItem("&Run Tests");
            runTestsToolStripMenuItem.DropDownOpening += new EventHandler(runTestsToolStripMenuItem_DropDownOpening);
            runNowToolStripMenuItem = AddMenuItem(runTestsToolStripMenuItem, "Run &Now", runNowToolStripMenuItem_Click);
            runNowToolStripMenuItem.ShortcutKeys = Keys.F5;
            runAutomaticallyToolStripMenuItem = AddMenuItem(runTestsToolStripMenuItem, "Run &Automatically", runAutomaticallyToolStripMenuItem_Click);
            runAutomaticallyToolStripMenuItem.CheckOnClick = true;
            cancelToolStripMenuItem = AddMenuItem(runTestsToolStripMenuItem, "&Cancel (Esc)", cancelToolStripMenuItem_Click);

            optionsToolStripMenuItem = new ToolStripMenuItem("&Options");
            optionsToolStripMenuItem.DropDownOpening += new EventHandler(optionsToolStripMenuItem_DropDownOpening);
            AddMenuItem(optionsToolStripMenuItem, "&Configure...", configureToolStripMenuItem_Click);
            hideUncheckedTestsToolStripMenuItem = AddMenuItem(optionsToolStripMenuItem, "&Hide Unchecked Tests", buttonHide_Click);
            hideUncheckedTestsToolStripMenuItem.CheckOnClick = true;
            includeDCMAMetricNumberToolStripMenuItem = AddMenuItem(optionsToolStripMenuItem, "Include &DCMA Metric Number", includeDCMAMetricNumberToolStripMenuItem_Click);
            includeDCMAMetricNumberToolStripMenuItem.CheckOnClick = true;
            includeCIOBMetricToolStripMenuItem = AddMenuItem(optionsToolStripMenuItem, "Include C&IOB Metric Number", includeCIOBMetricToolStripMenuItem_Click);
            includeCIOBMetricToolStripMenuItem.CheckOnClick = true;
            AddMenuItem(optionsToolStripMenuItem, "Cancel &Sort", cancelSortToolStripMenuItem_Click);
            cancelHighlightFilterToolStripMenuItem = AddMenuItem(optionsToolStripMenuItem, "Cancel Highlight/&Filter", cancelHighlightFilterToolStripMenuItem_Click);
            optionsToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
            ToolStripMenuItem loadToolStripMenuItem = AddMenuItem(optionsToolStripMenuItem, "&Load Settings", null);
            AddMenuItem(loadToolStripMenuItem, "AACE 57R-09", forAACE57R09ToolStripMenuItem_Click);
            AddMenuItem(loadToolStripMenuItem, "Basic Best Practice", forBasicBestPracticeMenuItem_Click);
            AddMenuItem(loadToolStripMenuItem, "CIOB PP21", forCIOB_PP21_Click);
            ForUserDefaultTestsToolStripMenuItem = AddMenuItem(loadToolStripMenuItem, "My Defaults", forMyDefaultsMenuItem_Click);
            AddMenuItem(loadToolStripMenuItem, "System Defaults", ToSystemDefaultMenuItem_Click);
            ToolStripMenuItem saveToolStripMenuItem = AddMenuItem(optionsToolStripMenuItem, "Sa&ve Settings", null);
            AddMenuItem(saveToolStripMenuItem, "As My Defaults", SaveCurrentAsMyDefaultToolStripMenuItem_Click);
            AddMenuItem(saveToolStripMenuItem, "As System Defaults", toolStripMenuItem1_Click);
            AddMenuItem(optionsToolStripMenuItem, "&Reset Standard", buttonReset_Click);
            AddMenuItem(optionsToolStripMenuItem, "Reset D&CMA", buttonResetDCMA_Click);

            ToolStripMenuItem viewToolStripMenuItem = new ToolStripMenuItem("&View");
            AddMenuItem(viewToolStripMenuItem, "&DCMA View...", dCMAViewToolStripMenuItem_Click);

            TraceToolStripMenuItem = new ToolStripMenuItem("&Trace", null, TraceToolStripMenuItem_Click);
            AddMenuItem(TraceToolStripMenuItem, "&Logic...", logicToolStripMenuItem_Click);
            AddMenuItem(TraceToolStripMenuItem, "&Float...", floatToolStripMenuItem_Click);

            ToolStripMenuItem helpToolStripMenuItem = new ToolStripMenuItem("&Help");
            AddMenuItem(helpToolStripMenuItem, "Schedule Inspector &User Guide", scheduleInspectorUserGuideToolStripMenuItem_Click);
            AddMenuItem(helpToolStripMenuItem, "&Help on this Window", buttonHelp_Click);
            AddMenuItem(helpToolStripMenuItem, "&About Schedule Inspector", aboutScheduleInspectorToolStripMenuItem_Click);

            menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, runTestsToolStripMenuItem, optionsToolStripMenuItem, viewToolStripMenuItem, TraceToolStripMenuItem, helpToolStripMenuItem });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";

            labelStatusDate.AutoSize = true;
            labelStatusDate.Location = new Point(626, 33);
            labelStatusDate.Text = "Status date:";
            dateTimePickerStatus.Format = DateTimePickerFormat.Short;
            dateTimePickerStatus.Location = new Point(702, 29);
            dateTimePickerStatus.Size = new Size(150, 20);
            dateTimePickerStatus.ValueChanged += new EventHandler(dateTimePickerStatus_ValueChanged);
            dateTimePickerStatus.CloseUp += new EventHandler(dateTimePickerStatus_CloseUp);
            textBox1.Location = new Point(702, 29);
            textBox1.Size = new Size(150, 20);
            textBox1.ReadOnly = true;
            textBox1.Text = "None: click to set";
            textBox1.Click += new EventHandler(textBox1_Click);

            ColumnCondition.HeaderText = "Test";
            ColumnCondition.ReadOnly = true;
            ColumnCondition.Width = 300;
            ColumnTest.HeaderText = "Run";
            ColumnTest.Width = 36;
            ColumnTest.SortMode = DataGridViewColumnSortMode.Automatic;
            ColumnThreshold.HeaderText = "Threshold";
            ColumnThreshold.Width = 70;
            ColumnExclude.HeaderText = "Exclusions";
            ColumnExclude.Width = 70;
            ColumnGoal.HeaderText = "Goal";
            ColumnGoal.Width = 55;
            ColumnResult.HeaderText = "Result";
            ColumnResult.ReadOnly = true;
            ColumnResult.Width = 190;
            ColumnSortOrder.HeaderText = "Order";
            ColumnSortOrder.Width = 45;
            ColumnMore.HeaderText = "";
            ColumnMore.Text = "More";
            ColumnMore.UseColumnTextForButtonValue = true;
            ColumnMore.Width = 45;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView1.ColumnHeadersHeight = 23;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { ColumnCondition, ColumnTest, ColumnThreshold, ColumnExclude, ColumnGoal, ColumnResult, ColumnSortOrder, ColumnMore });
            ColumnExclude.DisplayIndex = 5;
            ColumnResult.DisplayIndex = 4;
            ColumnGoal.DisplayIndex = 3;
            ColumnThreshold.DisplayIndex = 2;
            ColumnCondition.DisplayIndex = 1;
            ColumnTest.DisplayIndex = 0;
            dataGridView1.Location = new Point(48, 56);
            dataGridView1.Size = new Size(812, 470);
            dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(dataGridView1_CellValueChanged);
            dataGridView1.CellClick += new DataGridViewCellEventHandler(dataGridView1_CellClick);
            dataGridView1.CellContentClick += new DataGridViewCellEventHandler(dataGridView1_CellContentClick);
            dataGridView1.CellMouseEnter += new DataGridViewCellEventHandler(dataGridView1_CellMouseEnter);
            dataGridView1.CellEnter += new DataGridViewCellEventHandler(dataGridView1_CellEnter);
            dataGridView1.CellEndEdit += new DataGridViewCellEventHandler(dataGridView1_CellEndEdit);
            dataGridView1.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(dataGridView1_EditingControlShowing);
            dataGridView1.SortCompare += new DataGridViewSortCompareEventHandler(dataGridView1_SortCompare);
            dataGridView1.KeyPress += new KeyPressEventHandler(dataGridView1_KeyPress);
            dataGridView1.KeyDown += new KeyEventHandler(dataGridView1_KeyDown);
            dataGridView1.Leave += new EventHandler(dataGridView1_Leave);
            dataGridView1.Scroll += new ScrollEventHandler(dataGridView1_Scroll);
            dataGridView1.Paint += new PaintEventHandler(dataGridView1_Paint);

            ColumnLine.HeaderText = "#";
            ColumnLine.ReadOnly = true;
            ColumnLine.Width = 34;
            dataGridView2.AllowUserToAddRows = false;
            dataGridView2.AllowUserToDeleteRows = false;
            dataGridView2.AllowUserToResizeRows = false;
            dataGridView2.RowHeadersVisible = false;
            dataGridView2.ScrollBars = ScrollBars.None;
            dataGridView2.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView2.ColumnHeadersHeight = 23;
            dataGridView2.Columns.Add(ColumnLine);
            dataGridView2.Location = new Point(12, 56);
            dataGridView2.Size = new Size(36, 470);
            dataGridView2.TabStop = false;

            richTextBox1.Location = new Point(12, 534);
            richTextBox1.Size = new Size(848, 60);
            richTextBox1.ReadOnly = true;

            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(872, 606);
            Controls.Add(labelStatusDate);
            Controls.Add(dateTimePickerStatus);
            Controls.Add(textBox1);
            Controls.Add(dataGridView2);
            Controls.Add(dataGridView1);
            Controls.Add(richTextBox1);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            KeyPreview = true;
            Name = "Checker";
            ShowIcon = false;
            Text = "Schedule Inspector";
            Activated += new EventHandler(Checker_Enter);
            FormClosing += new FormClosingEventHandler(Checker_FormClosing);
            FormClosed += new FormClosedEventHandler(Checker_FormClosed);
            SizeChanged += new EventHandler(Checker_SizeChanged);
            KeyDown += new KeyEventHandler(Checker_KeyDown);
            ((ISupportInitialize)dataGridView1).EndInit();
            ((ISupportInitialize)dataGridView2).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
