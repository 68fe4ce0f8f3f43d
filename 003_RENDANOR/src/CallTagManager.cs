/*
 * Keeps a current and a previous tag object under one lock. Each SetNewTag moves the current tag
 * to previous and makes a fresh object, so every tag is a distinct identity.
 */
namespace LogicFactory.Modules.Common
{
class CallTagManager
{






    public void SetNewTag()
    {
        // Both fields change inside one lock, so readers never see the previous tag equal to the
        // new current one.
        lock (Lock) {
            previousTag = currentTag;
            currentTag = new object();
        }
    }

    public object GetCurrentTag()
    {
        lock (Lock) {
            return currentTag;
        }
    }

    public object GetPreviousTag()
    {
        lock (Lock) {
            return previousTag;
        }
    }

    object currentTag = new object();
    object previousTag = new object();


    readonly object Lock = new object();
}
}
