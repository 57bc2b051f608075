using BelriNex.Models;
using BelriNex.Resx;

namespace BelriNex.Attributes
{
    /// <summary>
    /// Texts (from AppResources, in the current UI culture) and icon-font glyphs of the states and
    /// assignment types.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the street's state change button: start, finish, or finished.
        /// </summary>
        public static string GetDescription(this StreetState state) =>
            AppResources.ResourceManager.GetString("StreetState" + state);

        public static string GetDescription(this AssignmentType type) =>
            AppResources.ResourceManager.GetString("AssignmentType" + type);

        /// <summary>
        /// Marker for None, three dots for InProgress, check for Completed.
        /// </summary>
        public static string GetIcon(this StreetState state) =>
            state == StreetState.Completed ? "\uE908" : state == StreetState.InProgress ? "\uE90B" : "\uE902";

        /// <summary>
        /// Marker for None, no marker for NotMet, check for Completed.
        /// </summary>
        public static string GetIcon(this VisitState state) =>
            state == VisitState.Completed ? "\uE908" : state == VisitState.NotMet ? "\uE901" : "\uE902";
    }
}
