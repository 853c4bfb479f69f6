namespace GameSparks.Platforms
{
    /// <summary>
    /// Interface for a Timer that can be controlled from somewhere outside the Platform using the @NativeAvailable attribute
    /// </summary>
    public interface IControlledTimer : IGameSparksTimer
    {
        /// <summary>
        /// On each call to this method ALL the timeouts that have passed since the previous call will be triggered
        /// </summary>
        /// <param name="ticks">The milliseconds that have passed since the beginning of "time"</param>
        void Update(long ticks);
    }
}
