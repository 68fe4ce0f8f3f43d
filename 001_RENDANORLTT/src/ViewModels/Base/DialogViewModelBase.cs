/*
 * Base for dialog view models. ApplyCommand wraps DialogCloseCommand as the command to run.
 * OnApply puts the dialog service into its busy state, records whether the EF context holds
 * pending changes and saves them.
 */
using System.Linq;

using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.DialogService;

namespace RENDANOR.LTT.ViewModels.Base
{
    public class DialogViewModelBase : ViewModelBase
    {
        protected DialogViewModelBase() : base()
        {
            ModelChanged = false;
            AutoDispose = true;
        }

        public IUiCommand ApplyCommand
        {
            get
            {
                if (applyCommand == null)
                {
                    // DialogCloseCommand is read once here, when ApplyCommand is first accessed;
                    // assigning it later does not change the cached command.
                    applyCommand = new UiCommand(Resources.Resources.TXT_APPLY, Resources.Resources.TXT_APPLY, DialogCloseCommand);
                }
                return applyCommand;
            }
        }

        public DelegateCommand DialogCloseCommand
        {
            get;
            set;
        }

        public virtual bool OnApply()
        {
            ServiceLocator.Resolve<IDialogService>().SetBusyState();

            if (Model != null)
            {
                var changedEntries = Model.ChangeTracker.Entries().Where(x => x.State != System.Data.Entity.EntityState.Unchanged);
                // Computed before SaveChanges because a successful save returns tracked entries to
                // Unchanged; any Added, Modified or Deleted entry makes this true.
                ModelChanged = changedEntries.Count() > 0;
                Model.SaveChanges();
            }

            return true;
        }

        public bool ModelChanged
        {
            get;
            private set;
        }

        public bool AutoDispose
        {
            get;
            set;
        }

        private IUiCommand applyCommand;
    }
}
