/*
 * Registers each creatable type whose name ends in "Service" under its interfaces as a lazily
 * created singleton, then starts at StartViewModel.
 */
using Semesterplaner.Core.ViewModels;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.ViewModels;

namespace Semesterplaner.Core {
    public sealed class App : MvxApplication {
        public override void Initialize() {
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            RegisterAppStart<StartViewModel>();
        }
    }
}
