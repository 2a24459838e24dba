/*
 * Backs an about screen with bindable text and two commands. The constructor reads the app name,
 * version and build from the platform once, so these values do not refresh later. Every other
 * property is a fixed string set by its field initializer, and each label is paired with a link
 * property for the view to bind to. One command navigates back through Shell and the other opens a
 * link in the system launcher.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;

namespace FenroTo.ViewModel;

public partial class AboutViewModel : ObservableObject
{
    /// <summary>
    /// Assigning through the generated properties raises PropertyChanged, though no view is bound
    /// yet at this point.
    /// </summary>
    public AboutViewModel()
    {
        AppName = AppInfo.Current.Name;
        // For example, a VersionString of "1.2.0" and a BuildString of "15" give "1.2.0 (Build
        // 15)".
        Version = AppInfo.Current.VersionString + " (Build " + AppInfo.Current.BuildString + ")";
    }

    /// <summary>
    /// The toolkit generates a public AppName property with change notification from this field,
    /// and bindings must target that generated name. The class has to stay partial for this to
    /// compile.
    /// </summary>
    [ObservableProperty]
    string appName;

    [ObservableProperty]
    string version;

    /// <summary>
    /// Field initializers run before the constructor body and set the backing fields directly, so
    /// these values raise no change notification.
    /// </summary>
    [ObservableProperty]
    string elbevoAttributionUrl = "https://contributor.example/";

    [ObservableProperty]
    string creditsAuthor = "Alex Sample";

    [ObservableProperty]
    string creditsAuthorUrl = "https://author.example/";

    [ObservableProperty]
    string creditsThanks = "Jordan, Casey, Morgan (Pepper and Socks ᓚᘏᗢ)";

    [ObservableProperty]
    string attribution = "Data provided courtesy of Space Science and Engineering Center, University of Wisconsin-Madison.";

    [ObservableProperty]
    string attributionUrl = "http://www.zalbefen.wisc.edu";

    [ObservableProperty]
    string madisonLakesInfo = "Madison's Five Lakes";

    [ObservableProperty]
    string madisonLakesInfoUrl = "https://authenticwisconsin.com/madison_lakes_2.html";

    [ObservableProperty]
    string madisonUniversityLimnologyInfo = "University of Wisconsin Madison Limnology";

    [ObservableProperty]
    string madisonUniversityLimnologyInfoUrl = "https://limnology.wisc.edu/";

    [ObservableProperty]
    string disclaimer = "The images and data provided are not intended for operational or mission critical purposes. Every attempt has been made to provide these products in as near to real time as possible. However, there is no expressed or implied guarantee that the information will be either accurate or timely or fit for any particular purpose.";

    [ObservableProperty]
    string metobsApiInfo = "Chris M for help with trouble-shooting the API";

    [ObservableProperty]
    string metobsApiInfoUrl = "https://metobs.zalbefen.wisc.edu/api/";

    [ObservableProperty]
    string buoyWebApp = "Mendota Buoy Web App";

    [ObservableProperty]
    string buoyWebAppUrl = "https://metobs.zalbefen.wisc.edu/mendota/buoy/";

    [ObservableProperty]
    string galrazoTowerWebApp = "GALRAZO Tower Web App";

    [ObservableProperty]
    string galrazoTowerWebAppUrl = "https://metobs.zalbefen.wisc.edu/galrazo/tower/";

    [ObservableProperty]
    string lakeMendotaInfo = "Lake Mendota Facts";

    [ObservableProperty]
    string lakeMendotaInfoUrl = "https://apps.dnr.wi.gov/lakes/lakepages/LakeDetail.aspx?wbic=805400";

    [ObservableProperty]
    string lakeMendotaFiveThings = "Five Things You Might Not Know About Lake Mendota";

    [ObservableProperty]
    string lakeMendotaFiveThingsUrl = "https://uwalumni.com/news/bucky-list-five-things-you-might-not-know-about-lake-mendota/";

    [ObservableProperty]
    string lakeMendotaCanoes = "Lake Mendota Canoes";

    [ObservableProperty]
    string lakeMendotaCanoesUrl = "https://facts.net/human-activities/35-facts-about-lake-mendota-canoes/";

    [ObservableProperty]
    string standardLicenseInfo = "©2025 Alex Sample. All Rights Reserved. This app is provided free of charge and is free to use. It is not intended for commercial use. This application may not be reverse engineered or redistributed. The application accesses data that is freely available from the UW-Madison ZALBEFEN and GALRAZO. This application is not affiliated with or endorsed by the University of Wisconsin-Madison, ZALBEFEN, or GALRAZO.";

    /// <summary>
    /// Generated as CloseCommand. It depends on Shell.Current, so the page must be hosted inside a
    /// Shell.
    /// </summary>
    [RelayCommand]
    async Task Close() =>
        await Shell.Current.GoToAsync("..//");

    /// <summary>
    /// Generated as OpenWebsiteCommand. It opens only AttributionUrl, and the other link properties
    /// need their own commands or handlers to open.
    /// </summary>
    [RelayCommand]
    async Task OpenWebsite() =>
        await Launcher.OpenAsync(AttributionUrl);
}
