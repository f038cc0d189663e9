// Stand-in for MvvmCross 3 Core's application, app start and view model loading
// (Cirrious.MvvmCross.ViewModels): what the host calls to initialize the app and to build a shown view model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Platform;

namespace Cirrious.MvvmCross.ViewModels
{
    public abstract class MvxApplication
    {
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// The app assembly's non-abstract classes with a public constructor.
        /// </summary>
        protected IEnumerable<Type> CreatableTypes()
        {
            return GetType().Assembly.GetTypes().Where(type => type.IsClass && !type.IsAbstract &&
                !type.ContainsGenericParameters && type.GetConstructors().Length > 0);
        }

        protected void RegisterAppStart<TViewModel>() where TViewModel : MvxViewModel
        {
            Mvx.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
        }
    }

    public interface IMvxAppStart
    {
        void Start();
    }

    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : MvxViewModel
    {
        public void Start()
        {
            Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(TViewModel), null, null, null));
        }
    }

    /// <summary>
    /// Constructs a view model through IoC and calls its Init with the request's parameters: simple ones by name,
    /// or one complex parameter created and filled property by property, private setters included.
    /// </summary>
    public class MvxViewModelLoader
    {
        public MvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            var viewModel = (MvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            var init = request.ViewModelType.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == "Init");
            if (init != null) init.Invoke(viewModel, Arguments(init.GetParameters(), request.ParameterValues));
            return viewModel;
        }

        private static object[] Arguments(ParameterInfo[] parameters, IDictionary<string, string> values)
        {
            if (parameters.Length == 1 && !MvxStringToTypeParser.IsSimple(parameters[0].ParameterType))
                return new[] { Fill(parameters[0].ParameterType, values) };

            return parameters.Select(p =>
            {
                string text;
                if (values.TryGetValue(p.Name, out text)) return MvxStringToTypeParser.Parse(text, p.ParameterType);
                return p.HasDefaultValue ? p.DefaultValue : MvxStringToTypeParser.Parse(null, p.ParameterType);
            }).ToArray();
        }

        private static object Fill(Type type, IDictionary<string, string> values)
        {
            var result = Activator.CreateInstance(type, true);
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                string text;
                var setter = property.GetSetMethod(true);
                if (setter != null && values.TryGetValue(property.Name, out text))
                    setter.Invoke(result, new[] { MvxStringToTypeParser.Parse(text, property.PropertyType) });
            }
            return result;
        }
    }
}
