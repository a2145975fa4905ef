using System.Windows;

namespace swiss.norrivio.swissqrcodereader
{
    public partial class App : Application
    {
    }
}
