/*
 * Wraps one user-group dynamic model for binding and tracks whether the user returned by the
 * injected delegate belongs to the group's user associations. The constructor subscribes weakly to
 * the association collection, and the GroupName getter subscribes weakly to the model's EntityName
 * changes. Both kinds of notification arrive in ReceiveWeakEvent, which refreshes the user count,
 * the containment flag or the cached name. Renaming takes two steps: setting GroupName validates
 * and caches the text, then RenameCommand writes it to the model only if validation left no
 * errors. Validation errors are kept in ErrorsOnValidation and surface through the string indexer
 * as localized messages.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Sollemex.LegacyModule.Contracts.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Events;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LegacyModule.User.ViewModel
{
    public class GroupViewModel : DynamicViewModelBase, IGroupViewModel
    {
        private readonly IDynamicModel model;
        /// <summary>
        /// Delegate that yields the user whose membership is checked and whose association is
        /// created or deleted; when the delegate itself is null, ContainsUser stays false.
        /// </summary>
        private readonly Func<IDynamicModel> getUser;
        private readonly IAssociationModelCollectionSubSet associatedUserCollection;
        private bool containsUser;
        private string groupName;
        /// <summary>
        /// Caches for the model's Visible and Removable members; null means not read yet, and once
        /// read they are never refreshed.
        /// </summary>
        private bool? visible;
        private bool? removable;

        public GroupViewModel(IDynamicModel model, Func<IDynamicModel> getUser, IAssociationModelCollectionSubSet associatedUsers)
            : base(model)
        {
            associatedUserCollection = associatedUsers;
            // Weak listener, so the collection does not keep this view model alive; its change
            // notifications arrive in ReceiveWeakEvent.
            CollectionChangedEventManager.AddListener(associatedUserCollection, this);

            this.getUser = getUser;
            this.model = model;

            // Delete availability follows the model's Removable flag, whatever argument is passed.
            CanDelete = (ignore) => Removable;
            // Sets the initial ContainsUser before any collection change arrives.
            EvaluateContainment();
        }

        /// <summary>
        /// Declared with new, so it hides the base class event; only handlers attached through this
        /// type receive what OnRenameEvent raises.
        /// </summary>
        public new event EventHandler RenameEvent;

        public int UserCounter
        {
            get { return AssociatedUsers.Count; }
        }

        public string GroupName
        {
            get
            {
                // Runs on the first read, and on the first read after ResetProperties: it
                // subscribes to EntityName changes and loads the display name through the resource
                // lookup in GetGroupName.
                if (groupName == null)
                {
                    PropertyChangedEventManagerHelper.AddListenerOnce(Model, this, "EntityName");
                    groupName = GetGroupName(Model.GetMember("EntityName").ToString());
                }

                return groupName;
            }
            set
            {
                // Validation runs before the value is stored, so an invalid name is still cached
                // and shown, and its error is kept for the indexer and for Rename.
                ValidateName(value);
                groupName = value;
            }
        }

        public ICommand RenameCommand
        {
            // Writes the cached name to the model; a new command object is built on every read.
            get { return new RelayCommand(param => Rename()); }
        }

        public bool Visible
        {
            get
            {
                if (visible == null)
                {
                    // Boolean.Parse accepts only true or false text, ignoring case and surrounding
                    // spaces, and throws FormatException for anything else.
                    visible = Boolean.Parse(Model.GetMember("Visible").ToString());
                }
                return (bool)visible;
            }
        }

        public bool Removable
        {
            get
            {
                if (removable == null)
                {
                    removable = Boolean.Parse(Model.GetMember("Removable").ToString());
                }
                return (bool)removable;
            }
        }

        /// <summary>
        /// Editability is the same flag as Removable, so a group that cannot be removed cannot be
        /// renamed through RenameGroupCommand either.
        /// </summary>
        public bool Editable
        {
            get { return Removable; }
        }

        public ICommand RenameGroupCommand
        {
            // Does not rename by itself: it raises RenameEvent for subscribers, and it is enabled
            // only when Editable is true.
            get { return new RelayCommand(param => InitializeRenameGroup(), param => CanRenameGroup()); }
        }

        public ICommand OpenRenamePanel
        {
            // Raises the same RenameEvent as RenameGroupCommand but is always enabled.
            get { return new RelayCommand(param => InitializeRenameGroup(), ignoreme => true); }
        }

        public bool ContainsUser
        {
            get { return containsUser; }
            set
            {
                containsUser = value;
                OnPropertyChanged("ContainsUser");
            }
        }

        public Func<IDynamicModel> GetUser
        {
            get { return getUser; }
        }

        public IAssociationModelCollectionSubSet AssociatedUsers
        {
            get { return associatedUserCollection; }
        }

        /// <summary>
        /// Error lookup by property name. Only GroupName recomputes Error: it becomes the resource
        /// text keyed by the first recorded error, or null. For any other name, Error keeps its
        /// current value; if that value is non-null it is returned, otherwise the base class
        /// answers.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "GroupName":
                        IValidationError validationResults;
                        if (ErrorsOnValidation.ContainsKey(columnName) &&
                            ErrorsOnValidation.TryGetValue(columnName, out validationResults) && validationResults.HasErrors)
                        {
                            Error =
                                Resources.ResourceManager.GetString(validationResults.Errors.First().ToString());
                        }
                        else
                        {
                            Error = null;
                        }
                        break;
                }

                if (Error != null)
                {
                    return Error;
                }

                return base[columnName];
            }
        }

        public void OnRenameEvent(EventArgs e)
        {
            var handler = RenameEvent;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Drops validation errors and the cached name, so the next GroupName read reloads it from
        /// the model.
        /// </summary>
        public void ResetProperties()
        {
            ErrorsOnValidation.Clear();
            groupName = null;
        }

        public override string ToString()
        {
            return GroupName;
        }

        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {

            // A collection change means users were added or removed, so the count and the
            // membership flag are refreshed; any other event is treated as a property change from
            // the model.
            if (e is NotifyCollectionChangedEventArgs)
            {
                OnPropertyChanged("UserCounter");
                EvaluateContainment();
            }
            else
            {
                NotifyGroupViewModelPropertyChanges(e as PropertyChangedEventArgs);
                base.ReceiveWeakEvent(managerType, sender, e);
            }

            // The returned result always comes from the base handler.
            return base.ReceiveWeakEvent(managerType, sender, e);
        }

        public void EvaluateContainment()
        {
            // Without a user delegate there is no user to look for, so membership is false;
            // setting ContainsUser raises a change notification every time, even when the value is
            // unchanged.
            if (getUser != null)
            {
                ContainsUser = CheckGroupContainsUser(GetUser());
            }
            else
            {
                ContainsUser = false;
            }
        }

        protected override void SubscribeToEventAggregator()
        {
        }

        protected override void CreateAssociation(DynamicViewModelBase selectedUser)
        {
            // The argument is ignored; the association is always made for the user returned by the
            // delegate.
            IDynamicModel user = getUser();
            AssociatedUsers.Create(user);
        }

        protected override void DeleteAssociation(DynamicViewModelBase selectedUser)
        {
            IServiceObject user = getUser();
            // Matches on Id.Id; First throws InvalidOperationException when the user has no
            // association in this group.
            AssociatedUsers.Delete(AssociatedUsers.First(g => g.Id.Id == user.Id.Id));
        }

        protected override bool CanDeleteAssociation(DynamicViewModelBase dynamicViewModel)
        {
            // group holds the user returned by the delegate.
            var group = getUser();

            if (group != null)
            {
                // A null user, no matching association, or a match that is not an
                // IAssociationModel all fall through to true; otherwise the association's own
                // Deletable flag decides.
                var associationModel = (AssociatedUsers.FirstOrDefault(ag => ag.Id.Id == group.Id.Id)) as IAssociationModel;
                if (associationModel != null)
                {
                    return associationModel.Deletable;
                }
            }
            return true;
        }

        protected override void TypeValidator(IDynamicModel newModel)
        {
            // Only models of category UserGroup are accepted; any other category throws, with a
            // message built from this view model and the current Model.
            if (newModel.Category != (QualifiedName)EntityType.UserGroup)
            {
                throw new DynamicViewModelTypeException(
                    String.Format(CultureInfo.InvariantCulture,
                                   Resources.DynamicViewModelTypeExceptionText, this, Model));
            }
        }

        private void ValidateName(string value)
        {
            // Earlier errors are cleared, so only the outcome for this value remains.
            ErrorsOnValidation.Clear();

            var validationError = new ValidationError(ErrorCodes.GXC0007);
            // Rejects blank text and each built-in group name, both as its localized resource text
            // and as its enum name. The comparison is exact and case-sensitive: the enum name
            // Guests is rejected, while guests passes unless it equals a localized text.
            if (string.IsNullOrWhiteSpace(value) ||
                value == Resources.Administrators || value == UserGroupBuildInName.Administrators.ToString() ||
                value == Resources.Guests || value == UserGroupBuildInName.Guests.ToString() ||
                value == Resources.Installers || value == UserGroupBuildInName.Installers.ToString() ||
                value == Resources.Residents || value == UserGroupBuildInName.Residents.ToString())
            {
                ErrorsOnValidation.Add("GroupName", validationError);
            }
        }

        private bool CheckGroupContainsUser(IDynamicModel user)
        {
            if (user == null)
            {
                return false;
            }

            // Membership is decided by matching Id.Id, not by object reference.
            return AssociatedUsers.FirstOrDefault(associatedUser => associatedUser.Id.Id == user.Id.Id) != null;
        }

        private void Rename()
        {
            // Any error left by the GroupName setter blocks the write, so the model keeps its old
            // name.
            if (ErrorsOnValidation.Count == 0)
            {
                try
                {
                    // The model is set through dynamic dispatch; any exception while setting
                    // EntityName is recorded as the same name error instead of propagating.
                    dynamic model = this.model;
                    model.EntityName = groupName;
                }
                catch (Exception)
                {
                    ErrorsOnValidation.Add("GroupName", new ValidationError(ErrorCodes.GXC0007));
                }
            }
        }

        private void NotifyGroupViewModelPropertyChanges(PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs == null)
            {
                return;
            }

            // Only EntityName is handled: the cached name is reloaded, stale errors are cleared
            // and GroupName is raised so bindings refresh.
            switch (propertyChangedEventArgs.PropertyName)
            {
                case "EntityName":
                    groupName = GetGroupName(Model.GetMember("EntityName").ToString());
                    ErrorsOnValidation.Clear();
                    OnPropertyChanged("GroupName");
                    break;
            }
        }

        private string GetGroupName(string entityName)
        {
            // The entity name is used as a resource key: if a resource with that key exists, its
            // localized text is shown; otherwise, for example for Team A with no such key, the raw
            // name is returned.
            var name = Resources.ResourceManager.GetString(entityName);
            if (string.IsNullOrEmpty(name))
            {
                return entityName;
            }
            return name;
        }

        private void InitializeRenameGroup()
        {
            OnRenameEvent(new EventArgs());
        }

        private bool CanRenameGroup()
        {
            return Editable;
        }
    }
}
