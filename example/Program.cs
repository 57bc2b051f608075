// The host's part, and no more: Android's launcher starts MainActivity, start-up settles, the screen is printed.
using Android.Content;
using BelriNex.Droid;
using Xamarin.Forms;

var context = Android.App.Application.Context;
context.StartActivity(new Intent(context, typeof(MainActivity)));
FormsHost.WaitIdle();
System.Console.WriteLine(FormsHost.Screen());
