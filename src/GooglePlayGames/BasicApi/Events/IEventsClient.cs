namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interface for Events client.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetchs all the events.
        /// </summary>
        /// <param name="source">Where data should be fetch from: cache or network.</param>
        /// <param name="callback">The callback to be called when the operation is
        /// finished.</param>
        void FetchAllEvents(
            DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetchs the event.
        /// </summary>
        /// <param name="source">Where data should be fetch from: cache or network.</param>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">The callback to be called when the operation is
        /// finished.</param>
        void FetchEvent(
            DataSource source,
            string eventId,
            Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the event by the defined number of steps.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
