/*
 * Saves and restores a WPF window's size, position, maximized state and display in registry values
 * keyed by a setting type plus the window's Name. Every getter rereads the registry. If the stored
 * number is missing, unparsable, zero or negative, or larger than the chosen screen's working
 * area, the getter returns the window's own current value instead. Left and Top are stored
 * relative to the screen, and RealLeft and RealTop convert them to desktop coordinates using
 * screen.Bounds. AutoSet applies the stored values and hooks Loaded to apply the maximized state;
 * SaveAll captures the current screen and geometry.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace AlvaFen.Utils {
    public class DisplayHelper {
        /// <summary>
        /// Its Name is part of every registry key, so windows sharing a Name share their settings.
        /// </summary>
        protected Window windowapp;

        #region values from registry
        private bool _maximized;
        private double _savedheight;
        private double _savedleft;
        private double _savedtop;
        /// <summary>
        /// When true, AutoSet only centres and sizes the window, and SaveAll writes nothing.
        /// </summary>
        public bool IgnoreSetting;
        private double _savedwidth;
        /// <summary>
        /// The screen used to validate the stored values and to offset them into desktop
        /// coordinates; SaveAll replaces it with the screen that currently holds the window.
        /// </summary>
        protected Screen screen;
        #endregion

        protected WindowInteropHelper winIntHelper;

        public DisplayHelper(Window windowApp) {

            windowapp = windowApp;

            winIntHelper = new WindowInteropHelper(windowapp);

            // DisplayDeviceName reads a key built from windowapp.Name, so windowapp must be
            // assigned before this line. If no stored name matches a connected display, the
            // primary screen is used.
            screen = Screen.AllScreens.Where(x => x.DeviceName.Equals(DisplayDeviceName)).FirstOrDefault();

            if (screen == null)
                screen = Screen.PrimaryScreen;
        }

        public WindowState Maximized {
            get {
                // TryParse leaves false on a missing or unparsable value, so the window restores
                // as Normal.
                bool.TryParse(LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.WindowMaximized + windowapp.Name), out _maximized);

                if (_maximized == false)
                    return WindowState.Normal;
                else
                    return WindowState.Maximized;
            }
            set {
                // Any state other than Maximized, including Minimized, is stored as false.
                _maximized = (value == WindowState.Maximized);

                LocalContent.GetRegistryHelper().WriteKeyValue(RegistryHelper.RegistryKeyType.WindowMaximized + windowapp.Name, _maximized.ToString());
            }
        }

        public double Width {
            get {
                // A failed parse yields 0, which takes the fallback branch. For example, a stored
                // 2500 on a working area 1920 wide returns the window's current Width.
                double.TryParse(LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.WindowWidth + windowapp.Name), out _savedwidth);

                if (_savedwidth > screen.WorkingArea.Width || _savedwidth <= 0)
                    return windowapp.Width;
                else
                    return _savedwidth;
            }
            set {
                _savedwidth = value;
                LocalContent.GetRegistryHelper().WriteKeyValue(RegistryHelper.RegistryKeyType.WindowWidth + windowapp.Name, _savedwidth.ToString());
            }
        }

        public double Height {
            get {
                double.TryParse(LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.WindowHeight + windowapp.Name), out _savedheight);

                if (_savedheight > screen.WorkingArea.Height || _savedheight <= 0)
                    return windowapp.Height;
                else
                    return _savedheight;
            }
            set {
                _savedheight = value;
                LocalContent.GetRegistryHelper().WriteKeyValue(RegistryHelper.RegistryKeyType.WindowHeight + windowapp.Name, _savedheight.ToString());
            }
        }

        public double Top {
            get {
                double.TryParse(LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.WindowTop + windowapp.Name), out _savedtop);

                // A stored Top below the working area is replaced by a centred value. For example,
                // with a working height of 1040, a window height of 400 and window.Top of 100,
                // this gives (1040-400)/2+100 = 420.
                if (_savedtop > screen.WorkingArea.Height)
                    return (screen.WorkingArea.Height - windowapp.Height) / 2 + windowapp.Top;
                else if (_savedtop <= 0)
                    return windowapp.Top;
                else
                    return _savedtop;
            }
            set {
                _savedtop = value;
                LocalContent.GetRegistryHelper().WriteKeyValue(RegistryHelper.RegistryKeyType.WindowTop + windowapp.Name, _savedtop.ToString());
            }
        }

        public double Left {
            get {
                double.TryParse(LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.WindowLeft + windowapp.Name), out _savedleft);

                if (_savedleft > screen.WorkingArea.Width)
                    return (screen.WorkingArea.Width - windowapp.Width) / 2 + windowapp.Left;
                else if (_savedleft <= 0)
                    return windowapp.Left;
                else return _savedleft;
            }
            set {
                _savedleft = value;
                LocalContent.GetRegistryHelper().WriteKeyValue(RegistryHelper.RegistryKeyType.WindowLeft + windowapp.Name, _savedleft.ToString());
            }
        }

        public string DisplayDeviceName {
            get {
                return LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.DisplayDeviceName + windowapp.Name);
            }
            set {
                LocalContent.GetRegistryHelper().WriteKeyValue(RegistryHelper.RegistryKeyType.DisplayDeviceName + windowapp.Name, value);
            }
        }

        /// <summary>
        /// Converts the screen-relative Left to a desktop coordinate. For example, a screen with
        /// Bounds.Left 1920 and a stored Left of 100 gives 2020; the setter subtracts 1920 and
        /// stores 100.
        /// </summary>
        public double RealLeft {
            get {
                return Left + screen.Bounds.Left;
            }
            set {
                Left = (value - screen.Bounds.Left);
            }
        }

        public double RealTop {
            get {
                return Top + screen.Bounds.Top;
            }
            set {
                Top = (value - screen.Bounds.Top);
            }
        }

        /// <summary>
        /// Restores the maximized state only after the window has loaded.
        /// </summary>
        private void windowapp_Loaded(object sender, RoutedEventArgs e) {
            windowapp.WindowState = Maximized;
        }

        /// <summary>
        /// Add this to loaded event
        /// </summary>
        public void AutoSet() {
            // Removing the handler before adding it keeps repeated AutoSet calls from attaching it
            // twice.
            windowapp.Loaded -= windowapp_Loaded;
            windowapp.Loaded += windowapp_Loaded;

            windowapp.WindowStartupLocation = WindowStartupLocation.Manual;

            // && binds tighter than ||, so the window is centred when both Left and Top are NaN,
            // or whenever IgnoreSetting is set. Height and Width are applied in either case.
            if (double.IsNaN(Left) && double.IsNaN(Top) || IgnoreSetting == true) {
                windowapp.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            } else {
                windowapp.Left = RealLeft;
                windowapp.Top = RealTop;
            }

            windowapp.Height = Height;
            windowapp.Width = Width;
        }

        /// <summary>
        /// Add to deactivate window event
        /// </summary>
        public void SaveAll() {
            if (IgnoreSetting == true)
                return;

            var helper = new WindowInteropHelper(windowapp);

            // The screen must be refreshed before RealTop and RealLeft are set, because their
            // setters subtract this screen's bounds.
            screen = Screen.FromHandle(helper.Handle);

            DisplayDeviceName = screen.DeviceName;

            RealTop = windowapp.Top;
            RealLeft = windowapp.Left;

            Height = windowapp.Height;

            Width = windowapp.Width;

            Maximized = windowapp.WindowState;
        }

        /// <summary>
        /// Centres a box of the given size within the working area of the current screen, which may
        /// differ from the window's own size.
        /// </summary>
        public virtual void CenterOnCurrentDisplay(double width, double height) {
            windowapp.Left = (screen.WorkingArea.Width - width) / 2 + screen.WorkingArea.Left;
            windowapp.Top = (screen.WorkingArea.Height - height) / 2 + screen.WorkingArea.Top;
        }

        public WindowInteropHelper GeWindowsHandle(Window window) {
            var windowInteropHelper = new WindowInteropHelper(window);

            return windowInteropHelper;
        }
    }

    /// <summary>
    /// Uses the screen that currently holds the window rather than the stored display name.
    /// </summary>
    public class DisplayHelperWHandle : DisplayHelper {
        #region Class that take only screen handle and window handle

        public DisplayHelperWHandle(Window window)
            : base(window) {
            // Replaces the screen that the base constructor chose from the stored device name.
            screen = Screen.FromHandle(GeWindowsHandle(window).Handle);
            windowapp = window;
        }

        #endregion
    }
}
