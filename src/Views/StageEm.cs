namespace UiPathCnv.Views
{
    /// <summary>
    /// Stage state.
    /// </summary>
    public enum StageEm
    {
        /// <summary>
        /// Stage has not started yet; Working and Done follow in that order.
        /// </summary>
        Inactive,
        Working,
        Done
    };
}
