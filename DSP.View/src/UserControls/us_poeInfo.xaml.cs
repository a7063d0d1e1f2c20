/*
 * Keeps a grid of PoE entries in step with incoming PoE reports. The constructor subscribes to
 * MsgManager.PoeReportted. Each report updates the ListPOE entry whose device name matches, and
 * also the current device when it is the same one. Loading binds the grid to that same list.
 */
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace DSP.View.UserControls
{
    public partial class us_poeInfo : UserControl
    {
        public us_poeInfo()
        {
            InitializeComponent();
            MsgManager.PoeReportted += MsgManager_PoeReportted;
        }

        void MsgManager_PoeReportted(object c, NetEventArgs d)
        {
            // Any exception, such as d.obj not being a poe_device_report, is swallowed and the
            // report is dropped.
            try
            {
                poe_device_report poeReport = (poe_device_report)d.obj;
                // Reports for device names not in ListPOE change nothing.
                var dt = CommonData._danteMainViewModel.ListPOE.FirstOrDefault(nd => nd.DevName == poeReport.device_name);
                if(null!=dt)
                {
                    dt.POEStatus = (int)poeReport.poe_status.status ;
                    dt.TEMP = (int)poeReport.poe_status.temprature;
                    // Joins level_H and level_L into one integer, then negates and doubles it.
                    dt.Level =  -DataConvert.BytesToInt(new byte[] { poeReport.poe_status.level_H, poeReport.poe_status.level_L }, 0, 2) * 2;
                    if (null != CommonData.CurrentDante && dt.DevName == CommonData.CurrentDante.DevName)
                    {
                        CommonData.CurrentDante.POEStatus = dt.POEStatus;
                        CommonData.CurrentDante.TEMP = dt.TEMP;
                        CommonData.CurrentDante.Level = dt.Level;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadGridData();
        }

        private void LoadGridData()
        {
            // Binds the shared list itself, the one the report handler updates.
            datagrid.ItemsSource = CommonData._danteMainViewModel.ListPOE;
        }
    }
}
