/*
 * Shows a device-selection dialog that lets the user pick which devices to upgrade. The
 * constructor clears every device's IsSelected flag, attaches d_PropertyChanged to each device,
 * then Init fills the view model and preselects the current device. From then on d_PropertyChanged
 * keeps a first-in-first-out queue of selected devices and caps it at two. Selecting a third
 * device deselects the oldest one. btn_upgrade_Click copies the selected devices into
 * UpgradeDeviceList and closes with DialogResult true, but only if at least one is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DSP.Theme.Controls;
using DSP.ViewModels;
using DSP.Models;

namespace DSP.View.Dialogs
{
    public partial class UpgradeAll : Window
    {
        /// <summary>
        /// View model used as DataContext; its DeviceList is the list the dialog shows and the one
        /// every button handler reads.
        /// </summary>
        private NMCDeviceListViewModel _vm     = new NMCDeviceListViewModel();
        private List<NMCDevice>        _allDev = null;
        private List<NMCDevice>        _alUpgradeDev = new List<NMCDevice>();
        /// <summary>
        /// Selected devices in the order they were checked, oldest at the head; d_PropertyChanged
        /// keeps it at no more than two entries.
        /// </summary>
        private Queue<NMCDevice>       _ckDevList=new Queue<NMCDevice>();
        /// <summary>
        /// Result read by the caller after the dialog closes; btn_upgrade_Click appends to it, so
        /// it starts empty only when nothing was assigned before.
        /// </summary>
        public List<NMCDevice> UpgradeDeviceList { get { return _alUpgradeDev; } set { _alUpgradeDev = value; } }  
        
        public UpgradeAll(List<NMCDevice> mDeviceList, Visibility titleVisibility = Visibility.Visible)
        {
            InitializeComponent();
            // Cleared before the handler is attached, so these resets never reach the selection
            // queue.
            mDeviceList.ForEach(who => who.IsSelected = false);

            foreach (NMCDevice d in mDeviceList)
            {
                // Removing before adding leaves exactly one subscription per device, even when a
                // device already carries this handler from an earlier dialog.
                d.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.d_PropertyChanged);
                d.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.d_PropertyChanged);
            }

            this._allDev        = mDeviceList;
            this.DataContext    = this._vm;
            this.Init();

            this.lab_title.Visibility = titleVisibility;
        }

        private void d_PropertyChanged(object c, System.ComponentModel.PropertyChangedEventArgs d)
        {
            if (d.PropertyName.Equals("IsSelected"))
            {
                NMCDevice dev = c as NMCDevice;
                if (dev != null)
                {
                    if (dev.IsSelected)
                    {
                        // Deselecting the head re-enters this handler through the else branch,
                        // which dequeues it before the new device is added. Example: queue [A,B],
                        // C checked, A is unchecked and dequeued, giving [B,C].
                        if (_ckDevList.Count >= 2)
                        {
                            NMCDevice preCue = _ckDevList.Peek();
                            preCue.IsSelected = false;
                            _ckDevList.Enqueue(dev);
                        }
                        else
                        {
                            _ckDevList.Enqueue(dev);
                        }
                    }
                    else
                    {
                        // Devices are matched by IPAddr text. With at most two entries, a device
                        // that is not the head must be second. Example: queue [B,C], C unchecked,
                        // B and C are dequeued and B is re-enqueued, giving [B].
                        if (_ckDevList.Contains(dev))
                        {
                            NMCDevice dequ=_ckDevList.Peek();
                            if(dequ.IPAddr.ToString().Equals(dev.IPAddr.ToString()))
                            {
                                _ckDevList.Dequeue();
                            }
                            else
                            {
                                NMCDevice check = _ckDevList.Dequeue();
                                _ckDevList.Dequeue();
                                _ckDevList.Enqueue(check);
                            }
                        }
                    }
                }
            }
        }

        private void Init()
        {
            // Devices are added in name order. The handlers are already attached, so preselecting
            // the current device here also puts it into the selection queue.
            this._allDev.OrderBy(who => who.Name)
                        .ToList()
                        .ForEach(who =>
                            {
                                this._vm.DeviceList.Add(who);
                                if (NMCDevManager.CurrentDevice != null && who.IPAddr.Equals(NMCDevManager.CurrentDevice.IPAddr))
                                {
                                    who.IsSelected = true;
                                }
                            });
        }

        private void btn_upgrade_Click(object sender, RoutedEventArgs e)
        {
            this._vm.DeviceList.Where(who => who.IsSelected)
                               .ToList()
                               .ForEach(who =>
                                   {
                                       _alUpgradeDev.Add(who);
                                   });

            // With nothing selected the dialog stays open and DialogResult is not set.
            if (_alUpgradeDev.Count == 0)
            {
                return;
            }

            this.DialogResult = true;
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void check_All_Checked(object sender, RoutedEventArgs e)
        {
            // Each assignment passes through d_PropertyChanged, so past the second device every
            // new selection deselects the oldest one.
            foreach (NMCDevice d in this._vm.DeviceList)
            {
                d.IsSelected = true;
            }
        }

        private void check_All_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (NMCDevice d in this._vm.DeviceList)
            {
                d.IsSelected = false;
            }
        }
    }
}
