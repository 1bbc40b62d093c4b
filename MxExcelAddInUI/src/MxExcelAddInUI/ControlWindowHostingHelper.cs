using System.Windows;
using System.Windows.Controls;

namespace MxExcelAddInUI
{
    public static class ControlWindowHostingHelper
    {
        /// <summary>
        /// Shows the view as the Content of a new modal window, centred on the owner window when
        /// one is set, else on the screen. An IWindowHosting view sizes the window; any other view
        /// sizes it to its content. topmost keeps the window above the others. Returns whether the
        /// view closed it with DialogResult true.
        /// </summary>
        public static bool Center(string title, Control view, bool topmost = false)
        {
            var window = new Window
            {
                Title = title,
                Content = view,
                Topmost = topmost,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            if (MxSettingViewModel.OwnerWindow_ != null)
            {
                window.Owner = MxSettingViewModel.OwnerWindow_;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            var hosting = view as IWindowHosting;
            if (hosting != null)
            {
                window.Width = hosting.width();
                window.Height = hosting.height();
                window.ResizeMode = hosting.resizeModel();
            }
            else
            {
                window.SizeToContent = SizeToContent.WidthAndHeight;
            }
            return window.ShowDialog() == true;
        }
    }
}
