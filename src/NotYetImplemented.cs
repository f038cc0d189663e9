/*
 * Shows a fixed alert for features that are not available yet, either directly through Show or as
 * a bindable command; ShowCommand returns a new MvxCommand on each read.
 */
using System;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Utils;

// avoid XamariniOS Linker 23 error:  https://bugzilla.xamarin.com/show_bug.cgi?id=9309
namespace Semesterplaner.Core
{
	// http://developer.xamarin.com/guides/cross-platform/data_binding/propertybinder/
	public static class NotYetImplemented
	{
		public static ICommand ShowCommand
		{
			get { return new MvxCommand(Show); }
		}
		
		public static void Show()
		{
			UserInteractionUtils.Alert("Beta Version", "Diese Funktion steht noch nicht zur Verfügung.");
		}		
	}
}
