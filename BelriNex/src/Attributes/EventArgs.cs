using System;

namespace BelriNex.Attributes
{
    /// <summary>
    /// Carries the id of the tapped item.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
        public string Id { get; set; }
    }

    /// <summary>
    /// Carries the tapped item's id and the id of the item containing it.
    /// </summary>
    public class ParentNavigationEventArgs : NavigationEventArgs
    {
        public string ParentId { get; set; }
    }

    public class DialogEventArgs : EventArgs
    {
        public bool PositiveButtonClicked { get; set; }
    }

    public enum LegalTypes
    {
        TosType,
        PrivacyType,
        ImprintType
    }
}
