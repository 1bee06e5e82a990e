using System;

using System.Drawing;
using System.Windows.Forms;
using SourceGrid.Cells.Views;
using SourceGrid.Cells;
using Column = System.Windows.Forms.ColumnHeader;


namespace SelleNo
{
    /// <summary>
    /// Hauptformularklasse des PlanungsControl.
    /// </summary>
    public class MainForm : Form
    {
        private SourceGrid.Grid grid;

        /// <summary>
        /// Start-Formularladeklasse. Stellt u.a. auch Facaden-funktionen für die anderen Formulare zur Verfügung.
        /// </summary>
        private FormLoader _loader = new FormLoader();
        private System.Windows.Forms.ToolBar mainToolBar;

        /// <summary>
        /// Zeigt die SortGroup-Buttons im Hauptformular an.
        /// </summary>
        private bool _showSortGroupButton;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ImageList imageList1;

        /// <summary>
        /// Standard-Konstruktor
        /// </summary>
        /// <param name="loader">Ladeklasse, die die Funktionalität für die Ansichten implementiert.</param>
        /// <param name="showSortGroupBttn">Schaltet die GroupSort-Buttons an oder aus.</param>
        public MainForm(FormLoader loader, bool showSortGroupBttn = false)
        {
            InitializeComponent();

            _showSortGroupButton = showSortGroupBttn;

            _loader = loader;

            AddIcon();

            // The toolbar must exist before topdelta is computed from its height and before
            // EnableToolButton is called.
            this.CreateDynamicToolbar();

            System.Drawing.Size size = new Size(_loader.GridUserDescription_.MainFormSizeWidth, 
                _loader.GridUserDescription_.MainFormSizeHeight);

            // The grid starts 4 pixels below the toolbar.
            int topdelta = mainToolBar.Height + 4;

            // 
            // grid
            // 
            this.grid = new MyGrid();

            this.grid.Columns.ColumnWidthChanged+=new SourceGrid.ColumnInfoEventHandler(Columns_ColumnWidthChanged);
            this.grid.Rows.RowHeightChanged+=new SourceGrid.RowInfoEventHandler(Rows_RowHeightChanged);

            this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));

            this.grid.AutoStretchColumnsToFitWidth = false;
            this.grid.AutoStretchRowsToFitHeight = false;
            this.grid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.grid.CustomSort = false;
            this.grid.Top = topdelta;
            this.grid.Name = "grid";
            this.grid.Size = size;
            // Shrinks the grid by the same offset so it ends at the bottom of the saved client
            // size. Example: a saved size of 800x600 with an 18-pixel toolbar gives topdelta 22, a
            // grid top of 22 and a grid height of 578.
            this.grid.Height = this.grid.Height - topdelta;

            this.grid.SpecialKeys = SourceGrid.GridSpecialKeys.Default;
            this.grid.TabIndex = 0;

            this.grid.AutoSize = true;

            this.grid.AutoStretchColumnsToFitWidth = false;

            // 
            // Form2
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(0, 13);
            this.ClientSize = size;
            this.Controls.Add(this.grid);
            this.Name = "Form2";
            this.Text = "SelleNo [Beta]";

            // The save button stays disabled until something enables it again.
            this.EnableToolButton((int)ToolBarButtons.SAVE, false); // Disable the save button
            this.grid.AutoScroll = false;

            this.Text = loader.GridDescription.FormCaption;

