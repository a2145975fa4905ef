/*
 * Finds WPF windows by type in Application.Current.Windows and shows, hides, closes or pins the
 * first match of each type. Show and Close create a new instance through reflection when none is
 * open, whereas Hide and TopMost do nothing then.
 */
using System.Linq;
using System.Windows;


namespace swiss.norrivio.swissqrcodereader.Managers
{
   
    public static class WindowManager
    {
        public static void Show<T>(object? viewModell=null) where T : Window
        {
            // Reuses the first open window of type T; otherwise a new T is built by reflection,
            // with the view model passed as its constructor argument.
            var window = Application.Current.Windows.OfType<T>().FirstOrDefault() ??
                (Window)System.Activator.CreateInstance(typeof(T), viewModell); 
            window.Show();
        }

        public static void Hide<T>() where T : Window
        {
            // When no window of type T is open, there is nothing to hide.
            var window = Application.Current.Windows.OfType<T>().FirstOrDefault();
            if (window != null)
            {
                window.Hide();
            }
        }

        public static void Close<T>() where T : Window
        {
            // When no T is open, a new T is created here and closed straight away without being
            // shown.
            var window = Application.Current.Windows.OfType<T>().FirstOrDefault() ??
                (Window)System.Activator.CreateInstance(typeof(T)); 
            window.Close();
        }

        public static void TopMost<T>(bool value) where T : Window
        {
            var window = Application.Current.Windows.OfType<T>().FirstOrDefault();
            if (window != null)
            {
                window.Topmost = value;
            }
        }

        /// <summary>
        /// True when at least one window of type T is open, shown or hidden.
        /// </summary>
        public static bool IstFensterGeoffnet<T>() where T : Window
        {
            return Application.Current.Windows.OfType<T>().Any();
        }
    }
}
