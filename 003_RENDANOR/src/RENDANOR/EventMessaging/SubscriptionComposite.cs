namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Defines a publication composite.
    /// </summary>
    public class PublicationComposite : IPublicationDetails
    {
        /// <summary>
        /// Add a publication to the collection of publications.
        /// </summary>
        /// <param name="publication">Defines the publication to add.</param>
        public void Add ( IPublicationDetails publication )
        {
            // Order matters: SubscriptionComposite tests its i-th subscription against the i-th
            // publication.
            publications.Add ( publication );
        }

        /// <summary>
        /// Gets or sets the publications.
        /// </summary>
        public System.Collections.Generic.List<IPublicationDetails> publications { get; } = new System.Collections.Generic.List<IPublicationDetails>();
    }

    /// <summary>
    /// Defines a subscription aggregat, that can be used to aggregate
    /// subscriptions to subscribe on multiple messages.
    /// </summary>
    public class SubscriptionAggregat : ISubscription
    {
        /// <summary>
        /// Gets the collection of subscriptions.
        /// </summary>
        public System.Collections.Generic.List<ISubscription> subscriptions { get; }

        /// <summary>
        /// Guards Add and SubscriptionMatches. Access through the subscriptions property is not
        /// covered.
        /// </summary>
        private readonly object syncLock = new object();

        /// <summary>
        /// Initializes the default constructor.
        /// </summary>
        public SubscriptionAggregat()
        {
            subscriptions = new System.Collections.Generic.List<ISubscription>();
        }

        /// <summary>
        /// Add a subscription to the collection of subscriptions.
        /// </summary>
        /// <param name="subscription">Defines the subscription to add.</param>
        public void Add ( ISubscription subscription )
        {
            lock ( syncLock )
            {
                subscriptions.Add ( subscription );
            }
        }

        /// <summary>
        /// Returns a value determining, whether the subscription matches on the publication details.
        /// </summary>
        /// <param name="publicationDetails">Defines the publication details.</param>
        public bool SubscriptionMatches ( IPublicationDetails publicationDetails )
        {
            // Matches if any contained subscription matches, stopping at the first hit, and an
            // empty aggregate never matches. For example, with A false and B true the result is
            // true and B is the last one tested.
            lock ( syncLock )
            {
                bool match = false;

                foreach ( var subscription in subscriptions )
                {
                    match = subscription.SubscriptionMatches ( publicationDetails );

                    if ( match )
                    {
                        break;
                    }
                }

                return match;
            }
        }
    }

    /// <summary>
    /// Defines a composite pattern of subscriptions.
    /// </summary>
    public class SubscriptionComposite : ISubscription
    {
        private System.Collections.Generic.List<ISubscription> subscriptions = new System.Collections.Generic.List<ISubscription> ();

        /// <summary>
        /// Adds a subscription to the collection of subscriptions.
        /// </summary>
        public void Add ( ISubscription subscription )
        {
            subscriptions.Add ( subscription );
        }

        /// <summary>
        /// Determines whether a subscription matches on a publication.
        /// </summary>
        public bool SubscriptionMatches ( IPublicationDetails publicationDetails )
        {
            // Only a PublicationComposite can match. Any other publication details yield false.
            var musicPublication = publicationDetails as PublicationComposite;

            if(musicPublication != null)
            {
                // Matches only if every subscription matches by position, stopping at the first
                // mismatch. For example, [A, B] against [a, b] needs A to match a and B to match
                // b, and an empty composite yields false.
                int index = 0;
                bool match = false;
                foreach(var subscription in subscriptions)
                {
                    // A publication with fewer entries than subscriptions does not match.
                    if ( index >= musicPublication.publications.Count )
                    {
                        match = false;
                        break;
                    }

                    match = subscription.SubscriptionMatches ( musicPublication.publications[index] );
                    index++;

                    if(!match)
                    {
                        break;
                    }
                }

                return match;
            }

            return false;
        }
    }
}
