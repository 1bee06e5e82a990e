/*
 * Shows a SourceGrid table in a form under a flat toolbar and passes each user action to a
 * SolroFen_GridHandler, which holds the data and the saved layout. The constructor builds the
 * image list, icon and toolbar before placing the grid, because the grid starts below the
 * toolbar's height and the toolbar's buttons depend on the handler's ShowRowGroupDialog flag.
 * Toolbar clicks and enable requests both translate between ToolBarButtons values and button
 * positions, shifting by three when sort and group are hidden. Row and column size changes go to
 * the handler as they happen. On closing, the form writes its scroll position, sort, group, column
 * widths and window size into the handler's user description and saves it.
 */
using System;
using System.Windows.Forms;
using SelleNo.Properties;

using SourceGrid;
using SourceGrid.Cells.Controllers;
using System.Drawing;
using System.ComponentModel;

namespace SelleNo
{
    /// <summary>
    /// Expects a non-null handler, because the constructor reads it at once for the toolbar layout,
    /// caption and icon.
    /// </summary>
    public class TestFormGrid : Form
    {
        private ToolBar mainToolBar;
        /// <summary>
        /// Set once in the constructor. CreateDynamicToolbar, mainToolBarClicked and
        /// EnableToolButton all read it to map positions, so changing it later would make them
        /// disagree with the buttons actually shown.
        /// </summary>
        private bool _showSortGroupButton = false;
        private ImageList imageList1;
        /// <summary>
        /// Receives all toolbar commands, size changes and selection checks. It also supplies the
        /// caption, the icon path and the user description saved on close.
        /// </summary>
        private SolroFen_GridHandler _Handler;
        private IContainer components;
        private Grid grid1;

        public TestFormGrid(SolroFen_GridHandler handler)
        {
            InitializeComponent();

            _Handler = handler;

            // Fixed starting client size. The grid fills the width and the height left under the
            // toolbar, and its anchors let it follow later resizing.
            int formWidth = 800;
            int formHeight = 600;

            components = new System.ComponentModel.Container();
            // The image list must exist before CreateDynamicToolbar, which clears and fills it.
            // Registering it with components lets Dispose release it.
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.grid1 = new SourceGrid.Grid();
            this.SuspendLayout();

            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;

            // This must be set before CreateDynamicToolbar, because it decides whether the sort and
            // group buttons and their separator are added.
            _showSortGroupButton = _Handler.ShowRowGroupDialog;

            this.AddIcon();

            this.CreateDynamicToolbar();
            
            // The toolbar has to exist here, because its height sets the grid's top. For example,
            // a toolbar 28 pixels high gives gridTop 32 and a grid of 800 by 568.
            int gridTop = mainToolBar.Height + 4;
            
            Size gridSize = new Size(formWidth, formHeight - gridTop);

            // Grid 1

            this.grid1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            // Row and column size changes are forwarded to the handler as they happen, so the
            // column widths saved on close can come from its column descriptions.
            this.grid1.Columns.ColumnWidthChanged += new SourceGrid.ColumnInfoEventHandler(this.Columns_ColumnWidthChanged);
            this.grid1.Rows.RowHeightChanged += new SourceGrid.RowInfoEventHandler(this.Rows_RowHeightChanged);
            // Header-click sorting is turned off. The only sort action in this form is the
            // toolbar's sort button, which calls _Handler.SortData.
            this.grid1.EnableSort = false;
            this.grid1.Location = new System.Drawing.Point(0, gridTop);
            this.grid1.Name = "grid2";
            this.grid1.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this.grid1.SelectionMode = SourceGrid.GridSelectionMode.Cell;
            this.grid1.Size = gridSize;
            this.grid1.TabIndex = 0;
            this.grid1.TabStop = true;
            this.grid1.ToolTipText = "";
            this.grid1.AutoStretchColumnsToFitWidth = false;
            this.grid1.AutoStretchRowsToFitHeight = false;
            this.grid1.BorderStyle = BorderStyle.FixedSingle;
            this.grid1.SpecialKeys = (GridSpecialKeys.Default);

            this.Text = "SelleNo [Beta]";
            this.ClientSize = new System.Drawing.Size(formWidth, formHeight);
            this.Controls.Add(this.grid1);
            this.Name = "TestFormGrid";

            this.ResumeLayout(false);

            // Selection changes decide whether copy and delete are enabled. Both buttons start
            // disabled.
            this.grid1.EvtSelectedRowsChanged += grid1_EvtSelectedRowsChanged;

            // Replaces the fixed title set above with the handler's caption. An icon path that is
            // empty or only whitespace keeps the default icon loaded earlier.
            this.Text = _Handler.GridDescription.FormCaption;
            if(_Handler.GridDescription.FormCaptionIcon.Trim() != "")
            {
                this.AddIcon(_Handler.GridDescription.FormCaptionIcon);
            }


            // Debug text raised by the grid is shown in the title bar and overwrites the caption.
            this.grid1.EvtDebugTester += new DebugTester(grid1_EvtDebugTester);
        }
        /// <summary>
        /// selectedRows is a count. Copy and delete are enabled only when at least one row is
        /// selected and the handler allows that action. With zero selected rows, both are disabled
        /// regardless of the handler.
        /// </summary>
        void grid1_EvtSelectedRowsChanged(int selectedRows)
        {
            if (selectedRows > 0)
            {
                this.EnableToolButton(ToolBarButtons.DELETE, _Handler.CanDeleteRow());
                this.EnableToolButton(ToolBarButtons.COPY, _Handler.CanCopyRow());
            }
            else
            {
                this.EnableToolButton(ToolBarButtons.COPY, false);
                this.EnableToolButton(ToolBarButtons.DELETE, false);
            }
        }
        void grid1_EvtDebugTester(string txt)
        {
            this.Text = txt;
        }
        /// <summary>
        /// Gives callers direct access to the grid, for example to fill it or read its state.
        /// </summary>
        public Grid GetGridControl()
        {
            return grid1;   
        }
        private void Rows_RowHeightChanged(object sender, RowInfoEventArgs e)
        {
            _Handler.RowsizeChanged(e);
        }
        private void Columns_ColumnWidthChanged(object sender, ColumnInfoEventArgs e)
        {
            _Handler.ColumnsizeChanged(e);
        }

