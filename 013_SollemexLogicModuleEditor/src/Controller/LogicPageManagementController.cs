/*
 * Carries out the edits the logic page editor applies to a set of logic pages: delete, duplicate,
 * activate or deactivate, rename, reorder and move to another device. Every edit except reordering
 * opens a repository from the factory and stages deletes, creates or updates on it. It then ends
 * with a SaveChanges call whose history key and localized arguments depend on how many pages
 * changed. Edits that change which device holds pages also have the device constraints controller
 * recompute the memory footprints of the devices involved. While the array overload of RunsOn
 * stages and saves a move, BulkChange stays true.
 */
using System;
using Selsatia.Sollemex.Universal.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Properties;
using Sollemex.LogicModule.Editor.Utility;
using Sollemex.LogicModule.Editor.ViewModels;
using Prism.Mvvm;

namespace Sollemex.LogicModule.Editor.Controller
{
    using System.Collections.ObjectModel;

    public class LogicPageManagementController : BindableBase, ILogicPageManagementController
    {
        private readonly IDeviceConstraintsController deviceConstraintsController;

        private readonly ILogicEditorRepositoryService logicEditorRepositoryService;

        private readonly ILogicPageDuplicationController logicPageDuplicationController;

        private readonly IAsyncResultNotifier asyncResultNotifier;

        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Backing field for BulkChange; it is set to true only by the array overload of RunsOn and
        /// cleared at its end.
        /// </summary>
        private bool bulkChange;

        public LogicPageManagementController(
            IRepositoryFactory repositoryFactory,
            IDeviceConstraintsController deviceConstraintsController,
            ILogicEditorRepositoryService logicEditorRepositoryService,
            ILogicPageDuplicationController logicPageDuplicationController,
            IAsyncResultNotifier asyncResultNotifier)
        {
            this.repositoryFactory = repositoryFactory;
            this.deviceConstraintsController = deviceConstraintsController;
            this.logicEditorRepositoryService = logicEditorRepositoryService;
            this.logicPageDuplicationController = logicPageDuplicationController;
            this.asyncResultNotifier = asyncResultNotifier;
        }

        /// <summary>
        /// A property change is raised only when the value really flips, so setting true twice
        /// notifies once.
        /// </summary>
        public bool BulkChange
        {
            get
            {
                return this.bulkChange;
            }

            private set
            {
                if (value.Equals(this.bulkChange))
                {
                    return;
                }

                this.bulkChange = value;
                this.RaisePropertyChanged();
            }
        }

        public void Delete(IEnumerable<LogicPageViewModel> selectedPages)
        {
            if (selectedPages == null)
            {
                return;
            }

            // The selection is materialized once because it is enumerated three times: for device
            // ids, for the deletes and for the history names.
            var logicPageViewModels = selectedPages.ToList();
            // Device ids are captured before the deletes so their footprints can be recomputed
            // once the pages are gone; two pages on one device yield one id.
            var allDeviceIds = logicPageViewModels.Select(x => x.AssociatedDeviceId).Distinct().ToArray();

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                foreach (var logicPageViewModel in logicPageViewModels)
                {
                    repository.Delete(logicPageViewModel.Model);
                }

                // The history entry lists every deleted page name, joined by comma and space, for
                // example "Heat, Cool".
                repository.SaveChanges("LogicPagesDeleted", new LocalizationElement(string.Join(", ", logicPageViewModels.Select(x => x.Name).ToArray())));

                // This is called without the repository and after SaveChanges, so the footprints
                // are computed once the deletions are stored.
                this.deviceConstraintsController.CalculateAndSaveMemoryFootprintForDevices(allDeviceIds);
            }
        }

