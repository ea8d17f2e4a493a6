/*
 * Keeps IsLocked true while the assistant is running and the currently opened project reports its
 * SyriTro assistant as not finished. The constructor observes the assistant-running flag and
 * subscribes to the project-opened event. Each opened project replaces the observer on the
 * previous project's finished flag, so a change of either flag recomputes the lock.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using System;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.Modules.SyriTro.Validator
{
    public class ProjectValidationAssistantUnfinishedLock : NotifyBindableBase, IProjectValidationLock
    {
        private readonly IObvobexMode obvobexMode;
        private readonly ICurrentProjectProvider currentProjectProvider;

        /// <summary>
        /// Created for the first opened project, then emptied rather than recreated, so observers
        /// of earlier projects stop calling SetLock.
        /// </summary>
        private IWeakEventListenerHost? assistantFinishedObserver;


        public ProjectValidationAssistantUnfinishedLock(IObvobexMode obvobexMode, ICurrentProjectProvider currentProjectProvider, IEventAggregator eventAggregator)
        {
            this.obvobexMode = obvobexMode;
            this.currentProjectProvider = currentProjectProvider;

            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(ProjectOpened);

            // Sets the lock at once, before any project-opened event arrives.
            Initialize();
        }

        public bool IsLocked
        {
            get => Get<bool>();
            set => Set(value);
        }

        private void Initialize()
        {
            PropertyObserverFactory.CreateStatic(obvobexMode, () => obvobexMode.AssistantRunning, _ => SetLock(), false)
                .Register(this);
            SetLock();
        }

        private void SetLock()
        {
            // Comparing the nullable with false makes a missing project count as unlocked, as does
            // a finished assistant.
            IsLocked = obvobexMode.AssistantRunning && currentProjectProvider.GetCurrentOpenedProject()?.SyriTroAssistantFinished == false;
        }

        private void ProjectOpened(OpenProjectEventArgs obj)
        {
            if (assistantFinishedObserver == null)
            {
                assistantFinishedObserver = new WeakEventListenerHost();
            }
            else
            {
                assistantFinishedObserver.WeakEventListenerCollection.DisposeItemsAndClear();
            }

            var project = currentProjectProvider.GetCurrentOpenedProject();
            PropertyObserverFactory.CreateStatic(project, () => project.SyriTroAssistantFinished, _ => SetLock(), false)
                .Register(assistantFinishedObserver);
            SetLock();
        }


    }
}
