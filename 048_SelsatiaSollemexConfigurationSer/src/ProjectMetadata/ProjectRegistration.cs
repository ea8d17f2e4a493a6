/*
 * Listens on a websocket for project change notifications and turns them into NewProject,
 * UpdateProject and DeleteProject events. The factory splits each message into service change
 * events. Add and update events are resolved to a full project through the metadata service, while
 * delete events carry only the id. The socket opens in Start and closes when the shutdown event is
 * published; close and error notifications are only logged.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Prism.Events;
using WebSocket4Net;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ProjectMetadata
{
    internal class ProjectRegistration : IProjectRegistration, IStartable // Hack for directly activating sub service clients on start
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectRegistration));

        private readonly IServiceChangeEventFactory factory;
        private readonly IMetadataConfigurationServiceManager metadataService;
        private readonly IWebSocketFactory webSocketFactory;
        private IWebSocket webSocket;

        public ProjectRegistration(IServiceChangeEventFactory factory, IMetadataConfigurationServiceManager metadataService, IEventAggregator eventAggregator, IWebSocketFactory webSocketFactory)
        {
            this.factory = factory;
            this.metadataService = metadataService;
            this.webSocketFactory = webSocketFactory;

            // If the aggregator or the returned event is null, no shutdown subscription is made,
            // and this class then never closes the socket.
            eventAggregator?.GetEvent<GptShutdownEvent>()
                ?.Subscribe(args => ShutDownListener());
        }

        public event EventHandler<NewProjectEventArgs> NewProjectEvent;

        public event EventHandler<UpdatedProjectEventArgs> UpdateProjectEvent;

        public event EventHandler<DeletedProjectEventArgs> DeleteProjectEvent;

        /// <summary>
        /// Autofac calls this through IStartable when the container is built, so the socket opens
        /// without any consumer resolving this service.
        /// </summary>
        public void Start()
        {
            Connect();
        }

        public void Connect()
        {
            // Each call replaces the stored socket, so ShutDownListener closes only the latest
            // one; the handlers are attached before Open so that no early message or error is
            // missed.
            webSocket = webSocketFactory.Create();
            webSocket.MessageReceived += WebSocket_MessageReceived;
            webSocket.Error += WebSocket_Error;
            webSocket.Closed += WebSocket_Closed;
            webSocket.Open();
        }

        protected virtual void OnNewProjectEvent(NewProjectEventArgs e)
        {
            NewProjectEvent?.Invoke(this, e);
        }

        protected virtual void OnDeletedProjectEvent(DeletedProjectEventArgs e)
        {
            DeleteProjectEvent?.Invoke(this, e);
        }

        protected virtual void OnUpdatedProjectEvent(UpdatedProjectEventArgs e)
        {
            UpdateProjectEvent?.Invoke(this, e);
        }

        private void ShutDownListener()
        {
            webSocket?.Close();
        }

        private void WebSocket_Closed(object sender, EventArgs e)
        {
            // The close is only logged and nothing here reopens the socket, so no further project
            // events arrive until Connect is called again.
            Log.Warn(e);
        }

        private void WebSocket_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
        {
            Log.Error(e);
        }

        private void WebSocket_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            // Events are handled in the order the factory returns them and are raised
            // synchronously on the thread that delivers the message; any other event type is
            // ignored.
            foreach (var serviceEvent in factory.Create(e.Message))
            {
                if (serviceEvent is Interfaces.ServiceEventHandling.IServiceChangeAddEvent addEvent)
                {
                    var project = metadataService.Get(addEvent.ServiceObjectId?.Id);

                    // A project with no Id is skipped, so subscribers never get a project whose Id
                    // is null.
                    if (project.Id == null)
                    {
                        continue;
                    }

                    OnNewProjectEvent(new NewProjectEventArgs
                                      {
                                          Project = project
                                      });
                }
                else if (serviceEvent is Interfaces.ServiceEventHandling.IServiceChangeDeleteEvent deletedEvent)
                {
                    // A delete needs no lookup: only the id is forwarded, and an event with no id
                    // is skipped.
                    if (deletedEvent.ServiceObjectId?.Id == null)
                    {
                        continue;
                    }

                    OnDeletedProjectEvent(new DeletedProjectEventArgs
                                          {
                                              ProjectId = deletedEvent.ServiceObjectId?.Id
                                          });
                }
                else if (serviceEvent is IServiceChangeUpdateEvent updateEvent)
                {
                    var project = metadataService.Get(updateEvent.ServiceObjectId?.Id);

                    // Same rule as for added projects: a project with no Id raises no event.
                    if (project.Id != null)
                    {
                        OnUpdatedProjectEvent(new UpdatedProjectEventArgs
                                              {
                                                  Project = project
                                              });
                    }
                }
            }
        }
    }

    /// <summary>
    /// A thin adapter over the WebSocket4Net client whose event add and remove accessors go
    /// straight to the inner socket, so handlers attached through the wrapper run on the library's
    /// own events and can be removed the same way.
    /// </summary>
    internal class WebSocketWrapper : IWebSocket
    {
        private readonly WebSocket socket;

        public WebSocketWrapper(string uri, List<KeyValuePair<string, string>> customHeaderItems)
        {
            this.socket = new WebSocket(uri, string.Empty, customHeaderItems: customHeaderItems);
        }

        public event EventHandler Closed
        {
            add => socket.Closed += value;
            remove => socket.Closed -= value;
        }

        public event EventHandler<SuperSocket.ClientEngine.ErrorEventArgs> Error
        {
            add => socket.Error += value;
            remove => socket.Error -= value;
        }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add => socket.MessageReceived += value;
            remove => socket.MessageReceived -= value;
        }

        public void Open()
        {
            socket.Open();
        }

        public void Close()
        {
            socket.Close();
        }
    }
}
