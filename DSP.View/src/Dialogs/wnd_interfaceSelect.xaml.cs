/*
 * Lets the user pick a network card's IP address in a WPF dialog. The constructor loads the card
 * list, marks the card matching the caller's current address, and starts a background loop that
 * re-reads the cards every 500 ms until the window closes. OK returns the marked card's address
 * through SelectedIpaddress, falling back to the first listed card; Cancel sets DialogResult to
 * false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DSP.View.AES67;

namespace DSP.View.Dialogs
{
    public partial class wnd_interfaceSelect
    {
        public IPAddress SelectedIpaddress { get; set; }
        private bool _run;
        private IPAddress _currentIpaddress;
        public wnd_interfaceSelect(IPAddress currentIpaddress)
        {
            SelectedIpaddress = null;
            _run = false;
            _currentIpaddress = IPAddress.None;
            InitializeComponent();
            // This must be set before InitData so the matching card can be marked.
            _currentIpaddress = currentIpaddress;
            InitData();
        }

        private void InitData()
        {
            try
            {
                var item = new ObservableCollection<NetWorkCard>(CommUDP.GetNetworkCardsInfo());
                foreach (var networkCard in item)
                {
                    if (networkCard.Ipaddress.Equals(_currentIpaddress))
                    {
                        networkCard.IsSelect = true;
                    }
                }
                list.ItemsSource = item;
                // _run is set before the polling task starts; otherwise the loop would exit at
                // once.
                _run = true;
                Task.Factory.StartNew(GetNetworkCardsInfo);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                throw;
            }
            
        }

        private void bntCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        private void bntOkClick(object sender, RoutedEventArgs e)
        {
            SelectedIpaddress = null;
            // If several cards are marked, the last one in list order wins.
            foreach (NetWorkCard card in list.ItemsSource)
            {
                if (card.IsSelect)
                    SelectedIpaddress = card.Ipaddress;
            }
            if (SelectedIpaddress == null && list.Items.Count > 0)
            {
                SelectedIpaddress = ((NetWorkCard)list.Items[0]).Ipaddress;
            }
            DialogResult = true;
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Clearing _run ends the polling loop within about one 500 ms sleep.
            _run = false;
        }
        private void GetNetworkCardsInfo()
        {
            while (_run)
            {
                List<NetWorkCard> listTemp = CommUDP.GetNetworkCardsInfo();
                // The list is replaced only when the number of cards changes; other changes with
                // the same count are not shown.
                if (list.Items.Count != listTemp.Count)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // The swap goes through the Dispatcher because ItemsSource is owned by the
                        // UI thread.
                        list.ItemsSource = listTemp;
                    }));
                  
                }
                Thread.Sleep(500);
            }
        }
    }
}