        public void Duplicate(IEnumerable<IIdObject> sourcePageIds, bool preserveDatapoints, string targetDevice, string singlePageHistoryKey, string multiplePagesHistoryKey, string notAllPagesDuplicatedMessage)
        {
            // Each id is looked up on its own; an id with no page yields null rather than stopping
            // the duplication.
            var sourcePages = sourcePageIds.Select(id => this.logicEditorRepositoryService.RetrieveById<LogicPageModel>(id)).ToArray();
            var foundPages = sourcePages.Where(page => page != null).ToArray();
            // If any id was not found, the user is warned once, but the pages that were found are
            // still duplicated.
            if (foundPages.Length < sourcePages.Length)
            {
                this.asyncResultNotifier.Notify(notAllPagesDuplicatedMessage, InfoMessageEventLevel.Warning);
            }

            if (!foundPages.Any())
            {
                return;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var duplicatedPages = new List<LogicPageModel>();
                foreach (var page in foundPages)
                {
                    // The copy is made for targetDevice and gets its own id, and the nodes and
                    // connections below are attached to that id.
                    var duplicatedPage = this.logicPageDuplicationController.DuplicatePage(page, targetDevice);
                    repository.Create(duplicatedPage);
                    // Nodes first: the connections name the duplicated nodes through the mapping that DuplicateNodes fills.
                    this.logicPageDuplicationController.DuplicateNodes(page, duplicatedPage.Id.UriString, preserveDatapoints).ForEach(repository.Create);
                    this.logicPageDuplicationController.DuplicateConnections(page, duplicatedPage.Id.UriString).ForEach(repository.Create);
                    duplicatedPages.Add(duplicatedPage);
                }

                // The open repository is passed, so the target device's new footprint is saved in
                // the same SaveChanges as the copies.
                this.deviceConstraintsController.CalculateAndUpdateMemoryFootprintForDevice(targetDevice, repository);

                // A single copy records its name in the history; several copies record only their
                // count, so three copies give "3" in invariant digits.
                if (duplicatedPages.Count == 1)
                {
                    repository.SaveChanges(singlePageHistoryKey, new LocalizationElement(duplicatedPages[0].Name));
                }
                else
                {
                    repository.SaveChanges(multiplePagesHistoryKey, new LocalizationElement(duplicatedPages.Count.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
        }

        public void IsActive(Collection<LogicPageViewModel> selectedPages, bool value)
        {
            if (selectedPages == null || !selectedPages.Any())
            {
                return;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // Only pages whose state differs from value are touched, so a page that is already
                // active is neither updated nor counted.
                var logicPageViewModels = selectedPages.Where(x => x.IsActive != value).ToList();
                var toChange = new List<LogicPageViewModel>();
                foreach (var logicPageViewModel in logicPageViewModels.Where(logicPageViewModel => logicPageViewModel.IsActive != value))
                {
                    logicPageViewModel.IsActive = value;
                    repository.Update(logicPageViewModel.Model);
                    toChange.Add(logicPageViewModel);
                }

                if (toChange.Count > 0)
                {
                    // For several pages the history names only the new state; for one page it also
                    // names that page.
                    if (toChange.Count > 1)
                    {
                        repository.SaveChanges(
                            "MultiplePagesIsActiveChanged",
                            new LocalizationElement(value.ToString(), true));
                        return;
                    }

                    repository.SaveChanges(
                        "SinglePageIsActiveChanged",
                        new LocalizationElement(value.ToString(), true),
                        new LocalizationElement(toChange.First().Name));
                }
            }
        }

        public void Rename(Collection<LogicPageModel> selectedLogicPageModels, string targetName)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // The check runs after the repository is opened; an empty or whitespace name, or a
                // null or empty selection, ends the call without saving.
                if (!string.IsNullOrEmpty(this.ValidateName(targetName)) || selectedLogicPageModels == null || selectedLogicPageModels.Count == 0)
                {
                    return;
                }

                // Holds the name of the last model iterated; it is reported only when exactly one
                // model is selected, where it is that model's previous name.
                var oldName = string.Empty;

                foreach (var selectedLogicPageModel in selectedLogicPageModels)
                {
                    oldName = selectedLogicPageModel.Name;
                    // Models that already carry the target name are not updated, yet a history
                    // entry is still saved below.
                    if (!string.Equals(oldName, targetName))
                    {
                        selectedLogicPageModel.Name = targetName;
                        repository.Update(selectedLogicPageModel);
                    }
                }

                if (selectedLogicPageModels.Count == 1)
                {
                    repository.SaveChanges("LogicPageRenamed", new LocalizationElement(oldName), new LocalizationElement(targetName));
                    return;
                }

                repository.SaveChanges("MultipleLogicPagesRenamed", new LocalizationElement(targetName));
            }
        }

        /// <summary>
        /// The pages are chained: the first is placed between predecessor and successor, and each
        /// next page between the one just placed and successor, so X and Y between P and S give P,
        /// X, Y, S. No repository is opened here.
        /// </summary>
        public void ReorderLogicPage(Collection<LogicPageViewModel> toChange, ILogicPageViewModel predecessor, ILogicPageViewModel successor)
        {
            if (toChange == null || !toChange.Any())
            {
                return;
            }

            foreach (var logicPageViewModel in toChange)
            {
                logicPageViewModel.SmartIndex.SetNewIndex(predecessor, successor);
                // Advancing predecessor keeps the pages in the order the collection gives them.
                predecessor = logicPageViewModel;
            }
        }

        /// <summary>
        /// Moves the pages with no reorder step.
        /// </summary>
        public void RunsOn(Collection<LogicPageViewModel> selectedPages, string deviceId)
        {
            this.RunsOn(selectedPages, deviceId, null);
        }

        public void RunsOn(
            Collection<LogicPageViewModel> selectedPages,
            string deviceId,
            Action reorderAction)
        {
            if (selectedPages == null || !selectedPages.Any())
            {
                return;
            }

            // The view models' models are handed to the array overload, which does the staging and
            // saving.
            var selectedModels = selectedPages.Select(x => x.Model).ToArray();
            this.RunsOn(
                selectedModels,
                deviceId,
                reorderAction);

            // The pages are copied and selected again through the dispatcher at normal priority,
            // after the move has been saved.
            var pagesToSelect = selectedPages.ToList();
            Dispatch.Action(() => pagesToSelect.ForEach(lp => lp.IsSelected = true), DispatcherPriority.Normal, true);
        }

        public void RunsOn(
            LogicPageModel[] selectedModels,
            string deviceId,
            Action reorderAction)
        {
            if (selectedModels == null)
            {
                throw new ArgumentNullException(nameof(selectedModels));
            }

            // The target device's name is read before the move, for the history text.
            var targetDeviceName = this.logicEditorRepositoryService.RetrieveDeviceTileModel(deviceId).Name;
            // This is the set of source devices plus the target: pages on A and B moved to B give
            // {A, B}, while pages already on B give {B} only.
            var allDeviceIds = selectedModels.Select(x => x.DeviceId).Concat(new[] { deviceId }).Distinct().ToArray();
            // More than one id means at least one page leaves its device, and that decides both
            // the footprint work and the history key.
            var isDifferentDevice = allDeviceIds.Count() > 1;

            this.BulkChange = true;
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // Device ids are assigned before reorderAction runs, so the action sees the pages
                // already on the target device.
                foreach (var newDeviceModel in selectedModels.Where(p => p.DeviceId != deviceId))
                {
                    newDeviceModel.DeviceId = deviceId;
                }

                if (reorderAction != null)
                {
                    reorderAction();
                }

                // Every selected model is staged, including those whose device did not change.
                foreach (var newDeviceModel in selectedModels)
                {
                    repository.Update(newDeviceModel);
                }

                if (isDifferentDevice)
                {
                    // The devices losing pages and the target all get their footprints recomputed
                    // on this repository, so the footprints are saved with the move.
                    foreach (var deviceId2 in allDeviceIds)
                    {
                        this.deviceConstraintsController.CalculateAndUpdateMemoryFootprintForDevice(deviceId2, repository);
                    }     
                }

                if (selectedModels.Count() > 1)
                {
                    repository.SaveChanges(isDifferentDevice ? "MultipleLogicPagesMovedToDevice" : "MultipleLogicPagesMoved", new LocalizationElement(targetDeviceName));
                }
                else
                {
                    repository.SaveChanges(isDifferentDevice ? "SingleLogicPageMovedToDevice" : "SingleLogicPageMoved", new LocalizationElement(selectedModels.First().Name), new LocalizationElement(targetDeviceName));
                }
            }

            // BulkChange is cleared only after the repository has been disposed.
            this.BulkChange = false;
        }

        /// <summary>
        /// Returns null for a usable name. For a null, empty or whitespace name it returns the
        /// localized NotEmpty text, or the code's own name if no resource is found.
        /// </summary>
        public string ValidateName(string name)
        {
            return string.IsNullOrWhiteSpace(name)
                       ? Resources.ResourceManager.GetString(ErrorCodes.NotEmpty.ToString())
                             ?? ErrorCodes.NotEmpty.ToString()
                       : null;
        }
    }
}
