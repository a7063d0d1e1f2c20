#pragma warning disable 1591

using System.Linq;

namespace DSP.View.UserControls.Dante {
    
    
    /// <summary>
    /// us_route
    /// </summary>
    public partial class us_route : System.Windows.Controls.UserControl {
        private DSP.Theme.Controls.StatusButton[,] _statusButntons;
        
        public string _recDeviceName;
        
        public string _transDeviceName;
        
        private int _TxChannels;
        
        private int _RxChannels;
        
        private DSP.Models.Dante _danteRx;
        
        private DSP.Models.Dante _danteTx;
        
        private System.Windows.Style _statusButtonStyle;
        
        private bool _IsLocked;
        
        private bool _IsMouseEvent = true;
        
        private bool _expanderTx = false;
        
        private bool _expanderRx = false;
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public us_route(DSP.Models.Dante danteRx, DSP.Models.Dante danteTx) {
            this.InitializeComponent();
            _statusButtonStyle = ((System.Windows.Style)(this.TryFindResource("StatusButtonStyle")));
            initMsg();
            this.Loaded += (s, args) => initMsg();
            this.Unloaded += (s, args) => releaseMsg();
            _TxChannels = danteTx.ListChanTx.Count;
            _RxChannels = danteRx.ListChanRx.Count;
            _danteRx = danteRx;
            _danteTx = danteTx;
            _IsLocked = danteRx.IsLocked || danteTx.IsLocked;
            _recDeviceName = danteRx.DevName;
            _transDeviceName = danteTx.DevName;
            this.grid_main.RowDefinitions[0].Height = new System.Windows.GridLength(20.00, System.Windows.GridUnitType.Pixel);
            this.grid_main.ColumnDefinitions[0].Width = new System.Windows.GridLength(20.00, System.Windows.GridUnitType.Pixel);
            this.grid_main.RowDefinitions[1].Height = new System.Windows.GridLength(0.00, System.Windows.GridUnitType.Pixel);
            this.grid_main.ColumnDefinitions[1].Width = new System.Windows.GridLength(0.00, System.Windows.GridUnitType.Pixel);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void checkInitTable() {
            if ((_statusButntons != null)) {
                return;
            }
            CreateTable();
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void initMsg() {
            releaseMsg();
            DSP.Protocol.MsgManager.DanteRouteMouseMoved += this.OnDanteRouteMouseMoved;
            DSP.Protocol.MsgManager.DanteRxchannelChanged += this.OnDanteRxchannelChanged;
            DSP.Protocol.MsgManager.DanteExpanderButtonCheckChanged += this.OnDanteExpanderButtonCheckChanged;
            DSP.Protocol.MsgManager.CancelDanteRoute += this.OnToolsCancelDanteRoute;
            DSP.Protocol.MsgManager.DanteExpanderAll += this.OnToolsDanteExpanderAll;
            DSP.Protocol.MsgManager.DanteLockRes += this.OnDanteLockRes;
        }
        
        private void releaseMsg() {
            DSP.Protocol.MsgManager.DanteRouteMouseMoved -= this.OnDanteRouteMouseMoved;
            DSP.Protocol.MsgManager.DanteRxchannelChanged -= this.OnDanteRxchannelChanged;
            DSP.Protocol.MsgManager.DanteExpanderButtonCheckChanged -= this.OnDanteExpanderButtonCheckChanged;
            DSP.Protocol.MsgManager.CancelDanteRoute -= this.OnToolsCancelDanteRoute;
            DSP.Protocol.MsgManager.DanteExpanderAll -= this.OnToolsDanteExpanderAll;
            DSP.Protocol.MsgManager.DanteLockRes -= this.OnDanteLockRes;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDanteLockRes(object sender, DSP.Protocol.NetEventArgs e) {
            try {
                DSP.Protocol.DataStructs.dante_lock lockData = ((DSP.Protocol.DataStructs.dante_lock)(e.obj));
                if (((_recDeviceName == lockData.device_name) 
                            || (_transDeviceName == lockData.device_name))) {
                    if ((lockData.locked == 1)) {
                        _IsLocked = true;
                    }
                    else {
                        _IsLocked = false;
                    }
                }
            }
            catch (System.Exception ex) {
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnToolsDanteExpanderAll(object sender, DSP.Protocol.NetEventArgs e) {
            _IsMouseEvent = false;
            ExpanderTx = ((bool)(e.obj));
            ExpanderRx = ((bool)(e.obj));
            this.btn_expander.IsChecked = ExpanderRx && ExpanderTx;
            _IsMouseEvent = true;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnToolsCancelDanteRoute(object sender, DSP.Protocol.NetEventArgs e) {
            string deviceName = e.tag.ToString();
            int canceledRx = ((int)(e.tag2));
            int canceledTx = ((int)(e.obj));
            if (((_statusButntons != null) 
                        && (_recDeviceName == deviceName))) {
                for (int Rx = 0; (Rx < _TxChannels); Rx++) {
                    if ((canceledRx != Rx)) {
                        if ((_statusButntons[Rx, canceledTx] != null)) {
                            _statusButntons[Rx, canceledTx].ButtonStatus = 0;
                        }
                    }
                }
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDanteRxchannelChanged(object sender, DSP.Protocol.NetEventArgs e) {
            try {
                if ((e.obj == null)) {
                    return;
                }
                DSP.Protocol.DataStructs.dante_rxchannel_change_t data = ((DSP.Protocol.DataStructs.dante_rxchannel_change_t)(e.obj));
                if ((((_recDeviceName == data.device_name) 
                            && (_transDeviceName == data.sub_device)) 
                            || ((_recDeviceName == data.device_name) 
                            && (data.is_sub == 0)))) {
                    _danteRx.ListChanRx[(data.channel - 1)].Name = data.rxchannel_name;
                    if ((_statusButntons == null)) {
                        return;
                    }
                    this.Dispatcher.BeginInvoke(((System.Action)(() => {
                        if ((data.is_sub == 0)) {
                            for (int Tx = 0; (Tx < _statusButntons.GetLength(0)); Tx++) {
                                _statusButntons[Tx, (data.channel - 1)].ButtonStatus = 0;
                            }
                            _danteRx.ListChanRx[(data.channel - 1)].Status = ((int)(data.status));
                        }
                        else if ((data.is_sub == 1)) {
                            DSP.Models.DanteChan chan = _danteTx.ListChanTx.FirstOrDefault(c=>c.Name == data.txchannel_name);
                            if ((chan != null)) {
                                DSP.Protocol.MsgManager.NotifyCancelDanteRoute(_recDeviceName, chan.Index, (data.channel - 1));
                                _statusButntons[chan.Index, (data.channel - 1)].ButtonStatus = ((int)(data.status));
                                _danteRx.ListChanRx[(data.channel - 1)].Status = ((int)(data.status));
                            }
                        }
                    })));
                }
            }
            catch (System.Exception ex) {
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDanteRouteMouseMoved(object sender, DSP.Protocol.NetEventArgs e) {
            int[] pos = ((int[])(e.tag));
            string[] devices = ((string[])(e.tag2));
            bool isHighlight = ((bool)(e.obj));
            Highlight(pos, devices, isHighlight);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDanteExpanderButtonCheckChanged(object sender, DSP.Protocol.NetEventArgs e) {
            _IsMouseEvent = false;
            if ((e.tag.ToString() == _danteTx.DevName)) {
                ExpanderTx = ((bool)(e.obj));
            }
            if ((e.tag2.ToString() == _danteRx.DevName)) {
                ExpanderRx = ((bool)(e.obj));
            }
            this.btn_expander.IsChecked = ExpanderRx && ExpanderTx;
            _IsMouseEvent = true;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateTable() {
            this.grid_route.Children.Clear();
            this.grid_route.ColumnDefinitions.Clear();
            this.grid_route.RowDefinitions.Clear();
            for (int i = 0; (i < _TxChannels); i++) {
                this.grid_route.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition() {
                            Width = new System.Windows.GridLength(20.00)});
            }
            for (int i = 0; (i < _RxChannels); i++) {
                this.grid_route.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() {
                            Height = new System.Windows.GridLength(20.00)});
            }
            _statusButntons = new DSP.Theme.Controls.StatusButton[_TxChannels, _RxChannels];
            for (int j = 0; (j < _TxChannels); j++) {
                for (int i = 0; (i < _RxChannels); i++) {
                    try {
                        DSP.Theme.Controls.StatusButton t_Route = new DSP.Theme.Controls.StatusButton();
                        t_Route.Width = 20;
                        t_Route.Height = 20;
                        int[] pos = new int[2] {j, i};
                        t_Route.Tag = pos;
                        if ((_statusButtonStyle != null)) {
                            t_Route.Style = _statusButtonStyle;
                        }
                        if (((_danteRx != null) 
                                    && _danteRx.ListRoute.ContainsKey(i))) {
                            if ((_danteRx.ListRoute[i].ContainsKey(_transDeviceName) && _danteRx.ListRoute[i][_transDeviceName][0]==j+1)) {
                                t_Route.ButtonStatus = _danteRx.ListRoute[i][_transDeviceName][1];
                                _danteRx.ListChanRx[i].Status = t_Route.ButtonStatus;
                                DSP.Protocol.MsgManager.NotifyCancelDanteRoute(_recDeviceName, j, i);
                                if ((t_Route.ButtonStatus != 0)) {
                                    _danteRx.ListChanRx[i].ConnectedTo= this._danteTx.ListChanTx[j].Name + " on " + this._transDeviceName;
                                }
                            }
                        }
                        t_Route.MouseEnter += this.DanteRoute_MouseEnter;
                        t_Route.MouseLeave += this.DanteRoute_MouseLeave;
                        t_Route.Margin = new System.Windows.Thickness(0.00);
                        if ((_transDeviceName != _recDeviceName)) {
                            t_Route.Click += this.DanteRoute_Click;
                        }
                        this.grid_route.Children.Add(t_Route);
                        System.Windows.Controls.Grid.SetRow(t_Route, i);
                        System.Windows.Controls.Grid.SetColumn(t_Route, j);
                        _statusButntons[j, i] = t_Route;
                        t_Route.Padding = new System.Windows.Thickness(0.00);
                    }
                    catch (System.Exception ex) {
                    }
                }
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DanteRoute_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            DSP.Theme.Controls.StatusButton status = (sender as DSP.Theme.Controls.StatusButton);
            if ((status != null)) {
                int[] pos = ((int[])(status.Tag));
                DSP.Protocol.MsgManager.NotifyMsg_DanteRouteMouseMoved(pos, new [] {_transDeviceName, _recDeviceName}, false);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DanteRoute_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            DSP.Theme.Controls.StatusButton status = (sender as DSP.Theme.Controls.StatusButton);
            if ((status != null)) {
                int[] pos = ((int[])(status.Tag));
                DSP.Protocol.MsgManager.NotifyMsg_DanteRouteMouseMoved(pos, new [] {_transDeviceName, _recDeviceName}, true);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DanteRoute_Click(object sender, System.Windows.RoutedEventArgs e) {
            if ((_IsLocked == true)) {
                return;
            }
            DSP.Theme.Controls.StatusButton status = (sender as DSP.Theme.Controls.StatusButton);
            if ((status != null)) {
                DSP.Protocol.DataStructs.dante_subscript route = new DSP.Protocol.DataStructs.dante_subscript();
                route.device_name = _recDeviceName;
                route.sub_device_name = _transDeviceName;
                int[] pos = ((int[])(status.Tag));
                route.channel=((byte)((pos[1] + 1)));
                route.sub_channel = _danteTx.ListChanTx[pos[0]].Name;
                route.is_sub=((status.ButtonStatus == 0) ? ((byte)(1)) : ((byte)(0)));
                if ((route.is_sub == 0)) {
                    status.ButtonStatus = 0;
                }
                else {
                    status.ButtonStatus = 35;
                    DSP.Protocol.MsgManager.NotifyCancelDanteRoute(_recDeviceName, pos[0], pos[1]);
                }
                _danteRx.ListChanRx[pos[1]].Status = status.ButtonStatus;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CycleToggleButton_Checked(object sender, System.Windows.RoutedEventArgs e) {
            if ((_IsMouseEvent == true)) {
                DSP.Protocol.MsgManager.NotifyDanteExpanderButtonCheckChanged(_danteTx.DevName, _danteRx.DevName, true);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CycleToggleButton_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            if ((_IsMouseEvent == true)) {
                DSP.Protocol.MsgManager.NotifyDanteExpanderButtonCheckChanged(_danteTx.DevName, _danteRx.DevName, false);
            }
        }
        
        public bool ExpanderTx {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return _expanderTx;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((_expanderTx != value)) {
                    _expanderTx = value;
                    if ((_expanderRx && _expanderTx)) {
                        this.checkInitTable();
                    }
                    if ((value == true)) {
                        this.grid_main.ColumnDefinitions[1].Width = new System.Windows.GridLength(((double)(((20 * _TxChannels) 
                                            + 2))), System.Windows.GridUnitType.Pixel);
                    }
                    else {
                        this.grid_main.ColumnDefinitions[1].Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                    }
                }
            }
        }
        
        public bool ExpanderRx {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return _expanderRx;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((_expanderRx != value)) {
                    _expanderRx = value;
                    if ((_expanderRx && _expanderTx)) {
                        this.checkInitTable();
                    }
                    if ((value == true)) {
                        this.grid_main.RowDefinitions[1].Height = new System.Windows.GridLength(((double)(((20 * _RxChannels) 
                                            + 2))), System.Windows.GridUnitType.Pixel);
                    }
                    else {
                        this.grid_main.RowDefinitions[1].Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                    }
                }
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDanteExpanderButtonCheckChanged(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            DSP.Protocol.MsgManager.NotifyDanteExpanderButtonCheckChanged(string.Empty, this._danteRx.DevName, !ExpanderRx);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDanteTxExpanderButtonCheckChanged(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            DSP.Protocol.MsgManager.NotifyDanteExpanderButtonCheckChanged(this._danteTx.DevName, string.Empty, !ExpanderTx);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Highlight(int[] c, string[] d, bool e) {
            try {
                if ((_statusButntons == null)) {
                    return;
                }
                if ((d[0] == _transDeviceName)) {
                    for (int Rx = 0; (Rx < _statusButntons.GetLength(1)); Rx++) {
                        _statusButntons[c[0], Rx].IsHighlight = e;
                    }
                }
                if ((d[1] == _recDeviceName)) {
                    for (int Tx = 0; (Tx < _statusButntons.GetLength(0)); Tx++) {
                        _statusButntons[Tx, c[1]].IsHighlight = e;
                    }
                }
            }
            catch (System.Exception ex) {
            }
        }
    }
}
