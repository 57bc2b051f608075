namespace BelriNex.Icons
{
    /// <summary>
    /// Code points of the Font Awesome glyphs the app uses.
    /// </summary>
    public enum FontAwesome
    {
        User = 0xf007
    }
}
