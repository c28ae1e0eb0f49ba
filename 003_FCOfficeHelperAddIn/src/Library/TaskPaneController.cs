/*
 * Declares TaskPaneController, a class with only an empty public constructor; it holds no state
 * and defines no behaviour.
 */
using AddinExpress.XL;
using AddinExpress.WD;
using AddinExpress.PP;
using AddinExpress.MSO;
using FC_OfficeHelper_AddIn.Commands;
using FC_OfficeHelper_AddIn.View;
using Microsoft.Office.Core;
using Telerik.WinControls.UI;
using FC_OfficeHelper_AddIn;
using ZENLANIX.Common;

namespace FC_OfficeHelper_AddIn.Library
{
    public class TaskPaneController
    {
        public TaskPaneController()
        {
        }
    }
}
