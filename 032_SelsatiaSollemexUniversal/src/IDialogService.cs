using System;
using System.Threading.Tasks;
using System.Windows;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// Shows modal dialogs for view models, and the file dialogs, implemented by the program's
    /// DialogService.
    /// </summary>
    public interface IDialogService
    {
        Task<TResult> ShowDialogAsync<TResult>(IDialogViewModel<TResult> viewModel);

        Task<MessageDialogCommand> ShowDialogWithViewModelAsync<T>(T viewModel) where T : IDialogViewModel<MessageDialogCommand>;

        void ShowDialog(IDialogViewModel<MessageDialogCommand> viewModel);

        TResult ShowDialog<TResult>(IDialogViewModel<TResult> viewModel);

        TResult ShowDialog<TResult>(IDialogViewModel<TResult> viewModel, bool dispatchAsync);

        Task<TResult> ShowProcessDialogAsync<TResult>(IProcessingViewModel viewModel, Func<Task<TResult>> processCode, Window owner = null) where TResult : class;

        Task<string> ShowOpenFileDialogAsync(string defaultExt, string filter, string title, bool checkIfFileExists);

        Task<string> ShowSaveFileDialogAsync(string defaultFileName, string defaultExt, string filter, string title, string initialDirectory = null);
    }
}
