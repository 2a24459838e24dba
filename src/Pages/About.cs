/*
 * Page whose XAML bindings read from the view model passed to its constructor.
 */
using FenroTo.ViewModel;

namespace FenroTo.Pages;

public partial class About : ContentPage
{
	public About(AboutViewModel aboutViewModel)
	{
		InitializeComponent();
		// Bindings on the page resolve against this view model.
		BindingContext = aboutViewModel;
	}
}
