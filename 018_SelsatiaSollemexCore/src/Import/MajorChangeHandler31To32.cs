/*
 * Migrates imported entries for this data-model step by marking every function as user-restricted
 * and then giving ordinary users visualization access to functions. Execute splits the XML entries
 * into user and function lists and writes UserRestricted on all functions. It then builds one
 * removable VisualizationUserFunction association for each pairing of a non-built-in user with a
 * function that is not an alarm security-area channel, and appends each association to the list it
 * was given. It returns success with an empty message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Import
{
    public class MajorChangeHandler31To32 : IMajorChangeHandler
    {
        private const string AlarmSystemSecurityAreaUrn = "de.selsatia.schema.channels.Alarm.SecurityAreaUI";
        private readonly IAssociationService associationService;

        public MajorChangeHandler31To32(IAssociationService associationService)
        {
            this.associationService = associationService;
        }

        public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
        {
            var entriesForUpdate = CollectEntriesForUpdate(entries);
            EnableUserRestriction(entriesForUpdate.Functions);
            AddUserFunctionAssociations(entries, entriesForUpdate);
            return new MajorChangeResult
                       {
                           Status = MajorChangeResultStatus.Success,
                           Message = string.Empty
                       };
        }

        /// <summary>
        /// Only XML entries are considered, and an entry in neither collection is ignored; users
        /// are tested first, so an entry is filed at most once.
        /// </summary>
        private static EntriesForUpdate CollectEntriesForUpdate(IList<IEntry> entries)
        {
            var entriesForUpdate = new EntriesForUpdate();
            foreach (var xmlEntry in entries.OfType<IXmlEntry>())
            {
                if (xmlEntry.CollectionMatches(Selsatia.Sollemex.Universal.Types.QualifiedName.Users))
                {
                    entriesForUpdate.Users.Add(xmlEntry);
                }
                else if (xmlEntry.CollectionMatches(Universal.Types.QualifiedName.Function))
                {
                    entriesForUpdate.Functions.Add(xmlEntry);
                }
            }

            return entriesForUpdate;
        }

        private static void EnableUserRestriction(IEnumerable<IXmlEntry> functions)
        {
            // Applies to every collected function, security-area channels included, even though
            // those get no user associations below.
            functions.ForEach(function => function.SetElementValue("UserRestricted", true));
        }

        private static bool IsNoSecurityAreaFunction(IXmlEntry function)
        {
            // A function with no ChannelTypeUrn compares unequal to the security-area URN, so it
            // counts as a normal function and gets associations.
            return function.GetElementValue<string>("ChannelTypeUrn")
                   != AlarmSystemSecurityAreaUrn;
        }

        private void AddUserFunctionAssociations(IList<IEntry> entries, EntriesForUpdate entriesForUpdate)
        {
            // Loops over the collected lists rather than over entries, so appending associations
            // to entries inside the loop does not disturb enumeration. Example: 2 ordinary users
            // and 3 functions, one of them a security area, yield 2 × 2 = 4 associations.
            foreach (var user in GetUsersForDefaultVisuAccessAssociations(entriesForUpdate))
            {
                foreach (var function in entriesForUpdate.Functions.Where(IsNoSecurityAreaFunction))
                {
                    var association = associationService.CreateAssociation(
                        Selsatia.Sollemex.Universal.Types.QualifiedName.VisualizationUserFunction,
                        function.GetChildCollectionUri(Selsatia.Sollemex.Universal.Types.QualifiedName.Users));

                    association.Removable = true;
                    // The function becomes the source and the user the target, each filled only
                    // when the created association exposes that end.
                    association.Source?.Update(function, Selsatia.Sollemex.Universal.Types.EntityType.Function, "");
                    association.Target?.Update(user, Selsatia.Sollemex.Universal.Types.EntityType.User, "");

                    entries.Add(association);
                }
            }
        }

        private IEnumerable<IXmlEntry> GetUsersForDefaultVisuAccessAssociations(EntriesForUpdate entriesForUpdate)
        {
            var systemUserTypes = new[]
                         {
                             Contracts.User.Service.BuiltInUserTypes.Admin.ToString(),
                             Contracts.User.Service.BuiltInUserTypes.Default.ToString()
                         };

            // Excludes users whose BuiltInType equals the Admin or Default name; a user with no
            // BuiltInType is kept.
            return entriesForUpdate.Users.Where(user => !systemUserTypes.Contains(user.GetElementValue<string>("BuiltInType")));
        }

        private class EntriesForUpdate
        {
            public IList<IXmlEntry> Users { get; } = new List<IXmlEntry>();

            public IList<IXmlEntry> Functions { get; } = new List<IXmlEntry>();
        }
    }
}
