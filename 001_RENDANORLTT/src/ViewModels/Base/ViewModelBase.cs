/*
 * Base for view models with change notification, a lazily created EF configuration context, and
 * service properties that resolve from ServiceLocator on every read but return null in the
 * designer. The design-mode check runs once per process and is cached in a static field. Dispose
 * disposes the context held at that time, while the finalizer runs the same path without touching
 * it.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

using RENDANOR.Common;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.AuthService;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.Services.TestExecution;
using RENDANOR.LTT.Services.UPSService;

namespace RENDANOR.LTT.ViewModels.Base
{
    public abstract class ViewModelBase : PropertyChangedBase, IDisposable
    {
        public bool Enabled
        {
            get => enabled;
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }

        public virtual string DisplayName
        {
            get => displayName;
            set
            {
                if (!displayName.Equals(value))
                {
                    displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public LttConfigModel Model
        {
            get
            {
                // A disposed context is replaced with a new one, so the next read after disposal
                // gets an empty context that tracks no earlier changes.
                if (model == null || model.IsDisposed)
                {
                    model = new LttConfigModel();
                }
                return model;
            }
            // Whatever context is assigned here is the one Dispose(true) later disposes.
            set => model = value;
        }

        public ITestExecController TestExec
        {
            // Nothing is cached; each read asks ServiceLocator again.
            get => IsInDesignMode ? null : ServiceLocator.Resolve<ITestExecController>();
        }

        public IOpenFileDialog OpenFileDialog
        {
            get => IsInDesignMode ? null : ServiceLocator.Resolve<IOpenFileDialog>();
        }

        public ISaveFileDialog SaveFileDialog
        {
            get => IsInDesignMode ? null : ServiceLocator.Resolve<ISaveFileDialog>();
        }

        public IDialogService DialogService
        {
            get => IsInDesignMode ? null : ServiceLocator.Resolve<IDialogService>();
        }

        public IAuthService AuthService
        {
            get => IsInDesignMode ? null : ServiceLocator.Resolve<IAuthService>();
        }

        protected ICommandRegistry CommandRegistry
        {
            get => IsInDesignMode ? null : ServiceLocator.Resolve<ICommandRegistry>();
        }

        protected Func<IOpenFileDialog> OpenFileDialogFactory
        {
            // Resolution waits until the delegate is invoked, and each invocation resolves again.
            get => IsInDesignMode ? null : new Func<IOpenFileDialog>(() => ServiceLocator.Resolve<IOpenFileDialog>());
        }

        protected IUPSService UPSService
        {
            get => IsInDesignMode ? null : ServiceLocator.Resolve<IUPSService>();
        }

        protected bool IsInDesignMode
        {
            get => IsInDesignModeStatic;
        }

        public static bool IsInDesignModeStatic
        {
            get
            {
                // The designer replaces the default value in the design-mode property's metadata,
                // so reading it for FrameworkElement gives true there and false at run time. The
                // result is stored after the first read.
                if (!_isInDesignMode.HasValue)
                {
                    var prop = DesignerProperties.IsInDesignModeProperty;
                    _isInDesignMode = (bool)DependencyPropertyDescriptor
                        .FromProperty(prop, typeof(FrameworkElement))
                        .Metadata.DefaultValue;
                }
                return _isInDesignMode.Value;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls do nothing.
            if (!isDisposed)
            {
                Utils.DebugFinalize(this, disposing);
                // Only an explicit Dispose touches the context, since other managed objects may
                // already have been finalized when the finalizer runs.
                if (disposing)
                {
                    if (model != null)
                        model.Dispose();
                }
                isDisposed = true;
            }
        }

        ~ViewModelBase()
        {
            Dispose(false);
        }

        bool isDisposed = false;
        bool enabled = true;
        string displayName = "";
        /// <summary>
        /// Marked volatile so each thread reads the current reference rather than a cached one.
        /// </summary>
        volatile LttConfigModel model = null;
        private static bool? _isInDesignMode;
    }
}
