using System;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using Xunit;

namespace RENDANOR.Tests.Gui
{
    /// <summary>
    /// ServiceLocator as Bootstrap.Init fills it: singletons, per-call instances, and classes made
    /// through their constructors' registered services (like ErrorService(IDialogService) and
    /// DialogService(IWindowViewModelMappings = null)). The GUI's own services with such
    /// constructors take WPF types, which Mono lacks, so small classes of the same shape stand here.
    /// </summary>
    public class ServiceLocatorTests
    {
        public interface IDialogs { }
        public class Dialogs : IDialogs { }
        public interface IErrors { IDialogs Dialogs { get; } }
        public class Errors : IErrors
        {
            public Errors(IDialogs dialogs) { Dialogs = dialogs; }
            public IDialogs Dialogs { get; }
        }
        public interface IMappings { }
        public interface IWindows { IMappings Mappings { get; } }
        public class Windows : IWindows
        {
            public Windows(IMappings mappings = null) { Mappings = mappings; }
            public IMappings Mappings { get; }
        }

        [Fact]
        public void ResolvesSingletonsPerCallInstancesAndConstructorDependencies()
        {
            ServiceLocator.Reset();
            ServiceLocator.RegisterSingleton<IDialogs, Dialogs>();
            ServiceLocator.RegisterSingleton<IErrors, Errors>();
            ServiceLocator.RegisterSingleton<IWindows, Windows>();
            ServiceLocator.Register<ISaveFileDialog, SaveFileDialogViewModel>();

            var errors = ServiceLocator.Resolve<IErrors>();
            Assert.Same(errors, ServiceLocator.Resolve<IErrors>());
            Assert.Same(ServiceLocator.Resolve<IDialogs>(), errors.Dialogs);
            // An optional parameter whose service is not registered gets its default.
            Assert.Null(ServiceLocator.Resolve<IWindows>().Mappings);
            Assert.IsType<SaveFileDialogViewModel>(ServiceLocator.Resolve<ISaveFileDialog>());
            Assert.NotSame(ServiceLocator.Resolve<ISaveFileDialog>(), ServiceLocator.Resolve<ISaveFileDialog>());

            ServiceLocator.Reset();
            Assert.Throws<InvalidOperationException>(() => ServiceLocator.Resolve<IErrors>());
            // A required constructor service that is not registered is reported, not passed as null.
            ServiceLocator.RegisterSingleton<IErrors, Errors>();
            Assert.Throws<InvalidOperationException>(() => ServiceLocator.Resolve<IErrors>());
        }
    }
}
