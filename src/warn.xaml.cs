/*
 * Shows a warning window that loads a packaged image into note_image when built, can be dragged
 * with the left mouse button, and closes on either button click or a call to close().
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace dortaRio
{
    /// <summary>
    /// warn.xaml 的交互逻辑
    /// </summary>
    public partial class warn : Window
    {
        public warn()
        {
            InitializeComponent();
            String imageUri = "pack://application:,,,/dortaRio;component/Properties/../断开状态.png";
                                
            note_image.Source = new BitmapImage(new Uri(imageUri, UriKind.RelativeOrAbsolute));
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so the
            // button state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        public void close()
        {
            this.Close();
        }
        private void bt_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void note_button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
