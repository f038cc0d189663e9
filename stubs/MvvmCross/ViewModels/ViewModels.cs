// Stand-in for MvvmCross 3 Core view models (Cirrious.MvvmCross.ViewModels): property change notification, view
// models that show and close screens through the host's dispatcher, commands, and requests with their bundles.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Platform;

namespace Cirrious.MvvmCross.ViewModels
{
    /// <summary>
    /// Gives view models change notification, navigation through the registered IMvxViewDispatcher,
    /// commands and request bundles; unlike MvvmCross, which by default marshals PropertyChanged to
    /// the UI thread, this stub raises it on the caller's thread.
    /// </summary>
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }

    /// <summary>
    /// The platform's part: shows the view model that a request names, and closes a shown one.
    /// </summary>
    public interface IMvxViewDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);
        bool Close(MvxViewModel viewModel);
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged
    {
        protected bool ShowViewModel<TViewModel>() where TViewModel : MvxViewModel
        {
            return ShowViewModel<TViewModel>(null);
        }

        /// <summary>
        /// The parameters, an anonymous object or a model, travel as their properties' text.
        /// </summary>
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject) where TViewModel : MvxViewModel
        {
            return Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(TViewModel),
                new MvxBundle(parameterValuesObject.ToSimplePropertyDictionary()), null, null));
        }

        protected bool Close(MvxViewModel viewModel)
        {
            return Mvx.Resolve<IMvxViewDispatcher>().Close(viewModel);
        }
    }

    public class MvxCommand : MvxCommand<object>
    {
        public MvxCommand(Action execute) : base(parameter => execute())
        {
        }
    }

    public class MvxCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public MvxCommand(Action<T> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// CanExecute is fixed at true and CanExecuteChanged drops its handlers, whereas
        /// MvvmCross's MvxCommand takes a canExecute delegate.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }

    public class MvxBundle
    {
        public MvxBundle(IDictionary<string, string> data)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; private set; }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, MvxBundle parameterBundle, MvxBundle presentationBundle, object requestedBy)
        {
            ViewModelType = viewModelType;
            ParameterValues = (parameterBundle ?? new MvxBundle(null)).Data;
            PresentationValues = (presentationBundle ?? new MvxBundle(null)).Data;
        }

        public Type ViewModelType { get; private set; }
        public IDictionary<string, string> ParameterValues { get; private set; }
        public IDictionary<string, string> PresentationValues { get; private set; }
    }
}
