namespace Selsatia.Sollemex.Universal.Infrastructure
{
    /// <summary>
    /// Fixed names used to find the assistant's steps and views during navigation.
    /// </summary>
    public static class AssistantNames
    {
        /// <summary>
        /// Names of the steps' view models; a navigation request only matches when these strings
        /// match the registered names exactly.
        /// </summary>
        public static class Steps
        {
            /// <summary>
            /// Gets the view model name for the assistant's buildings view
            /// </summary>
            public static string Buildings
            {
                // Step names equal the member names except Scenes, so this value cannot be derived
                // from the member name.
                get { return "Buildings"; }
            }

            /// <summary>
            /// Gets the view model name for the assistant's central device
            /// </summary>
            public static string CentralDevice
            {
                get { return "CentralDevice"; }
            }

            /// <summary>
            /// Gets the view model name for the assistant's components and consumers view
            /// </summary>
            public static string ConsumerAndComponents
            {
                get { return "ConsumerAndComponents"; }
            }

            /// <summary>
            /// Gets the view model name for the assistant's scene configuration step
            /// </summary>
            public static string SceneConfiguration
            {
                get { return "SceneConfiguration"; }
            }

            /// <summary>
            /// Gets the view model name for the assistant's component and consumer configuration view 
            /// </summary>
            public static string Configuration
            {
                get { return "Configuration"; }
            }

            /// <summary>
            /// Gets the view model name for the assitant's consumer group configuration view 
            /// </summary>
            public static string ConsumerGroups
            {
                // Registrations and lookups must use the same name.
                get => "ConsumerGroups";
            }

            /// <summary>
            /// Gets the view model name for the assitant's scene configuration
            /// </summary>
            public static string Scenes
            {
                // Unlike every other step name, this one is all lower case, and string comparison
                // may be case-sensitive.
                get => "scenes";
            }

            /// <summary>
            /// Gets the view model name for the assistant's timer step
            /// </summary>
            public static string Timer
            {
                get { return "Timer"; }
            }

            /// <summary>
            /// Gets the view model name for the assistant's user view
            /// </summary>
            public static string User
            {
                get { return "User"; }
            }
        }

        /// <summary>
        /// Names of the registered views, which differ from the step names, for example Buildings
        /// maps to "AssistantBuildingView".
        /// </summary>
        public static class Views
        {
            /// <summary>
            /// Gets the view name for the assistant's buildings view
            /// </summary>
            public static string Building
            {
                // Singular, while the matching step name is plural.
                get { return "AssistantBuildingView"; }
            }

            /// <summary>
            /// Gets the view name for the assistant's central device view
            /// </summary>
            public static string Devices
            {
                // Plural, while the member for the step is CentralDevice.
                get { return "AssistantCentralDevicesView"; }
            }

            /// <summary>
            /// Gets the view name for the assistant's consumer and component view
            /// </summary>
            public static string ComponentsAndConsumer
            {
                // Uses "ComponentAndConsumer", while the step reads "ConsumerAndComponents".
                get { return "AssistantComponentAndConsumerView"; }
            }

            /// <summary>
            /// Gets the view name for the assistant's scene configuration view
            /// </summary>
            public static string SceneConfiguration
            {
                get { return "AssistantSceneConfigurationView"; }
            }

            /// <summary>
            /// Gets the view name for the assistant's configuration view
            /// </summary>
            public static string ComponentsAndConsumerConfiguration
            {
                // The member is named ComponentsAndConsumerConfiguration, but the value is simply
                // "AssistantConfigurationView".
                get { return "AssistantConfigurationView"; }
            }

            /// <summary>
            /// Gets the view name for the assistant's user view
            /// </summary>
            public static string User
            {
                get { return "AssistantUserView"; }
            }

            /// <summary>
            /// Gets the view name for the assistant's completion view
            /// </summary>
            public static string Completion
            {
                // No step in Steps has a matching name.
                get { return "AssistantCompletionView"; }
            }

            /// <summary>
            /// Gets the view name for the building details navigation header view
            /// </summary>
            public static string AssistantBuildingDetailsHeaderView
            {
                // The member name and value are the same, so renaming the member affects lookups
                // that use the literal.
                get => "AssistantBuildingDetailsHeaderView";
            }

            /// <summary>
            /// Gets the view name for the device details navigation header view
            /// </summary>
            public static string AssistantDeviceDetailsHeaderView
            {
                get => "AssistantDeviceDetailsHeaderView";
            }

            /// <summary>
            /// Gets the view name for the navigation header view
            /// </summary>
            public static string AssistantDetailsHeaderView
            {
                // This header has no entity prefix, unlike the building and device headers.
                get => "AssistantDetailsHeaderView";
            }

            /// <summary>
            /// Gets the view name for the sidebar hint view
            /// </summary>
            public static string AssistantSidebarHint
            {
                // Unlike the other view names, this one has no "View" suffix.
                get => "AssistantSidebarHint";
            }
        }
    }
}
