/*
 * Holds one user entity's settings: its type, PIN codes, password and reset flags, email values,
 * remote access, and up to two time-restricted access windows with week-day flags. Most members
 * are stored through the base class's Get and Set. IsDeletable, IsEditable and Type are plain
 * auto-properties instead. Several read-only members are computed from Type or are constants.
 * UserModelParser fills an instance from XML after construction and writes the same members back
 * when serializing.
 */
namespace Selsatia.Sollemex.Core.User.Model
{
    using System;
    using System.Collections.Generic;
    using ConfigurationServiceClient.Contracts;
    using Contracts;
    using Contracts.DataPoints;
    using Contracts.User;
    using Contracts.User.Model;
    using Contracts.User.Service;
    using Universal.Types;

    public class UserModel
        : EntityModelBase,
          IUserModel
    {
        /// <summary>
        /// The id object goes to the base class. The defaults set below describe a user before
        /// parsing: Invalid type, empty PINs, id 0, and deletable and editable until the parsed
        /// Removable and IsEditable values replace them.
        /// </summary>
        public UserModel(IIdObject idObject)
            : base(idObject)
        {
            // With Type still Invalid, IsVisible reports true while IsUserInstaller and
            // IsUserAdmin both report false.
            this.Type = BuiltInUserTypes.Invalid;

            this.PinCode = string.Empty;
            this.AlarmPinCode = string.Empty;
            this.UserId = 0;
            this.IsDeletable = true;
            this.IsEditable = true;
            // The property has no setter, so this empty array is the only value it ever holds, and
            // it is never null.
            this.ForeignUrnAssociationCollection = new QualifiedName[0];
        }

        /// <summary>
        /// Kept in an auto-property rather than through Get/Set; the parser reads and writes it
        /// under the node name Removable.
        /// </summary>
        public bool IsDeletable { get; set; }

        public BuiltInUserTypes Type { get; set; }

        public bool IsVisible
        {
            get
            {
                // Only Guest and Physician users are hidden, and every other type, including
                // Invalid, counts as visible. For example, Type Admin gives true and Type Guest
                // gives false.
                return !(this.Type.Equals(BuiltInUserTypes.Guest)
                         || this.Type.Equals(BuiltInUserTypes.Physician));
            }
        }

        public bool IsEditable { get; set; }

        public string PinCode
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool ResetPinCode
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public string AlarmPinCode
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public int UserId
        {
            get
            {
                return this.Get<int>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool TimeRestrictedAccessActive
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// The constructor does not assign this array. The parser fills it from the WeekDaysAccess
        /// node, and serialization passes a null array on as null rather than converting it.
        /// </summary>
        public bool[] WeekDaysAccess
        {
            get
            {
                return this.Get<bool[]>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// The type allows null, but the parser fills this and the other access times by requesting
        /// a plain TimeSpan and storing the result here.
        /// </summary>
        public TimeSpan? AccessTimeFrom
        {
            get
            {
                return this.Get<TimeSpan?>();
            }

            set
            {
                this.Set(value);
            }
        }

        public TimeSpan? AccessTimeTo
        {
            get
            {
                return this.Get<TimeSpan?>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool SecondTimePeriodActive
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public TimeSpan? AccessTimeFrom2
        {
            get
            {
                return this.Get<TimeSpan?>();
            }

            set
            {
                this.Set(value);
            }
        }

        public TimeSpan? AccessTimeTo2
        {
            get
            {
                return this.Get<TimeSpan?>();
            }

            set
            {
                this.Set(value);
            }
        }

        public string Password
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool ResetPassword
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Computed from Type and has no setter, so it changes only when Type changes; the parser
        /// never writes it directly.
        /// </summary>
        public bool IsUserInstaller
        {
            get
            {
                return (this.Type == BuiltInUserTypes.Installer);
            }
        }

        public string EmailAddress
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public string LastSetSdaPortalEmail
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool RemoteAccessEnabled
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public string PasswordComment
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// True only when Type is Admin, and it follows Type in the same way as IsUserInstaller.
        /// </summary>
        public bool IsUserAdmin
        {
            get
            {
                return (this.Type == BuiltInUserTypes.Admin);
            }
        }

        /// <summary>
        /// Unlike the other stored members, LogicalName is neither read nor written by
        /// UserModelParser.
        /// </summary>
        public string LogicalName
        {
            get
            {
                return this.Get<string>();
            }
            set
            {
                this.Set(value);
            }
        }

        public string SmartIndex
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Returns the undefined-prefix constant for every user, whatever its data.
        /// </summary>
        public string AddressingSchemePrefix
        {
            get
            {
                return EntityAddressingSchemeConstants.UndefinedPrefix;
            }
        }

        /// <summary>
        /// Returns the same User group for every instance.
        /// </summary>
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup
        {
            get
            {
                return AddressingSchemePreSeparatorGroup.User;
            }
        }

        /// <inheritdoc />
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        /// <inheritdoc />
        public void SetForeignUrn(string urn)
        {
        }
    }
}
