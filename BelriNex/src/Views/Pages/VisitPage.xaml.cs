/*
 * Shows one tab per group of the app model as StreetsPage children and keeps the selected tab in
 * step with the model's current group in both directions. The constructor registers the page as an
 * observer with the provider and builds the tabs. NotifyAppModelChanged rebuilds the tabs when a
 * different model arrives, and NotifyGroupChanged moves the selection. When the user switches
 * tabs, OnCurrentPageChanged writes the new group into the model and notifies the observers, while
 * _isViewUpdateRunning keeps tab rebuilding from being treated as a user choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autofac;

using BelriNex.Models;
using BelriNex.Services;
using BelriNex.Utils;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitPage : TopTabbedPageDropDown, IAppModelObserver
    {
        /// <summary>
        /// Static, so every new VisitPage overwrites it with the provider resolved from the
        /// container.
        /// </summary>
        private static IAppModelProvider _appModelProvider;
        private AppModel _appModel;
        /// <summary>
        /// Set while CreateTabs rearranges the children, so the CurrentPage changes it causes are
        /// not written back into the model.
        /// </summary>
        private bool _isViewUpdateRunning = false;
        public VisitPage(AppModel model)
        {
            _appModelProvider = DependencyInjection.Container.Resolve<IAppModelProvider>();
            _appModel = model;
            InitializeComponent();
            _appModelProvider.Register(this);
            DrawView();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetCurrentTab();
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            GroupModel groupModel = (this.CurrentPage as StreetsPage)?.GetGroup();
            // Only a real change is passed on: if the model's group is A and the user selects tab
            // B, the model gets B and the observers are told, with this page as sender.
            if (_isViewUpdateRunning == false && groupModel != null && _appModel?.Group != null && _appModel.Group.Id != groupModel.Id)
            {
                _appModel.Group = groupModel;
                _appModelProvider.NotifyObserversGroupChanged(this, _appModel.Group.Id);
            }
        }

        private void DrawView()
        {
            CreateTabs();
        }

        private void SetCurrentTab()
        {
            if (_appModel?.Group == null)
            {
                return;
            }
            // Every child is cast to StreetsPage. If no tab matches the group id, FirstOrDefault
            // yields null and CurrentPage is set to that.
            this.CurrentPage = this.Children.FirstOrDefault(x =>
                                                            ((StreetsPage)x).GetGroup().Id == _appModel.Group.Id);
        }

        private void CreateTabs()
        {
            _isViewUpdateRunning = true;
            if (_appModel?.Groups != null && _appModel.Groups.Count > 0)
            {
                for (int j = 0; j < _appModel.Groups.Count; j++)
                {
                    var group = _appModel.Groups[j];
                    // Tabs are reused by position and only surplus groups get new pages: with 3
                    // tabs and 5 groups, tabs 0 to 2 are updated and 2 are added.
                    if (j < this.Children.Count)
                    {
                        var page = (StreetsPage)this.Children.ElementAt(j);
                        page.Title = group.Name;
                        page.SetGroup(group);
                    }
                    else
                    {
                        this.Children.Add(
                            new StreetsPage(group)
                            {
                                Title = group.Name
                            });
                    }
                }
            }
            if (this.Children.Count > 0)
            {
                this.CurrentPage = this.Children[0];
            }
            // Tabs beyond the group count are removed, so 5 tabs and 2 groups drop the last 3.
            // With no groups, the old tabs stay.
            if (_appModel?.Groups?.Count > 0)
            {
                foreach (var pageToRemove in this.Children.Skip(_appModel.Groups.Count).ToList())
                {
                    this.Children.Remove(pageToRemove);
                }
            }
            _isViewUpdateRunning = false;
            // This runs after the flag is cleared, so the selection change reaches
            // OnCurrentPageChanged, which finds the same group id and does nothing.
            SetCurrentTab();
        }

        public void NotifyAppModelChanged(AppModel appModel)
        {
            // Compared by reference, so passing the same model instance again does not rebuild the
            // tabs.
            if (_appModel != appModel)
            {
                _appModel = appModel;
                DrawView();
            }
        }

        public void NotifyGroupChanged(string groupId)
        {
            if (_appModel?.Group == null)
            {
                return;
            }

            if (groupId != _appModel.Group.Id)
            {
                // If groupId matches no group, Group becomes null and SetCurrentTab then returns
                // without changing the tab.
                _appModel.Group = _appModel.Groups.FirstOrDefault(x => x.Id == groupId);
                this.SetCurrentTab();
            }
        }
    }
}