        /// <summary>
        /// A saved position is applied only if its row (Y) is below RowsCount and its column (X) is
        /// below ColumnsCount. For example, a saved (2, 50) on a grid with 30 rows is ignored, and
        /// the grid keeps its current scroll.
        /// </summary>
        public void SetLastScrollPosition(Point pt)
        {
            if((pt.Y < grid1.RowsCount ) && (pt.X < grid1.ColumnsCount ) )
            {
                 grid1.CustomScrollPosition = pt;   
            }
        }

        /// <summary>
        /// Returns true only when the user answers Yes. The text does not depend on the row
        /// argument.
        /// </summary>
        public bool ShowDeleteMessage(string row)
        {
            DialogResult ret = MessageBox.Show("Wollen Sie wirklich die markierten Zeilen löschen?","Datenzeile löschen", MessageBoxButtons.YesNo);

            if (ret == System.Windows.Forms.DialogResult.Yes)
            {
                return (true);
            }

            return (false);
        }

        public bool ShowCopyMessage(string row)
        {
            DialogResult ret = MessageBox.Show("Wollen Sie wirklich die markierten Zeilen kopieren?", "Datenzeile kopieren", MessageBoxButtons.YesNo);

            if (ret == System.Windows.Forms.DialogResult.Yes)
            {
                return (true);
            }

            return (false);
        }