            // Wenn ein Iconname in der Oberflächenbeschreibung eingetragen ist, dann lade diesen Icon anstelle
            if (loader.GridDescription.FormCaptionIcon.Trim() != "")
            {
                // Replaces the built-in icon set by AddIcon() above. If loading fails, a message
                // is shown and the built-in icon remains.
                this.AddIcon(loader.GridDescription.FormCaptionIcon);
            }
        }

        /// <summary>
        /// Rows wurden verändert. Übergib die neuen Rows an den UserConfig
        /// </summary>
        void Rows_RowHeightChanged(object sender, SourceGrid.RowInfoEventArgs e)
        {
            _loader.RowHeightChanged(e.Row.Index);
        }

        /// <summary>
        /// Set the last scroll position read from the config file
        /// </summary>
        /// <param name="pt"></param>
        public void SetLastScrollPosition(Point pt)
        {
            // Restores the position that MainForm_FormClosing stores in CustomScrollPosition.
            grid.CustomScrollPosition = pt;
        }

        /// <summary>
        /// Zeigt die Meldung an, ob die Zeile wirklich gelöscht werden soll.
        /// </summary>
        /// <param name="row">Text bei der Meldung. Die Zeilennummer wird genannt.</param>
        /// <returns></returns>
        public bool ShowDeleteMessage(string row)
        {
            System.Windows.Forms.DialogResult res = System.Windows.Forms.MessageBox.Show("Wollen Sie wirklich die gesamte Zeile " + row + " löschen?", "Datenzeile löschen", MessageBoxButtons.YesNo);
            // Only Yes returns true.
            if (res == System.Windows.Forms.DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Wenn columns oder rows verändert werden, dann speichere die neue Breite bzw. Höhe.
        /// </summary>
        void Columns_ColumnWidthChanged(object sender, SourceGrid.ColumnInfoEventArgs e)
        {
            _loader.ColumnWidthChanged(e.Column.Index);
        }

        /// <summary>
        /// Fügt das Bild des Unternehmens als Icon in die Titelleiste ein.
        /// </summary>
        /// <param name="path">Pfad, wo das Bild liegt.</param>
        public void AddIcon(string path=null)
        {
            try
            {
                Icon icon = null;
                // A null path uses the embedded logo resource. Any other value is loaded as an
                // image file path.
                if (path != null)
                {
                    using (Bitmap img = new Bitmap(path))
                        icon = System.Drawing.Icon.FromHandle(img.GetHicon());
                }
                else
                {
                    icon = System.Drawing.Icon.FromHandle(Properties.Resources.SolroFenLogoBmp.GetHicon());
                }

                if (icon != null)
                {
                    this.Icon = icon;
                }
            }
            catch (Exception)
            {
                // Any failure while loading keeps the current icon and only shows this message.
                MessageBox.Show("Kann das Icon für die Anwendung nicht laden.");
            }
        }

        // Add ToolBar on demand!
        /// <summary>
        /// Toolbar erstellen.
        /// </summary>
        public void CreateDynamicToolbar()
        {
            // create the toolbar
            mainToolBar = new ToolBar();

            mainToolBar.Appearance = ToolBarAppearance.Flat;
            mainToolBar.BorderStyle = System.Windows.Forms.BorderStyle.None;
            mainToolBar.ShowToolTips = true;

            mainToolBar.Size = new System.Drawing.Size(400, 18);
            mainToolBar.TabIndex = 0;
            mainToolBar.Wrappable = false;

            mainToolBar.ButtonClick += new ToolBarButtonClickEventHandler(mainToolBarClicked);
            
            // add buttons to the toolbar
            System.Windows.Forms.ToolBarButton buttonRefresh = new ToolBarButton();
            System.Windows.Forms.ToolBarButton buttonNew = new ToolBarButton();
            System.Windows.Forms.ToolBarButton buttonCopy = new ToolBarButton();
            System.Windows.Forms.ToolBarButton buttonDelete = new ToolBarButton();
            System.Windows.Forms.ToolBarButton buttonSave = new ToolBarButton();
            System.Windows.Forms.ToolBarButton sep = new ToolBarButton();
            System.Windows.Forms.ToolBarButton buttonGroup = new ToolBarButton();
            System.Windows.Forms.ToolBarButton buttonSort = new ToolBarButton();
            System.Windows.Forms.ToolBarButton buttonPrint = new ToolBarButton();
            // Clearing first keeps the indices below starting at 0 if the toolbar is built again
            // on the same form.
            imageList1.Images.Clear();
            
            Bitmap newBmp = SelleNo.Properties.Resources._new;
            // The color of the sampled pixel becomes transparent throughout the bitmap, so that
            // pixel must hold the background color. new and delete sample (1,1), the others (0,0).
            newBmp.MakeTransparent(newBmp.GetPixel(1, 1));
            imageList1.Images.Add(newBmp);
            Bitmap delBmp = SelleNo.Properties.Resources.delete;
            delBmp.MakeTransparent(delBmp.GetPixel(1, 1));
            imageList1.Images.Add(delBmp);
            Bitmap copyBmp = SelleNo.Properties.Resources.documents_new;
            copyBmp.MakeTransparent(copyBmp.GetPixel(0, 0));
            imageList1.Images.Add(copyBmp);
            Bitmap saveBmp = SelleNo.Properties.Resources.save;
            saveBmp.MakeTransparent(saveBmp.GetPixel(0, 0));            
            imageList1.Images.Add(saveBmp);
            Bitmap refreshBmp = SelleNo.Properties.Resources.refresh;
            refreshBmp.MakeTransparent(refreshBmp.GetPixel(0, 0));
            imageList1.Images.Add(refreshBmp);
            Bitmap printBmp = SelleNo.Properties.Resources.print;
            printBmp.MakeTransparent(printBmp.GetPixel(0, 0));
            imageList1.Images.Add(printBmp);
            Bitmap groupBmp = SelleNo.Properties.Resources.Sort;
            groupBmp.MakeTransparent(groupBmp.GetPixel(0, 0));
            imageList1.Images.Add(groupBmp);
            // The row image is added without a transparent color.
            imageList1.Images.Add(SelleNo.Properties.Resources.row);

            mainToolBar.ImageList = imageList1;
            // Image indices follow the order of the Add calls above: 0 new, 1 delete, 2 copy, 3
            // save, 4 refresh, 5 print, 6 Sort, 7 row. Inserting or reordering an image shifts
            // every index after it.
            buttonRefresh.ImageIndex = 4;
            buttonNew.ImageIndex = 0;
            buttonCopy.ImageIndex = 2;
            buttonDelete.ImageIndex = 1;
            buttonSave.ImageIndex = 3;
            buttonSort.ImageIndex = 6;
            buttonGroup.ImageIndex = 7;
            buttonPrint.ImageIndex = 5;

            buttonRefresh.ToolTipText = "Ansicht aktualisieren";
            buttonNew.ToolTipText = "Neue Zeile";
            buttonCopy.ToolTipText = "Selektierte Zeile kopieren";
            buttonDelete.ToolTipText = "Selektierte Zeile löschen";
            buttonSave.ToolTipText = "Änderungen speichern";
            buttonSort.ToolTipText = "Ansicht sortieren ...";
            buttonGroup.ToolTipText = "Ansicht gruppieren ...";
            buttonPrint.ToolTipText = "Drucken ...";

            sep.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;

            buttonRefresh.Style = System.Windows.Forms.ToolBarButtonStyle.PushButton;
            mainToolBar.ButtonSize = new System.Drawing.Size(18, 18);

            mainToolBar.Buttons.Add(buttonRefresh);
            mainToolBar.Buttons.Add(buttonNew);
            mainToolBar.Buttons.Add(buttonCopy);
            mainToolBar.Buttons.Add(buttonDelete);
            mainToolBar.Buttons.Add(buttonSave);
            mainToolBar.Buttons.Add(sep);
            // With these buttons present, print moves from position 6 to 9. mainToolBarClicked
            // relies on both layouts.
            if (_showSortGroupButton)
            {
                mainToolBar.Buttons.Add(buttonSort);
                mainToolBar.Buttons.Add(buttonGroup);
                mainToolBar.Buttons.Add(sep);
            }
            mainToolBar.Buttons.Add(buttonPrint);
            this.Controls.Add(mainToolBar);
        }

        /// <summary>
        /// Behandelt die ListenKlicks.
        /// </summary>
        private void mainToolBarClicked(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            int index = this.mainToolBar.Buttons.IndexOf(e.Button);
            // Ohne Sortier-/Gruppier-Buttons liegt der Druck-Button direkt hinter dem Trenner
            if (!_showSortGroupButton && index == 6)
            {
                // Without the sort and group buttons, print sits at position 6 and would otherwise
                // run the sort case. Mapping it to 9 lets one switch serve both layouts.
                index = 9;
            }

            // Case numbers are positions in mainToolBar.Buttons in the order CreateDynamicToolbar
            // adds them: 0 refresh, 1 new, 2 copy, 3 delete, 4 save, 5 separator, then 6 sort, 7
            // group, 8 separator, 9 print. Separator positions fall through to default. Reordering
            // the Add calls means changing these cases and the index passed to EnableToolButton.
            switch (index)
            {
                case 0: // update
                    _loader.ReloadGrid();
                    break;
                case 1: // new
                    _loader.NewRow();
                    break;
                case 2: // copy
                    _loader.CopyRow();
                    break;
                case 3: // delete
                    _loader.DeleteRow();
                    break;
                case 4: // save
                    _loader.SaveData();
                    break;
                case 6: // Sortieren
                    _loader.SortData();
                    break;
                case 7: // Gruppieren
                    _loader.GroupData();
                    break;
                case 9: // Drucken
                    _loader.PrintData();
                    break;
                default:
                    // Do nothing
                    break;
            }
        }

        /// <summary>
        /// Toggle enable/disable the Toolbar Button.
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="enable"></param>
        public void EnableToolButton(int idx, bool enable)
        {
            // Protect against index out of bounds
            if (idx >= 0 && idx < mainToolBar.Buttons.Count)
                mainToolBar.Buttons[idx].Enabled = enable;
        }

        /// <summary>
        /// Gib die Gridinstanz zurück, damit der du auf das Grid zreifen kannst.
        /// </summary>
        /// <returns></returns>
        public SourceGrid.Grid GetGrid()
        {
            return grid;
        }

        void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            _loader.GridUserDescription_.CustomScrollPosition = grid.CustomScrollPosition;
            // Sorting and grouping are taken from the grid description at closing time, so they
            // are stored with the user configuration.
            _loader.GridUserDescription_.GroupColumn = _loader.GridDescription.GroupColumns;
            _loader.GridUserDescription_.SortColumn = _loader.GridDescription.SortColumns;

            // When maximized, only the flag is stored. The last saved normal size is kept rather
            // than the maximized dimensions.
            if (WindowState == FormWindowState.Maximized)
            {
                _loader.GridUserDescription_.IsMainFormFullscreen = true;
            }
            else
            {
                _loader.GridUserDescription_.MainFormSizeHeight = this.ClientSize.Height;
                _loader.GridUserDescription_.MainFormSizeWidth = this.ClientSize.Width;
                _loader.GridUserDescription_.IsMainFormFullscreen = false;
            }

            // The user configuration is written on every close, whether or not the grid data was
            // saved.
            SelleNo.ConfigurationFormLoader.SaveUserConfigurationFile(_loader.GridUserDescription_);
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(491, 359);
            this.Name = "MainForm";
            this.Text = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
