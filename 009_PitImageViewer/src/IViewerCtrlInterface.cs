/*
 * Declares a dual COM interface with one method that shows a file by path.
 */
namespace PitImageViewer
{
  using System.Runtime.InteropServices;

  [Guid("1EE841B3-F0BB-4F94-889D-BFB4D2F6BC0C")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IViewerCtrlInterface
  {
    void Show(string File);
  }
}
