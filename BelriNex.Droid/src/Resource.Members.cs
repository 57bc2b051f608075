// The Resource members Resource.Designer.cs lacks: the Styleable arrays its static constructor fills, and the
// notification icon (Resources/drawable/notification_icon.png).
namespace BelriNex.Droid
{
    public partial class Resource
    {
        public partial class Styleable
        {
            /// <summary>
            /// Declared as plain static fields, not readonly, so each is null until assigned and
            /// can be replaced at run time; the single declaration gives every name the type int[].
            /// Being inside the partial Styleable, they join the generated half's members, and a
            /// name declared in both halves would not compile.
            /// </summary>
            public static int[] ActionBar, ActionBarLayout, ActionMenuItemView, ActionMenuView, ActionMode, ActivityChooserView,
                AlertDialog, AnimatedStateListDrawableCompat, AnimatedStateListDrawableItem, AnimatedStateListDrawableTransition,
                AppBarLayout, AppBarLayoutStates, AppBarLayout_Layout, AppCompatImageView, AppCompatSeekBar, AppCompatTextHelper,
                AppCompatTextView, AppCompatTheme, BottomAppBar, BottomNavigationView, BottomSheetBehavior_Layout,
                ButtonBarLayout, CardView, Chip, ChipGroup, CollapsingToolbarLayout, CollapsingToolbarLayout_Layout,
                ColorStateListItem, CompoundButton, CoordinatorLayout, CoordinatorLayout_Layout, DesignTheme, DrawerArrowToggle,
                FloatingActionButton, FloatingActionButton_Behavior_Layout, FlowLayout, FontFamily, FontFamilyFont,
                ForegroundLinearLayout, Fragment, FragmentContainerView, GradientColor, GradientColorItem,
                ItemsViewRendererTheme, LinearLayoutCompat, LinearLayoutCompat_Layout, ListPopupWindow, LoadingImageView,
                MapAttrs, MaterialButton, MaterialCardView, MaterialComponentsTheme, MenuGroup, MenuItem, MenuView,
                NavigationView, PopupWindow, PopupWindowBackgroundState, ProgressWheel, RecycleListView, RecyclerView,
                ScrimInsetsFrameLayout, ScrollingViewBehavior_Layout, ScrollViewRendererTheme, SearchView, SignInButton,
                Snackbar, SnackbarLayout, Spinner, StateListDrawable, StateListDrawableItem, SwitchCompat, TabItem, TabLayout,
                TextAppearance, TextInputLayout, ThemeEnforcement, Toolbar, View, ViewBackgroundHelper, ViewStubCompat;
        }

        /// <summary>
        /// Drawable is not partial here, so no other half of Resource may declare a Drawable class
        /// as well. The id is a const, so code reading it gets the value compiled in and must be
        /// rebuilt when it changes.
        /// </summary>
        public class Drawable
        {
            // aapt resource value: 0x7f080000
            public const int notification_icon = 2131230720;
        }
    }
}
