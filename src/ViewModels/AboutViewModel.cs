/*
 * Backs the about page: a fixed title, the version of the assembly holding this type for display,
 * and a command that opens the Facebook page through the platform.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Abfahrtsmonitor.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public const string FacebookUrl = "https://www.facebook.com/Abfahrtsmonitor";

        public AboutViewModel()
        {
            Title = "Über";
            OpenWebCommand = new Command(() => Device.OpenUri(new Uri(FacebookUrl)));
        }

        public string Version => GetType().Assembly.GetName().Version.ToString();

        public ICommand OpenWebCommand { get; }
    }
}
