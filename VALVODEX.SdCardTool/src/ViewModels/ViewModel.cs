/*
 * Base view model with empty hooks that the window base calls when waiting starts and ends.
 */
using Livet;

namespace VALVODEX.SdCardTool.ViewModels
{
    public abstract class ViewModel : Livet.ViewModel
    {
        public virtual void StartingWaiting()
        {

        }
        public virtual void FinishedWaiting()
        {

        }
    }
}