        /// <summary>
        /// Without a path, the embedded logo resource is used. With a path, the file is loaded as a
        /// bitmap, and the bitmap is disposed once GetHicon has produced a separate icon handle. If
        /// loading fails, a message box appears and the form keeps its current icon.
        /// </summary>
        public void AddIcon(string path = null)
        {
            try
            {
                Icon icon = null;
                if (path != null)
                {
                    using (Bitmap bmp = new Bitmap(path))
                        icon = Icon.FromHandle(bmp.GetHicon());
                }
                else
                {
                    icon = Icon.FromHandle(Resources.SolroFenLogoBmp.GetHicon());
                }

                if (icon != null)
                {
                    this.Icon = icon;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Kann das Icon für die Anwendung nicht laden.");
            }

        }


        /// <summary>
        /// Requires imageList1 to exist and _showSortGroupButton to be set. Each call creates a new
        /// toolbar, adds it to Controls and replaces mainToolBar.
        /// </summary>
        public void CreateDynamicToolbar()
        {
            //Toolbar
            mainToolBar = new ToolBar();
            mainToolBar.Appearance = ToolBarAppearance.Flat;
            mainToolBar.BorderStyle = BorderStyle.None;
            mainToolBar.ShowToolTips = true;
            mainToolBar.Size = new System.Drawing.Size(400, 18);
            mainToolBar.TabIndex = 0;
            mainToolBar.Wrappable = false;
            mainToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.mainToolBarClicked);

            //Toolbar Buttons
            ToolBarButton buttonRefresh = new ToolBarButton();
            ToolBarButton buttonNew = new ToolBarButton();
            ToolBarButton buttonCopy = new ToolBarButton();
            ToolBarButton buttonDelete = new ToolBarButton();
            ToolBarButton buttonSave = new ToolBarButton();
            ToolBarButton separator = new ToolBarButton();
            ToolBarButton buttonSort = new ToolBarButton();
            ToolBarButton buttonGroup = new ToolBarButton();
            ToolBarButton buttonPrint = new ToolBarButton();
            ToolBarButton buttonLoadDefault = new ToolBarButton();
            ToolBarButton buttonExcel = new ToolBarButton();
           
            //Toolbar Images 
            imageList1.Images.Clear();

            // The pixel at (1,1) for these two images, and at (0,0) for the following ones, is
            // taken as the background colour and made transparent. The last three images are added
            // unchanged.
            System.Drawing.Bitmap newBmp = Resources._new;
            newBmp.MakeTransparent(newBmp.GetPixel(1, 1));
            this.imageList1.Images.Add(newBmp);

            System.Drawing.Bitmap deleteBmp = Resources.delete;
            deleteBmp.MakeTransparent(deleteBmp.GetPixel(1, 1));
            this.imageList1.Images.Add(deleteBmp);

            System.Drawing.Bitmap copyBmp = Resources.documents_new;
            copyBmp.MakeTransparent(copyBmp.GetPixel(0, 0));
            this.imageList1.Images.Add(copyBmp);

            System.Drawing.Bitmap saveBmp = Resources.save;
            saveBmp.MakeTransparent(saveBmp.GetPixel(0, 0));
            this.imageList1.Images.Add(saveBmp);

            System.Drawing.Bitmap refreshBmp = Resources.refresh;
            refreshBmp.MakeTransparent(refreshBmp.GetPixel(0, 0));
            this.imageList1.Images.Add(refreshBmp);

            System.Drawing.Bitmap printBmp = Resources.print;
            printBmp.MakeTransparent(printBmp.GetPixel(0, 0));
            this.imageList1.Images.Add(printBmp);

            System.Drawing.Bitmap sortBmp = Resources.Sort;
            sortBmp.MakeTransparent(sortBmp.GetPixel(0, 0));
            this.imageList1.Images.Add(sortBmp);

            this.imageList1.Images.Add(Resources.row);
            this.imageList1.Images.Add(Resources.form_green);
            this.imageList1.Images.Add(Resources.file_excel);
            

            mainToolBar.ImageList = imageList1;

            // Indices follow the add order above: 0 new, 1 delete, 2 copy, 3 save, 4 refresh, 5
            // print, 6 sort, 7 row, 8 form_green, 9 file_excel. The group button uses the row
            // image and load defaults uses form_green.
            buttonRefresh.ImageIndex = 4;
            buttonNew.ImageIndex = 0;
            buttonCopy.ImageIndex = 2;
            buttonDelete.ImageIndex = 1;
            buttonSave.ImageIndex = 3;
            buttonSort.ImageIndex = 6;
            buttonGroup.ImageIndex = 7;
            buttonPrint.ImageIndex = 5;
            buttonLoadDefault.ImageIndex = 8;
            buttonExcel.ImageIndex = 9;

            buttonRefresh.ToolTipText = "Ansicht aktualisieren";
            buttonNew.ToolTipText = "Neue Zeile";
            buttonCopy.ToolTipText = "Selektierte Zeile kopieren";
            buttonDelete.ToolTipText = "Selektierte Zeile löschen";
            buttonSave.ToolTipText = "Änderungen speichern";
            buttonSort.ToolTipText = "Ansicht sortieren ...";
            buttonGroup.ToolTipText = "Ansicht gruppieren ...";
            buttonPrint.ToolTipText = "Drucken ...";
            buttonLoadDefault.ToolTipText = "Lade Standardeinstellungen aus Konfiguration.";
            buttonExcel.ToolTipText = "Exportiert die Ansicht nach Excel ...";
            
            separator.Style = ToolBarButtonStyle.Separator;
            buttonRefresh.Style = ToolBarButtonStyle.PushButton;

            mainToolBar.ButtonSize = new Size(18, 18);

            //Toolbar Buttons assign
            mainToolBar.Buttons.Add(buttonRefresh);
            mainToolBar.Buttons.Add(buttonNew);
            mainToolBar.Buttons.Add(buttonCopy);
            mainToolBar.Buttons.Add(buttonDelete);
            mainToolBar.Buttons.Add(buttonSave);
            mainToolBar.Buttons.Add(separator);

            // When the flag is false, the sort and group buttons are never added. Later buttons
            // move three places earlier, which the click handler and EnableToolButton correct for.
            if (_showSortGroupButton)
            {
                mainToolBar.Buttons.Add(buttonSort);
                mainToolBar.Buttons.Add(buttonGroup);
                mainToolBar.Buttons.Add(separator);
            }

            mainToolBar.Buttons.Add(buttonExcel);
            mainToolBar.Buttons.Add(buttonPrint);
            mainToolBar.Buttons.Add(separator);
            mainToolBar.Buttons.Add(buttonLoadDefault);

            //Toolbar to Control
            Controls.Add(mainToolBar);



            // Runs after the buttons are added, because EnableToolButton ignores positions past
            // the current count. Only load defaults starts enabled; the handler is expected to
            // enable the rest. Without sort and group, the ORDER and GROUP calls have no effect.
            EnableToolButton(ToolBarButtons.REFRESH, false);
            EnableToolButton(ToolBarButtons.NEW, false);
            EnableToolButton(ToolBarButtons.COPY, false);
            EnableToolButton(ToolBarButtons.DELETE, false);
            EnableToolButton(ToolBarButtons.SAVE, false);

            EnableToolButton(ToolBarButtons.ORDER, false);
            EnableToolButton(ToolBarButtons.EXCEL, false);
            EnableToolButton(ToolBarButtons.PRINT, false);

            EnableToolButton(ToolBarButtons.GROUP, false);

            EnableToolButton(ToolBarButtons.LOADDEFAULT, true);
        }

