/*
 * Shows an image recolored with one of two brushes: BrightBruesh when IsBright is true, otherwise
 * DarkBruesh. A change to any of the four dependency properties runs Property_Changed, which opens
 * the application resource named by BackImage's string form and hands the stream, the chosen color
 * and the img element to ChangeImageColor.ChangeImage. With no BackImage set, nothing is drawn.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Converts;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// ImageButton.xaml 的交互逻辑
    /// </summary>
    public partial class ImageButton : UserControl
    {
        /// <summary>
        /// Holds the resource stream most recently opened by Property_Changed.
        /// </summary>
        Stream stream;

        public static readonly DependencyProperty BackImageProperty =
                  DependencyProperty.Register("BackImage", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null, (s, e) =>
                  {
                      ((ImageButton)s).Property_Changed();
                  }));
        /// <summary>
        /// Registered under the name "IsBright", which is what XAML bindings use, not the field
        /// name.
        /// </summary>
        public static readonly DependencyProperty IsBrightaProperty =
                  DependencyProperty.Register("IsBright", typeof(bool), typeof(ImageButton), new PropertyMetadata(false, (s, e) =>
                  {
                      ((ImageButton)s).Property_Changed();
                  }));
        /// <summary>
        /// Defaults to a light grey brush; BrightBruesh defaults to pure red.
        /// </summary>
        public static readonly DependencyProperty DarkBrueshProperty =
                  DependencyProperty.Register("DarkBruesh", typeof(SolidColorBrush), typeof(ImageButton), new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d8d7d0")), (s, e) =>
                  {
                      ((ImageButton)s).Property_Changed();
                  }));

        public static readonly DependencyProperty BrightBrueshProperty =
                  DependencyProperty.Register("BrightBruesh", typeof(SolidColorBrush), typeof(ImageButton), new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000")), (s, e) =>
                  {
                      ((ImageButton)s).Property_Changed();
                  }));
        public ImageButton()
        {
            InitializeComponent();
        }

        public bool IsBright
        {
            get { return (bool)GetValue(IsBrightaProperty); }
            set { SetValue(IsBrightaProperty, value); }
        }
        public ImageSource BackImage
        {
            get { return (ImageSource)GetValue(BackImageProperty); }
            set { SetValue(BackImageProperty, value); }
        }

        public SolidColorBrush DarkBruesh
        {
            get { return (SolidColorBrush)GetValue(DarkBrueshProperty); }
            set { SetValue(DarkBrueshProperty, value); }
        }

        public SolidColorBrush BrightBruesh
        {
            get { return (SolidColorBrush)GetValue(BrightBrueshProperty); }
            set { SetValue(BrightBrueshProperty, value); }
        }

        /// <summary>
        /// Returns early until an image and both brushes are set, so setting IsBright before
        /// BackImage has no effect until BackImage arrives and triggers a redraw.
        /// </summary>
        private void Property_Changed()
        {
            if (BackImage == null || DarkBruesh == null || BrightBruesh == null)
            {
                return;
            }
            // The image source's ToString must yield a URI that GetResourceStream can resolve as
            // an application resource.
            stream = Application.GetResourceStream(new Uri(BackImage.ToString(), UriKind.RelativeOrAbsolute)).Stream;
            ChangeImageColor.ChangeImage(stream, IsBright ? BrightBruesh.Color : DarkBruesh.Color, img);
        }
    }
}
