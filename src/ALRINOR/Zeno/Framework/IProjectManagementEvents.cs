namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IProjectManagementEvents
    /// </summary>
    public interface IProjectManagementEvents
    {
        /// <summary>
        /// Occurs when [on project moved].
        /// </summary>
        event ProjectManagementEvents.OnProjectMovedEventHandler OnProjectMoved;
        /// <summary>
        /// Occurs when [on project created].
        /// </summary>
        event ProjectManagementEvents.OnProjectCreatedEventHandler OnProjectCreated;
        /// <summary>
        /// Occurs when [on project deleted].
        /// </summary>
        event ProjectManagementEvents.OnProjectDeletedEventHandler OnProjectDeleted;
    }
}
