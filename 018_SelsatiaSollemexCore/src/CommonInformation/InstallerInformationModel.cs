/*
 * Holds installer contact details that are stored in a shared binary file and kept in sync with
 * it. Construction writes this still-empty instance as the default file if none exists, watches
 * that file, then loads its contents. Each later file update reloads the properties and raises one
 * change notification for all properties through the dispatcher. SerializeObject writes the
 * current values back. The ISerializable members store each property under its own name and
 * tolerate missing entries on read.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.CommonInformation;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.CommonInformation
{
    [Serializable]
    public class InstallerInformationModel : BindableBase, IInstallerInformationModel, ISerializable
    {
        private readonly IInstallerInformationModelSerializer serializer;
        private readonly IDispatcher dispatcher;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(InstallerInformationModel));

        public InstallerInformationModel(IFileSystemWatcher fileSystemWatcher, IInstallerInformationModelSerializer serializer, IDispatcher dispatcher)
        {
            this.serializer = serializer;
            this.dispatcher = dispatcher;
            // Runs before any properties are loaded, so a missing file is created holding this
            // instance with every property null; an existing file is left unchanged.
            this.serializer.CreateDefaultFileAndDirectory(this);
            // ObserveFolder may return null, in which case later changes to the file are not
            // picked up.
            fileSystemWatcher
                .ObserveFolder(serializer.CommonInformationPath, serializer.FileName)
                ?.OnUpdateDo(OnChangedFileSystemWatcherXml);
            LoadFromFile();
        }

        /// <summary>
        /// Deserialization constructor used by BinaryFormatter. Each property is read separately,
        /// so an entry missing from the file leaves only that property null instead of failing the
        /// whole read. Instances built here have no serializer or dispatcher and serve only as a
        /// source for UpdateProperties.
        /// </summary>
        protected InstallerInformationModel(SerializationInfo info, StreamingContext context)
        {
            TrySetProperty(value => CompanyName = value, () => CompanyName, info);
            TrySetProperty(value => Name = value, () => Name, info);
            TrySetProperty(value => Address1 = value, () => Address1, info);
            TrySetProperty(value => Address2 = value, () => Address2, info);
            TrySetProperty(value => Address3 = value, () => Address3, info);
            TrySetProperty(value => TelephoneNumber = value, () => TelephoneNumber, info);
            TrySetProperty(value => FaxNumber = value, () => FaxNumber, info);
            TrySetProperty(value => MobileNumber = value, () => MobileNumber, info);
            TrySetProperty(value => Email = value, () => Email, info);
            TrySetProperty(value => WebAddress = value, () => WebAddress, info);
        }

        /// <summary>
        /// These auto-properties raise no change notification of their own; the reload path raises
        /// one for all properties at once.
        /// </summary>
        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        public string CompanyName { get; set; }

        public string Email { get; set; }

        public string FaxNumber { get; set; }

        public string MobileNumber { get; set; }

        public string Name { get; set; }

        public string TelephoneNumber { get; set; }

        public string WebAddress { get; set; }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The keys are the property names resolved from the expressions, matching those the
            // deserialization constructor reads. Renaming a property changes its key, and files
            // written before the rename then lose that value.
            info.AddValue(PropertyNameResolver.GetPropertyName(() => CompanyName), CompanyName);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => Name), Name);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => Address1), Address1);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => Address2), Address2);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => Address3), Address3);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => TelephoneNumber), TelephoneNumber);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => FaxNumber), FaxNumber);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => MobileNumber), MobileNumber);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => Email), Email);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => WebAddress), WebAddress);
        }

        public void SerializeObject()
        {
            serializer.SerializeObject(this);
        }

        private void LoadFromFile()
        {
            var tempInstallerInformationModel = serializer.Deserialize();
            UpdateProperties(tempInstallerInformationModel);
        }

        private void OnChangedFileSystemWatcherXml(string path)
        {
            LoadFromFile();
            // An empty property name tells bindings that every property changed; the notification
            // is raised through the dispatcher at normal priority.
            dispatcher.Action(() => base.RaisePropertyChanged(string.Empty), DispatcherPriority.Normal, true);
        }

        private void TrySetProperty<T>(Action<T> setProperty, Expression<Func<T>> getPropertyName, SerializationInfo info)
        {
            try
            {
                // A missing key or a value of another type throws. The catch logs the property
                // name and leaves the property unchanged.
                T value = (T)info.GetValue(getPropertyName.GetExpressionMemberName(), typeof(T));
                setProperty.Invoke(value);
            }
            catch (System.Exception)
            {
                Log.InfoFormat("unable to deserialize property '{0}' of InstallerInformationModel", getPropertyName.GetExpressionMemberName());
            }
        }

        private void UpdateProperties(InstallerInformationModel tempInstallerInformationModel)
        {
            // ReSharper disable PossibleNullReferenceException
            if (tempInstallerInformationModel != null)
            {
                Address1 = tempInstallerInformationModel.Address1;
                Address2 = tempInstallerInformationModel.Address2;
                Address3 = tempInstallerInformationModel.Address3;
                Email = tempInstallerInformationModel.Email;
                FaxNumber = tempInstallerInformationModel.FaxNumber;
                MobileNumber = tempInstallerInformationModel.MobileNumber;
                WebAddress = tempInstallerInformationModel.WebAddress;
                TelephoneNumber = tempInstallerInformationModel.TelephoneNumber;
                Name = tempInstallerInformationModel.Name;
                CompanyName = tempInstallerInformationModel.CompanyName;
            }

            // ReSharper restore PossibleNullReferenceException
        }
    }
}
