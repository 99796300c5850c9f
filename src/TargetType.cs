namespace EvdaZa
{
    /// <summary>
    /// What a drop target shows while something is dragged over it.
    /// </summary>
    public enum TargetType
    {
        /// <summary>
        /// An insertion line between the items.
        /// </summary>
        Insert,

        /// <summary>
        /// A drop onto the item under the cursor.
        /// </summary>
        ShowContent,

        /// <summary>
        /// A hover mark on the item under the cursor, through its Tag.
        /// </summary>
        ShowHover
    }
}
