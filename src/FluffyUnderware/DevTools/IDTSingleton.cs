namespace FluffyUnderware.DevTools
{
    /// <summary>
    /// Interface For singletons
    /// </summary>
    public interface IDTSingleton
    {
        /// <summary>
        /// Merges a doubly loaded singleton with the new instance
        /// </summary>
        /// <param name="newInstance">new instance</param>
        void MergeDoubleLoaded(IDTSingleton newInstance);
    }
}
