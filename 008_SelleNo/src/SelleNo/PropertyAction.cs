using System;
using System.Windows.Forms;

namespace SelleNo
{
    public static class PropertyAction
    {
        static private string _ClassName = "";
        static private string _AttributeName = "";

        /// <summary>
        /// Show Select Class Dialog
        /// </summary>
        /// <returns>Klassenname</returns>
        public static event DelegateShowSelectClassDialog EvtShowSelectClassDialog = null;

        /// <summary>
        /// Show Select Class Attribute Dialog
        /// </summary>
        /// <param name="Klassename"></param>
        /// <returns>Attrubutname</returns>
        public static event DelegateShowSelectAttributeDialog EvtShowSelectClassAttributeDialog = null;

        /// <summary>
        /// Raises the event and then returns whatever a handler passed to SetClassName. With no
        /// handler, the previously stored name comes back, which is empty before any call.
        /// </summary>
        public static string ShowSelectClassDialog()
        {
            if (EvtShowSelectClassDialog != null)
                EvtShowSelectClassDialog();
            return _ClassName;
        }

        /// <summary>
        /// Same pattern for attributes: the handler receives the section and reports its choice
        /// through SetAttributeName.
        /// </summary>
        public static string ShowSelectClassAttributeDialog(PlanControlClassSection section)
        {
            if (EvtShowSelectClassAttributeDialog != null)
                EvtShowSelectClassAttributeDialog(section);
            return _AttributeName;
        }

        /// <summary>
        /// Set Class Name from PropertyManager.
        /// </summary>
        /// <param name="sClassName"></param>
        public static void SetClassName(string sClassName)
        {
            _ClassName = sClassName;
        }

        /// <summary>
        /// Set Class Attribute Name from PropertyManager.
        /// </summary>
        /// <param name="sAttributeName"></param>
        public static void SetAttributeName(string sAttributeName)
        {
            _AttributeName = sAttributeName;
        }
    }
}
