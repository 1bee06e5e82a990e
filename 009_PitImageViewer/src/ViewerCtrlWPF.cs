/*
 * Displays a JPEG, BMP or TIFF image in a WPF control and lets the user zoom, rotate, pan, page
 * through TIFF frames and print. Show decodes the file and then fits it to the view. Every later
 * view change edits the matrix in border1's RenderTransform, measured against the container
 * border2. Slider values map to a zoom scale, and Zoom walks from the old scale to the new one in
 * 0.01 steps. Each step pushes a translation onto a stack, so zooming out can pop and reverse
 * them. The wheel moves the slider and may set a pending translation, and dragging adds its offset
 * to the top stack entry.
 */
namespace PitImageViewer
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xaml;
using System.Linq;

using System.Resources;
using System.Runtime.InteropServices;


  [ComVisible(false)]
  public partial class ViewerCtrlWPF : UserControl
  {
    #region "Constants"

    /// <summary>
    /// Slider positions 0 to 50 map linearly to scales 0 to 1, and positions above 50 map to scales
    /// above 1.
    /// </summary>
    private static class Constants
    {
      public const double SLIDER_MAX = 100.0;
      public const double SLIDER_MIDDLE = 50.0;
    }
    #endregion
    #region " Member Variables "

    private System.Windows.Media.Imaging.TiffBitmapDecoder TiffDecoder;
    private System.Windows.Media.Imaging.JpegBitmapDecoder JpegDecoder;
    private System.Windows.Media.Imaging.BmpBitmapDecoder BmpDecoder;
    private string CurrentFile;
    private double InitialHeight;
    private double InitialWidth;
    private int nCurrentPage;
    private string FileFormat;
    private System.Windows.Media.Imaging.BitmapSource BmpSource;
    /// <summary>
    /// Scale factors currently baked into border1's matrix; ZoomAction divides by them, so they
    /// must stay in step with the transform and must not reach zero.
    /// </summary>
    private double dCurrentScaleX = 1;
    private double dCurrentScaleY = 1;
    private double CurrentZoom = 1;
    /// <summary>
    /// Position in border2 where the current drag began; it is not moved while dragging.
    /// </summary>
    private Point start;
    private OverSize m_ImageOversize = new OverSize();
    private bool bFitToSize;
    /// <summary>
    /// One translation per 0.01 zoom-in step, popped and reversed one per step when zooming out.
    /// </summary>
    private Stack<Vector> ListZoomTranslation = new Stack<Vector>();
    /// <summary>
    /// Offset from the mouse to the image centre, set by ZoomWheel and used by the first zoom-in
    /// step that follows, which then resets it to zero.
    /// </summary>
    private Vector CurrentTranslation = new Vector();
    /// <summary>
    /// Set to 2 by Fit_To_Size and lowered by each Zoom call that passes the sentinel check; the
    /// call that finds it at 0 turns fit-to-size off. Starting from 2, that is the third such call.
    /// </summary>
    private int iFitToSizeCnt ;
    #endregion
    #region " Refactored functionality "

    /// <summary>
    /// Signed gaps between each edge of the image and the matching edge of border2; a negative
    /// value means the image sticks out past that side.
    /// </summary>
    public class OverSize
    {
      public double Top;
      public double Bottom;
      public double Left;
      public double Right;
    }
    #endregion
    public ViewerCtrlWPF()
    {
      InitializeComponent();
    }

    public void Show(string File)
    {
      BmpSource = GetBitmapSource(File);
      InitialHeight = BmpSource.PixelHeight;
      InitialWidth = BmpSource.PixelWidth;
      image1.Source = BmpSource;
      // The flag is set first because Fit_To_Size returns at once while it is false.
      bFitToSize = true;
      Fit_To_Size();
      BC_Fit_To_Size.IsChecked = true;
      CurrentFile = File;
      CheckEnable();
    }

    public void UndoAllTransformations()
    {
      // Rotation 0 is an identity matrix, which matches the scales reset to 1 below so
      // ZoomAction's relative scaling starts clean.
      border1.RenderTransform = new RotateTransform(0);
      dCurrentScaleX = 1.0;
      dCurrentScaleY = 1.0;
      CurrentTranslation.X = 0;
      CurrentTranslation.Y = 0;
      ListZoomTranslation.Clear();
      this.UpdateLayout();
    }

    public BitmapSource GetBitmapSource(string File)
    {
      BitmapSource ret = null;

      // The extension is taken from the last dot; a path with no dot makes Substring throw, and an
      // extension other than the ones below leaves ret null.
      FileFormat = File.Substring(File.LastIndexOf("."));
      FileFormat = FileFormat.ToUpper();
      nCurrentPage = 0;

      using System.IO.FileStream fs = new System.IO.FileStream(File, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
      #region " Load the image "
      if ((FileFormat == ".JPEG") | (FileFormat == ".JPG"))
      {
        // OnLoad decodes the pixels now, so the stream can be closed before the frames are used.
        JpegDecoder = new System.Windows.Media.Imaging.JpegBitmapDecoder(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
        ret =  JpegDecoder.Frames[0];
        textBox1.Text = "1 / 1";
      }

      if ((FileFormat == ".BMP"))
      {
        BmpDecoder = new System.Windows.Media.Imaging.BmpBitmapDecoder(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
        ret =  BmpDecoder.Frames[0];
        textBox1.Text = "1 / 1";
      }

      if ((FileFormat == ".TIF") | (FileFormat == ".TIFF"))
      {
        TiffDecoder = new System.Windows.Media.Imaging.TiffBitmapDecoder(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
        ret = TiffDecoder.Frames[0];
        textBox1.Text = "1 / " + TiffDecoder.Frames.Count().ToString();
      }
      #endregion

      fs.Close();

      return ret;
    }

    private void Print(object sender, RoutedEventArgs e)
    {
      
      System.Windows.Controls.PrintDialog pd = new System.Windows.Controls.PrintDialog();
      
      
      if ((pd.ShowDialog() == true))
      {
        System.Windows.Controls.StackPanel CurrentImagePanel = new System.Windows.Controls.StackPanel();
        System.Printing.PrintCapabilities Capabilities = pd.PrintQueue.GetPrintCapabilities(pd.PrintTicket);
        System.Windows.Controls.Image VisualImage = new System.Windows.Controls.Image();
        VisualImage.Source = BmpSource;

        Rect CurrentImageRect = new Rect(0, 0, InitialWidth, InitialHeight);
        Rect PrintRect = new Rect(0, 0, pd.PrintableAreaWidth, pd.PrintableAreaHeight);
        // The image rect starts at 0,0, so its top-left corner is always contained and this really
        // tests the bottom-right corner. For example, a 1200 x 800 image on an 816 x 1056
        // printable area needs fitting.
        bool bFitToArea = ((!PrintRect.Contains(CurrentImageRect.TopLeft)) | (!PrintRect.Contains(CurrentImageRect.BottomRight)));

        if ((pd.PrintTicket.PageOrientation == System.Printing.PageOrientation.Landscape))
        {
          // In landscape the margins total 96 across and 144 down, which the fitted size below
          // subtracts.
          CurrentImagePanel.Margin = new Thickness(48, 96, 48, 48);
          if (bFitToArea)
          {
            VisualImage.Width = pd.PrintableAreaWidth - 96;
            VisualImage.Height = pd.PrintableAreaHeight - 144;
          }
          else
          {
            VisualImage.Width = InitialWidth;
            VisualImage.Height = InitialHeight;
          }
        }
        else
        {
          // In portrait the margins total 144 across and 96 down. For example, an 816 x 1056 area
          // gives a 672 x 960 image box.
          CurrentImagePanel.Margin = new Thickness(96, 48, 48, 48);
          if (bFitToArea)
          {
            VisualImage.Width = pd.PrintableAreaWidth - 144;
            VisualImage.Height = pd.PrintableAreaHeight - 96;
          }
          else
          {
            VisualImage.Width = InitialWidth;
            VisualImage.Height = InitialHeight;
          }
        }
        // Uniform stretch keeps the aspect ratio inside the box set above.
        VisualImage.Stretch = Stretch.Uniform;
        VisualImage.StretchDirection = System.Windows.Controls.StretchDirection.Both;
        VisualImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
        VisualImage.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
        CurrentImagePanel.Children.Add(VisualImage);

        // The panel is never placed in a window, so layout must be run by hand before PrintVisual
        // can render it.
        CurrentImagePanel.Measure(new System.Windows.Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight));
        CurrentImagePanel.Arrange(new Rect(new Point(0, 0), CurrentImagePanel.DesiredSize));

        pd.PrintVisual(CurrentImagePanel, CurrentFile);
      }
    }

    private void Zoom(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      
      // Fit_To_Size writes this value before the real one, and returning here, before the counter
      // below is lowered, makes that write do nothing.
      if (e.NewValue == 666)
      {
        return;
      }
      var NewScale = TranslateSliderForScale(e.NewValue);
      var OldScale = TranslateSliderForScale(e.OldValue);

      if (iFitToSizeCnt == 0)
      {
        InActivateFitToSize();
      }
      iFitToSizeCnt -= 1;
      
      if (NewScale==0)
      {
        // A zero scale would make the next ZoomAction divide by a zero dCurrentScaleX, so the
        // smallest scale is clamped to 0.001.
        NewScale = 0.001;
        ZoomAction(NewScale);
        ListZoomTranslation.Push(new Vector(0, 0));
        return;
      }

      //Zoom in
      if ((NewScale > OldScale))
      {
        double i = OldScale;
        // Steps go up 0.01 at a time, and the last step may overshoot NewScale by less than 0.01.
        // Going from 1.0 to 1.1 takes about ten steps and pushes about ten vectors.
        while (i < NewScale)
        {
          i += 0.01;
          //No pan
          if ((CurrentTranslation.X == 0) && (CurrentTranslation.Y == 0))
          {
            ZoomAction(i);
            ListZoomTranslation.Push(new Vector(0, 0));
            continue;
          }

          //Save the translation of the image center (origin) due to panning
          System.Windows.Point Center_In_Border_Coord_1 = border1.TranslatePoint(new Point(border1.RenderSize.Width / 2.0, border1.RenderSize.Height / 2.0), border2);

          //Move the image to the position of the last zoom centered on mouse position
          Matrix newmat = border1.RenderTransform.Value;
          newmat.Translate(CurrentTranslation.X, CurrentTranslation.Y);
          border1.RenderTransform = new MatrixTransform(newmat);

          // The image is scaled while shifted by the pending offset, so the zoom grows about the
          // mouse point rather than the centre.
          ZoomAction(i);

          //Re-center the image
          newmat = border1.RenderTransform.Value;
          newmat.Translate(-CurrentTranslation.X, -CurrentTranslation.Y);
          border1.RenderTransform = new MatrixTransform(newmat);

          CurrentTranslation.X = 0;
          CurrentTranslation.Y = 0;

          //Update image layout
          this.UpdateLayout();
          //Compute new translation Vector
          System.Windows.Point Center_In_Border_Coord_2 = border1.TranslatePoint(new Point(border1.RenderSize.Width / 2.0, border1.RenderSize.Height / 2.0), border2);
          //Get translation
          ListZoomTranslation.Push(Center_In_Border_Coord_2 - Center_In_Border_Coord_1);
        }
      }

      //Zoom out
      if ((NewScale < OldScale))
      {
        Vector TVector = new Vector();
        double i = OldScale;
        // Each step pops the vector pushed by the matching zoom-in step and translates by its
        // negative.
        while (i > NewScale)
        {
          i -= 0.01;
          try
          {
            // Stack.Pop throws on an empty stack; the catch then moves the image centre back to
            // the centre of border2 and uses a zero vector.
            TVector = ListZoomTranslation.Pop();
          }
          catch (Exception)
          {
            TVector.X = 0;
            TVector.Y = 0;

            //No pan
            Point Origin_In_Border_Coord = border1.TranslatePoint(new Point(border1.RenderSize.Width / 2.0, border1.RenderSize.Height / 2.0), border2);
            Point ScreenCenter = new Point(border2.RenderSize.Width / 2.0, border2.RenderSize.Height / 2.0);
            Vector Current = ScreenCenter - Origin_In_Border_Coord;

            Matrix oldmatrix = border1.RenderTransform.Value;
            oldmatrix.Translate(Current.X, Current.Y);
            border1.RenderTransform = new MatrixTransform(oldmatrix);
            this.UpdateLayout();
          }
          ZoomAction(i);

          Matrix newmat = border1.RenderTransform.Value;
          newmat.Translate(-TVector.X, -TVector.Y);
          border1.RenderTransform = new MatrixTransform(newmat);
        }

      }
    }

    private void ZoomAction(double Zoom)
    {
      CurrentZoom = Zoom;
      border1.RenderTransformOrigin = new Point(0.5, 0.5);
      // The scale is relative to border2 because Fit_To_Size sizes border1 to border2. For
      // example, a 2000-pixel-wide image in a 1000-wide border2 at Zoom 0.5 gives NewScaleX 1.0.
      var NewScaleX = InitialWidth * Zoom / border2.RenderSize.Width;
      var NewScaleY = InitialHeight * Zoom / border2.RenderSize.Height;

      Matrix oldmatrix = border1.RenderTransform.Value;
      // Scaling by the ratio to the current scale keeps the rotation and translation already in
      // the matrix.
      oldmatrix.Scale(NewScaleX / dCurrentScaleX, NewScaleY / dCurrentScaleY);
      border1.RenderTransform = new MatrixTransform(oldmatrix);
      
      dCurrentScaleX = NewScaleX;
      dCurrentScaleY = NewScaleY;
    }

    #region "Turn left / right"
    private void TurnRight(object sender, RoutedEventArgs e)
    {
      Matrix oldmatrix = border1.RenderTransform.Value;
      border1.RenderTransformOrigin = new Point(0.5, 0.5);
      oldmatrix.Rotate(90);
      border1.RenderTransform = new MatrixTransform(oldmatrix);
      InActivateFitToSize();
    }

    private void TurnLeft(object sender, RoutedEventArgs e)
    {
      Matrix oldmatrix = border1.RenderTransform.Value;
      border1.RenderTransformOrigin = new Point(0.5, 0.5);
      oldmatrix.Rotate(-90);
      border1.RenderTransform = new MatrixTransform(oldmatrix);
      InActivateFitToSize();
    }
    #endregion

    #region "Next/previous"

    private void next(object sender, RoutedEventArgs e)
    {
      // The buttons that reach this are enabled only for TIFF files, as set by CheckEnable.
      if ((nCurrentPage == TiffDecoder.Frames.Count() - 1))
      {
        return;
      }
      nCurrentPage += 1;
      // Paging swaps only the source; InitialWidth and InitialHeight keep the first frame's size.
      BmpSource = TiffDecoder.Frames[nCurrentPage];
      textBox1.Text = (nCurrentPage + 1).ToString() + " / " + TiffDecoder.Frames.Count().ToString();
      image1.Source = BmpSource;
    }

    private void previous(object sender, RoutedEventArgs e)
    {
      if ((nCurrentPage == 0))
      {
        return;
      }

      nCurrentPage -= 1;
      BmpSource = TiffDecoder.Frames[nCurrentPage];
      textBox1.Text = (nCurrentPage + 1).ToString() + " / " + TiffDecoder.Frames.Count().ToString();
      image1.Source = BmpSource;
    }
    #endregion

    private void CheckEnable()
    {

      if ((this.FileFormat != ".TIF") & (this.FileFormat != ".TIFF"))
      {
        ButtonForward.IsEnabled = false;
        ButtonPrevious.IsEnabled = false;
        return;
      }
      ButtonForward.IsEnabled = true;
      ButtonPrevious.IsEnabled = true;
    }

    private void ZoomWheel(object sender, MouseWheelEventArgs e)
    {
      double ZoomUnit = 0;
      if (e.Delta > 0)
      {
        //Disable further zooming
        if ((slider1.Value == Constants.SLIDER_MAX))
        {
          return;
        }
        if ((slider1.Value <= Constants.SLIDER_MIDDLE))
        {
          // At or below the middle a notch moves the slider 50 / 32 = 1.5625, which is a scale
          // change of about 0.031; above the middle it moves 0.5, which is 0.08 in scale.
          ZoomUnit += (Constants.SLIDER_MIDDLE / 32);
        }
        else
        {
          ZoomUnit += 0.5;
        }
      }
      if (e.Delta < 0)
      {
        if ((slider1.Value <= Constants.SLIDER_MIDDLE))
        {
          ZoomUnit -= (Constants.SLIDER_MIDDLE / 32);
        }
        else
        {
          ZoomUnit -= 0.5;
        }
        // Zooming out moves the slider at once and sets no pending translation.
        slider1.Value += ZoomUnit;
        return;
      }
      //Save the translation of the center of the screen
      Point Center_In_Border_Coord = border1.TranslatePoint(new Point(border1.RenderSize.Width / 2.0, border1.RenderSize.Height / 2.0), border2);
      Point Mouse_Pos_In_Border_Coord = e.MouseDevice.GetPosition(border2);

      //Compute a translation Vector to center the image at the mouse position
      Vector mTranslation = Mouse_Pos_In_Border_Coord - Center_In_Border_Coord;
      // If the mouse is exactly at the centre the vector is zero and normalising gives NaN. The
      // range test below then fails, but the translation is already zero.
      mTranslation.Normalize();
      this.CurrentTranslation = Center_In_Border_Coord - Mouse_Pos_In_Border_Coord;

      // The test point lies 20 units beyond the mouse, away from the image centre. Only when that
      // point leaves border2, meaning the mouse is near an edge, does the zoom follow the mouse;
      // otherwise it stays centred.
      Point pTranslation = Mouse_Pos_In_Border_Coord + mTranslation * 20;

      if ((pTranslation.X > 0) && (border2.RenderSize.Width - pTranslation.X > 0) && (pTranslation.Y > 0) && (border2.RenderSize.Height - pTranslation.Y > 0))
      {
        this.CurrentTranslation.X = 0;
        this.CurrentTranslation.Y = 0;
      }
      // Changing the slider raises Zoom, which consumes CurrentTranslation, so the translation
      // must be set before this line.
      slider1.Value += ZoomUnit;
    }

    private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Dragging starts only when the image sticks out of border2 on at least one side.
      if (IsPanNeeded(border1))
      {
        image1.CaptureMouse();
        start = e.GetPosition(border2);
        this.Cursor = Cursors.Hand;
      }
    }

    private void image_MouseMove(object sender, MouseEventArgs e)
    {
      if (image1.IsMouseCaptured)
      {
        CalculateUpperLeftLowerRight();
        var MovedOversize = new OverSize();
        //calculate the amount to be moved
        Vector moveVector = new Vector((e.GetPosition(border2).X - start.X) / 100, (e.GetPosition(border2).Y - start.Y) / 100);
        MovedOversize.Top = m_ImageOversize.Top + moveVector.Y;
        MovedOversize.Left = m_ImageOversize.Left + moveVector.X;
        MovedOversize.Bottom = m_ImageOversize.Bottom - moveVector.Y;
        MovedOversize.Right = m_ImageOversize.Right - moveVector.X;

        // A move is cancelled on an axis when it would open a gap between that image edge and
        // border2.
        if (((MovedOversize.Top > 0)) && (moveVector.Y > 0))
        {
          moveVector.Y = 0;
        }
        if (((MovedOversize.Left > 0)) && (moveVector.X > 0))
        {
          moveVector.X = 0;
        }
        if (((MovedOversize.Bottom > 0)) && (moveVector.Y < 0))
        {
          moveVector.Y = 0;
        }
        if (((MovedOversize.Right > 0)) && (moveVector.X < 0))
        {
          moveVector.X = 0;
        }

        var newmat = border1.RenderTransform.Value;
        newmat.Translate(moveVector.X, moveVector.Y);

        border1.RenderTransform = new MatrixTransform(newmat);

        Vector CurrentVector = default(Vector);
        try
        {
          // The pan is added to the latest zoom step so zooming out also undoes it; if the stack
          // is empty the move is applied but not recorded.
          CurrentVector = ListZoomTranslation.Pop();
        }
        catch (Exception)
        {
          return;
        }
        CurrentVector += moveVector;
        ListZoomTranslation.Push(CurrentVector);
      }
    }

    private void Fit_To_Size()
    {
 
      if (!bFitToSize)
      {
        return;
      }

      UndoAllTransformations();
      // Sizing border1 to border2 makes a border1 scale of 1 fill the view, which ZoomAction
      // relies on.
      border1.Height = border2.RenderSize.Height;
      border1.Width = border2.RenderSize.Width;

      var H_Scale = border2.RenderSize.Height / InitialHeight;
      var W_Scale = border2.RenderSize.Width / InitialWidth;
      iFitToSizeCnt = 2;


      // The smaller ratio makes the whole image fit, and images smaller than the view are shown at
      // 1:1. For example, 4000 x 3000 in 1000 x 600 gives 0.2 and slider position 10.
      var Scale = Math.Min(W_Scale, H_Scale);
      //Fit screen ratio to current content ratio
      if ((Scale > 1))
      {
        slider1.Value = 666;
        slider1.Value = TranslateScaleForSlider(1.0);
        // The steps pushed while the slider moved to the fitted value are discarded so the fitted
        // view becomes the base for later zooms.
        ListZoomTranslation.Clear();
      }
      else
      {
        slider1.Value = 666;
        slider1.Value = TranslateScaleForSlider(Scale);
        ListZoomTranslation.Clear();
      }
    }

    private double TranslateScaleForSlider(double dScale)
    {
      //The Slider goes from 0 to 100 in total, the "Middle" is 50

      if (dScale <= 1.0)
      {
        // Only scales up to 1 reach this method from Fit_To_Size; for example, 0.5 maps to slider
        // position 25.
        return dScale * Constants.SLIDER_MIDDLE;
      }
      return dScale * 6.25 + Constants.SLIDER_MIDDLE;
    }

    private double TranslateSliderForScale(double dSlider)
    {
      //The Slider goes from 0 to 100 in total, the "Middle" is 50

      if (dSlider <= Constants.SLIDER_MIDDLE)
      {
        return dSlider / Constants.SLIDER_MIDDLE;
      }
      // For example, position 100 gives (100 - 50) / 6.25 + 1 = 9, the largest scale.
      return ((dSlider - Constants.SLIDER_MIDDLE) / 6.25 + 1.00);
    }

    private void image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      if (image1.IsMouseCaptured)
      {
        image1.ReleaseMouseCapture();
        this.Cursor = Cursors.Arrow;
      }
    }

    private bool IsPanNeeded(UIElement element)
    {
      CalculateUpperLeftLowerRight();
      // Any negative gap means the image extends past that side of border2.
      if ((m_ImageOversize.Top < 0) | (m_ImageOversize.Left < 0) | (m_ImageOversize.Bottom < 0) | (m_ImageOversize.Right < 0))
      {
        return true;
      }
      return false;
    }

    private void Button_Fit_To_Size(object sender, RoutedEventArgs e)
    {

      // Turning the option on refits at once; turning it off only clears the flag and leaves the
      // view as it is.
      if (!bFitToSize)
      {
        this.bFitToSize = true;
        this.Fit_To_Size();
        return;
      }

      this.bFitToSize = false;
    }

    private void MainControl_SizeChanged(object sender, RoutedEventArgs e)
    {
      // While fit-to-size is on, resizing refits; otherwise Fit_To_Size returns at once.
      Fit_To_Size();
    }

    private void CalculateUpperLeftLowerRight()
    {
      System.Windows.Point TopLeft = border1.TranslatePoint(new Point(0, 0), border2);
      // The far corner uses the layout Width and Height that Fit_To_Size set. After a 90-degree
      // rotation the two corners can swap sides, so the comparisons below pick the lower and upper
      // values on each axis.
      System.Windows.Point BottomRight = border1.TranslatePoint(new Point(border1.Width, border1.Height), border2);

     
      if ((TopLeft.X < BottomRight.X))
      {
        m_ImageOversize.Left = TopLeft.X;
        m_ImageOversize.Right = border2.RenderSize.Width - BottomRight.X;
      }
      else
      {
        m_ImageOversize.Left = BottomRight.X;
        m_ImageOversize.Right = border2.RenderSize.Width - TopLeft.X;
      }

      if ((TopLeft.Y < BottomRight.Y))
      {
        m_ImageOversize.Top = TopLeft.Y;
        m_ImageOversize.Bottom = border2.RenderSize.Height - BottomRight.Y;
      }
      else
      {
        m_ImageOversize.Top = BottomRight.Y;
        m_ImageOversize.Bottom = border2.RenderSize.Height - TopLeft.Y;
      }
    }

    private void InActivateFitToSize()
    {
      // The checkbox and the flag are cleared together so the button's next click turns fitting
      // back on.
      BC_Fit_To_Size.IsChecked = false;
      bFitToSize = false;
    }
  }
}
