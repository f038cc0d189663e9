namespace Semesterplaner.Core.Services {

    /// <summary>
    /// Interface of the RemoteContentService. RemoteContent is content fetched from a website
    /// </summary>
    public interface IRemoteContentService {

        /// <summary>
        /// Get the title of a RemoteContent
        /// </summary>
        /// <param name="contentKey">The requested content of the remote</param>
        /// <returns>The title of the requested content</returns>
        string GetTitle(RemoteContentKey contentKey);

        /// <summary>
        /// Publish a RemoteContentMessage
        /// </summary>
        /// <param name="contentKey">The requested content of the remote</param>
        void RequestRemoteContentMessage(RemoteContentKey contentKey);
    }
}
