/*
 * Records, for tests, whether an InteractionRequest was raised and the title and content of its
 * notification. Each raise overwrites Title and Content, and RequestRaised stays true once set.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class InteractionRequestTestHelper<T> where T : Notification
    {
        public InteractionRequestTestHelper(InteractionRequest<T> request)
        {
            request.Raised += (s, e) =>
                              {
                                  RequestRaised = true;
                                  Title = e.Context.Title;
                                  Content = e.Context.Content;
                              };
        }

        public bool RequestRaised { get; private set; }

        public string Title { get; private set; }

        public object Content { get; private set; }
    }
}
