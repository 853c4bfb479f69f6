namespace GameSparks.Platforms
{
    /// <summary>
    /// Interface for a WebSocket that can be controlled from somewhere outside the Platform.
    /// </summary>
    public interface IControlledWebSocket : IGameSparksWebSocket
    {
        /// <summary>
        /// Calls the OnClose delegate immediately
        /// </summary>
        void TriggerOnClose();
        /// <summary>
        /// Calls the OnOpen delegate immediately
        /// </summary>
        void TriggerOnOpen();
        /// <summary>
        /// Calls the OnError delegate immediately with the given message
        /// </summary>
        /// <param name="message">the message to trigger with the error</param>
        void TriggerOnError(string message);
        /// <summary>
        /// Calls the OnMessage delegate imediately with the message
        /// </summary>
        /// <param name="message">the message to trigger with the message</param>
        void TriggerOnMessage(string message);
        /// <summary>
        /// Update this instance by reading _and_ sending waiting packets
        /// Because this can _send_, it should be called regularly, e.g. from main thread at a frequency of say 60 frames/second
        /// Returns true, if there is some work to do. When this returns false, you can switch off the Update until the next network request.
        /// </summary>
        /// <returns>true, if TryReceive returned true at least once</returns>
        bool Update();

        /// <summary>
        /// Returns a number that is a unique identifier for this instance of the IGameSparksWebSocket
        /// </summary>
        int SocketId { get; }
    }
}
