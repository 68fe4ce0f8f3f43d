/*
 * Base for wizard pages with a description and an IsCurrentPage flag that raises a change only
 * when its value changes. Its enter and exit hooks do nothing by default, and OnPageExit returns
 * true.
 */
namespace RENDANOR.LTT.ViewModels.Base
{
    public abstract class WizardPageViewModelBase : DialogViewModelBase
    {
        private bool _isCurrentPage;

        public string PageDescription { get; protected set; }

        public bool IsCurrentPage
        {
            get => _isCurrentPage;
            set
            {
                if (value == _isCurrentPage)
                    return;
                _isCurrentPage = value;
                OnPropertyChanged("IsCurrentPage");
            }
        }

        public virtual void OnPageEnter()
        {
        }

        public virtual bool OnPageExit()
        {
            return true;
        }
    }
}
