using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;

namespace MesSyStreaming.TestStandInterface
{
}
