namespace BelriNex
{
    /// <summary>
    /// Glyphs of the Font Awesome regular style.
    /// </summary>
    public static class RegularIcons
    {
        public const string ShoppingCart = "\uf07a";
    }
}
