/*
 * Registers every creatable type whose name ends in "Service" as a lazy singleton under its
 * interfaces, then starts with AddOrDeleteUserViewModel.
 */
using GateControl.ViewModels;
using MvvmCross.ViewModels;
using MvvmCross.IoC;

namespace GateControl.Services
{
    public class CustomAppStart : MvxApplication
    {
        public override void Initialize()
        {
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            RegisterAppStart<AddOrDeleteUserViewModel>();
        }
    }
}
