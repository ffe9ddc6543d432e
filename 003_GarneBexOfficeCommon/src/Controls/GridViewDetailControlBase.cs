/*
 * Base for grid column detail editors. Setting ConfigDetail calls the virtual UpdateControls to
 * fill the controls. Unless Populating is set, HandleDataChange calls UpdateConfigDetail to copy
 * the controls back and then raises OnDetailChanged.
 */
using System;
using System.Windows.Controls;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;

namespace GarneBex.OfficeCommon.Controls
{
    public class GridViewDetailControlBase : UserControl
    {
        private TrialBalanceGridConfigDetail _configDetail;
        public TrialBalanceGridConfigDetail ConfigDetail { get { return _configDetail; } set { _configDetail = value; UpdateControls(); } }

        public event EventHandler OnDetailChanged;
        protected void RaiseDetailChangedEvent()
        {
            if (OnDetailChanged != null)
                OnDetailChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Subclasses set this around programmatic control updates so HandleDataChange ignores
        /// them.
        /// </summary>
        protected bool Populating;

        protected void HandleDataChange()
        {
            if (Populating)
                return;
            UpdateConfigDetail();
            RaiseDetailChangedEvent();
        }
        public virtual void UpdateControls()
        { }

        public virtual void UpdateConfigDetail()
        { }

    }
}