        /// <summary>
        /// The cases are positions in the button collection as laid out when the sort and
        /// group buttons are shown: 0 refresh, 1 new, 2 copy, 3 delete, 4 save, 5 separator, 6
        /// sort, 7 group, 8 separator, 9 Excel, 10 print, 11 separator, 12 load defaults. Changing
        /// the add order in CreateDynamicToolbar shifts these positions.
        /// </summary>
        private void mainToolBarClicked(object sender, ToolBarButtonClickEventArgs e)
        {
            // IndexOf gives the clicked button's current position. For example, with sort and
            // group hidden, Excel is at 6 and becomes 9, matching the EXCEL case. Separator
            // positions match no case and do nothing.
            int index = this.mainToolBar.Buttons.IndexOf(e.Button);
            // Without the sort and group buttons, Excel, print and load defaults sit three places
            // earlier (6, 7, 9); they are moved back to the positions of the full layout.
            if (!_showSortGroupButton && index > 5) index += 3;
            switch ((ToolBarButtons)index)
            {
                case ToolBarButtons.REFRESH:
                    _Handler.RollbackData();
                    break;
                case ToolBarButtons.NEW:
                    _Handler.NewRow();
                    break;
                case ToolBarButtons.COPY:
                    _Handler.CopyRow();
                    break;
                case ToolBarButtons.DELETE:
                    _Handler.DeleteRow();
                    break;
                case ToolBarButtons.SAVE:
                    _Handler.SaveData();
                    break;
                case ToolBarButtons.ORDER:
                    _Handler.SortData();
                    break;
                case ToolBarButtons.GROUP:
                    _Handler.GroupData();
                    break;

                case ToolBarButtons.EXCEL:
                    _Handler.PrintExcel();
                    break;
                case ToolBarButtons.PRINT:
                    _Handler.PrintData();
                    break;

                case ToolBarButtons.LOADDEFAULT:
                    _Handler.LoadDefaultConfiguration();
                    break;
            }

        }

