/*
 * Moves through an ordered page list that CreatePages fills on the first read of Pages. Back and
 * Next commands test the current index, call OnPageExit on the page being left and OnPageEnter on
 * the page reached. The CurrentPage setter clears IsCurrentPage on the old page, sets it on the
 * new one and announces IsOnLastPage. OnApply runs OnPageExit on the current page before the base
 * save.
 */
using System.Collections.Generic;

using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Resources;

namespace RENDANOR.LTT.ViewModels.Base
{
    public class WizardViewModelBase : DialogViewModelBase
    {
        public IUiCommand MovePreviousCommand
        {
            get
            {
                if (movePreviousCommand == null)
                {
                    movePreviousCommand = new UiCommand(Resources.Resources.TXT_BACK, Resources.Resources.TXT_BACK, new DelegateCommand(
                        (object param) => { MoveToPreviousPage(); },
                        (object param) => { return CanMoveToPreviousPage; }
                    ));
                }
                return movePreviousCommand;
            }
        }

        private bool CanMoveToPreviousPage
        {
            get => CurrentPageIndex > 0;
        }

        private void MoveToPreviousPage()
        {
            // The return value of OnPageExit is not checked, so the move happens either way.
            CurrentPage.OnPageExit();
            // Example: with three pages and index 1 current, this goes to Pages[0].
            CurrentPage = Pages[CurrentPageIndex - 1];
            CurrentPage.OnPageEnter();
        }

        public IUiCommand MoveNextCommand
        {
            get
            {
                if (moveNextCommand == null)
                {
                    moveNextCommand = new UiCommand(Resources.Resources.TXT_NEXT, Resources.Resources.TXT_NEXT, new DelegateCommand(
                        (object param) => { MoveToNextPage(); },
                        (object param) => { return CanMoveToNextPage; }
                    ));
                }
                return moveNextCommand;
            }
        }

        private bool CanMoveToNextPage
        {
            get => CurrentPageIndex < Pages.Count - 1;
        }

        private void MoveToNextPage()
        {
            // Checked again because Execute can be called without CanExecute.
            if (CurrentPageIndex < Pages.Count - 1)
            {
                CurrentPage.OnPageExit();
                CurrentPage = Pages[CurrentPageIndex + 1];
                CurrentPage.OnPageEnter();
            }
        }

        public WizardPageViewModelBase CurrentPage
        {
            get => currentPage;
            private set
            {
                if (value == currentPage)
                    return;

                if (currentPage != null)
                    currentPage.IsCurrentPage = false;

                currentPage = value;

                if (currentPage != null)
                    currentPage.IsCurrentPage = true;

                OnPropertyChanged("CurrentPage");
                OnPropertyChanged("IsOnLastPage");
            }
        }

        public bool IsOnLastPage
        {
            // Example: with no pages and no current page, both sides are -1, so this reports true.
            get => CurrentPageIndex == Pages.Count - 1;
        }

        public IList<WizardPageViewModelBase> Pages
        {
            get
            {
                // When CreatePages adds nothing, each later read calls it again. The base
                // CreatePages reads Pages only after pages has items, so it does not recurse.
                if (pages.Count == 0)
                {
                    CreatePages();
                }

                return pages;
            }
        }

        protected int CurrentPageIndex
        {
            // IndexOf gives the current page's position, and -1 means there is no current page.
            get => CurrentPage != null ? Pages.IndexOf(CurrentPage) : -1;
        }

        public override bool OnApply()
        {
            if (CurrentPage != null)
                CurrentPage.OnPageExit();

            return base.OnApply();
        }

        protected virtual void CreatePages()
        {
            // An override that calls AddPage first and then this base method starts on the first
            // page; calling the base first selects nothing.
            if (pages.Count > 0)
            {
                CurrentPage = Pages[0];
            }
        }

        protected void AddPage(WizardPageViewModelBase page)
        {
            // Pages appear in the order AddPage is called.
            pages.Add(page);
        }

        private IUiCommand movePreviousCommand;
        private IUiCommand moveNextCommand;
        private WizardPageViewModelBase currentPage;
        private IList<WizardPageViewModelBase> pages = new List<WizardPageViewModelBase>();
    }
}
