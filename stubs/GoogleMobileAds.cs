/*
 * Stand-in for the Google Mobile Ads service (GoogleMobileAds.Api): the banner prints what happens
 * to it and keeps its state for the host; a loaded banner is on screen until hidden. The plug-in's
 * own enums and interfaces from src/GoogleMobileAds compile beside this file.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class BannerView
    {
        /// <summary>Host: none, shown, hidden or destroyed.</summary>
        public static string status = "none";
        private readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.position = position; }

        public void LoadAd(AdRequest request) => Report("loaded at " + position, "shown");
        public void Show() => Report("shown", "shown");
        public void Hide() => Report("hidden", "hidden");
        public void Destroy() => Report("destroyed", "destroyed");

        private static void Report(string what, string state)
        {
            status = state;
            Console.WriteLine("banner: " + what);
        }
    }
}