        // activate/deactivate tool button by its position:
        public void EnableToolButton(ToolBarButtons button, bool enable)
        {
            // The enum value is the button's position in the toolbar with sort and group shown. A
            // value outside the current button count is ignored, so there is no effect and no error.
            int position = (int)button;
            // Without the sort and group buttons, ORDER and GROUP do not exist and the later
            // buttons sit three places earlier.
            if (!_showSortGroupButton && position > 5) position = position < 9 ? -1 : position - 3;
            // For example, EXCEL (9) without sort and group becomes 9 - 3 = 6. ORDER (6) and GROUP
            // (7) become -1 and are skipped.
            if (position >= 0 && position < mainToolBar.Buttons.Count)
            {
                mainToolBar.Buttons[position].Enabled = enable;
            }
        }

        /// <summary>
        /// Wired in InitializeComponent. It copies the current layout into the handler's user
        /// description before saving it, so nothing is stored if the form is disposed without
        /// closing.
        /// </summary>
        private void TestFormGrid_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stores the handler's version with the settings, so a stored file can be matched to
            // the layout it was made for.
            _Handler.GridUserDescription.Version = _Handler.Version;
            _Handler.GridUserDescription.CustomScrollPosition = grid1.CustomScrollPosition;
            _Handler.GridUserDescription.GroupColumn = _Handler.GridDescription.GroupColumns;
            _Handler.GridUserDescription.SortColumn = _Handler.GridDescription.SortColumns;

            // Cleared and refilled in column order, one width per column description. The stored
            // list therefore always has exactly as many entries as the handler's column list.
            _Handler.GridUserDescription.ColumnWidths.Clear();
            for (int i = 0; i < _Handler.GridDescription.ObjectColumnDescriptionList.Count; i++)
            {
                _Handler.GridUserDescription.ColumnWidths.Add(_Handler.GridDescription.GetColumnDescription(i).TmpColumnWidth);
            }

            // While the form is maximized, only the flag is stored. The saved height and width
            // keep the last normal size, because ClientSize would otherwise hold the maximized
            // size. MainForm reads them back as its client size.
            if (WindowState == FormWindowState.Maximized)
            {
                _Handler.GridUserDescription.IsMainFormFullscreen = true;
            }
            else
            {
                _Handler.GridUserDescription.MainFormSizeHeight = ClientSize.Height;
                _Handler.GridUserDescription.MainFormSizeWidth = ClientSize.Width;
                _Handler.GridUserDescription.IsMainFormFullscreen = false;
            }

            // Saved on every close, after all fields above are set.
            ConfigurationFormLoader.SaveUserConfigurationFile(_Handler.GridUserDescription);
        }


        /// <summary>
        /// components holds the image list. The grid and toolbar are in Controls, and base.Dispose
        /// releases those.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Clean up any resources being used.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs first in the constructor. The constructor then overwrites this client size with 800
        /// by 600. This method also wires the FormClosing handler that saves the user layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TestFormGrid
            // 
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Name = "TestFormGrid";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TestFormGrid_FormClosing);
            this.ResumeLayout(false);

        }
    }
}
