namespace Mirilix.Tab
{
    /// <summary>
    /// Enumerates bookmark types
    /// </summary>
    public enum BookmarkType
    {
        /// <summary>
        /// Drawing with it's root view
        /// </summary>
        DrawingRoot = 1,

        /// <summary>
        /// Saved layout
        /// </summary>
        Layout = 2,

        /// <summary>
        /// Combination of a Drawing and a saved layout
        /// </summary>
        DrawingLayout = 3,

        /// <summary>
        /// A snapshot view
        /// </summary>
        SnapshotView = 4,

        /// <summary>
        /// A URL
        /// </summary>
        Hyperlink = 5,

        /// <summary>
        /// A link to an other Revu file
        /// </summary>
        LinkToFile = 6,

        /// <summary>
        /// A link to a page in the same or in an other file
        /// </summary>
        JumpToPage = 7,
    }
}
