using System;
using System.Windows.Forms;

namespace SelleNo
{
    /// <summary>
    /// Kontextmenüeintrag mit einer ID, die beim Anklicken gemeldet wird.
    /// </summary>
    public class SolroFen_MenuItem : MenuItem
    {
        public delegate void ItemClickedHandler(int id);

        public event ItemClickedHandler ItemClicked;

        private int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public SolroFen_MenuItem(string text)
            : base(text)
        {
            Click += new EventHandler(SolroFen_MenuItem_Click);
        }

        void SolroFen_MenuItem_Click(object sender, EventArgs e)
        {
            if (ItemClicked != null)
                ItemClicked(_ID);
        }
    }
}
