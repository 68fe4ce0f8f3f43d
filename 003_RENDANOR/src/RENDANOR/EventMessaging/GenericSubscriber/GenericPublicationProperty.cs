/*
 * Carries one value of type T as publication details, which GenericSubscriptionProperty of the
 * same T compares against.
 */
#nullable disable
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class GenericPublicationProperty<T> : IPublicationDetails
  {
    public T publicationProperty { get; }

    public GenericPublicationProperty(T publicationProperty) => this.publicationProperty = publicationProperty;
  }
}
