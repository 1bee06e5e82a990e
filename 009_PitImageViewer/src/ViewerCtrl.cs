namespace PitImageViewer
{
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using System.Windows.Forms.Integration;

  /// <summary>
  /// This is the COM-visible control that a host creates and calls through IViewerCtrlInterface.
  /// It hosts ViewerCtrlWPF in an ElementHost and hands Show on to it.
  /// </summary>
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("9213A147-EEE8-469B-A6B9-4690462F9D5C")]
  [ProgId("PitImageViewer.ViewerCtrl")]
  public class ViewerCtrl : UserControl, IViewerCtrlInterface
  {
    private ViewerCtrlWPF m_Viewer = new ViewerCtrlWPF();

    public ViewerCtrl()
    {
      ElementHost Host = new ElementHost();
      Host.Dock = DockStyle.Fill;
      Host.Child = m_Viewer;
      this.Controls.Add(Host);
    }

    public void Show(string File)
    {
      m_Viewer.Show(File);
    }
  }
}
