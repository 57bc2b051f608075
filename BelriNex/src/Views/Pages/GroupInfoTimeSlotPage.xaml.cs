/*
 * Builds a top-tabbed page with one group-info tab per member assignment of a group. The
 * constructor resolves a mapper from the container, maps the group into a view model used as
 * binding context, then builds tabs from that view model's assignments. A null group leaves the
 * binding context unset, so no tabs are created.
 */
using Autofac;
using AutoMapper;
using BelriNex.Models;
using BelriNex.Utils;
using BelriNex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNex.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupInfoTimeSlotPage : Naxam.Controls.Forms.TopTabbedPage
    {
        /// <summary>
        /// Static, so all instances share it and each constructor call replaces it.
        /// </summary>
        private static IMapper _mapper;
        private GroupModel _group;

        public GroupInfoTimeSlotPage(GroupModel group)
        {
            _mapper = DependencyInjection.Container.Resolve<IMapper>();

            _group = group;

            InitializeComponent();

            DrawView();
        }

        private void DrawView()
        {
            // Must run before CreateTabs, which returns early while the binding context is null.
            SetBindingContext();

            CreateTabs();
        }

        private void CreateTabs()
        {
            if (BindingContext == null)
            {
                return;
            }

            var viewModel = (GroupInfoTimeSlotViewModel)BindingContext;

            // A null or empty list is replaced on the view model itself by one assignment with a
            // blank time slot, so a mapped group always gets at least one tab.
            if (viewModel.MemberAssignments == null || viewModel.MemberAssignments.Count == 0)
            {
                viewModel.MemberAssignments = new System.Collections.Generic.List<MemberPeriodModel>()
                {
                    new MemberPeriodModel(){TimeSlot = new TimeSlotModel() }
                };
            }

            foreach (var memberAssignment in viewModel.MemberAssignments)
            {
                // Each tab is titled from its assignment's time slot.
                var infoView = new GroupInfoPage(memberAssignment)
                {
                    Title = memberAssignment.TimeSlot.GetFormattedTitle()
                };

                this.Children.Add(infoView);
            }
        }

        private void SetBindingContext()
        {
            if (_group == null)
            {
                return;
            }

            this.BindingContext = _mapper.Map<GroupModel, GroupInfoTimeSlotViewModel>(_group);
        }
    }
}
