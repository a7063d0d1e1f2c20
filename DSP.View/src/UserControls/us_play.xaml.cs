/*
 * Plays one device's playlist through an NAudio DirectSoundOut chosen by player.MediaGuid, driven
 * by the control's buttons, by events from the device's message manager keyed by DevIP, and by
 * remote PLAYER control messages. Starting a track runs playFile, which calls DirectSoundOut_Init
 * to release the old output and build a new one, calls ReturnSampleProvider to build the reader,
 * channel and meter chain, then calls Init, sets the volume and calls Play. Every stop goes
 * through StopPlay: callers first set stopRequest, and OnPlaybackStopped reads it to advance, go
 * back, repeat or end. The shared state is playLists (rebuilt from player._PlayList by
 * coverFrom_PlayList_2_ListPL_List), currentPlayList, playingIndex and stopRequest; the last three
 * are kept as object fields and read through unboxing getters. A one-second timer marshals
 * progress, elapsed time and status reports onto the dispatcher.
 */
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using DSP.ViewModels;
using DSP.Theme.Controls.Dialogs;
using SimpleMvvmToolkit;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DSP.View.UserControls
{
    public partial class us_play : UserControl
    {

        /// <summary>
        /// Raised by Element_MouseDoubleClick_1 on a left double click, with null sender and null
        /// args.
        /// </summary>
        public event EventHandler<EventArgs> PlaylistClicked;

        //播放器
        private IWavePlayer wavePlayer;
        //播放器的音轨类型与手动停止标志（NAudio 的输出没有这两项）
        private Enum_TrackType trackType;
        /// <summary>
        /// Set to true by StopPlay just before it stops the output.
        /// </summary>
        private bool isManuStop;

        /// <summary>
        /// Key into HelperCollection.DicMsgManager and PlayerViewModel.DicPlayers, and the value
        /// that PlayerMsgRecivedHandler compares against to accept remote messages.
        /// </summary>
        public IPAddress DevIP;

        //音频对象
        private AudioFileReader audioFileReader;

        /// <summary>
        /// Built by ReturnSampleProvider as a closure over the current SampleChannel and cleared by
        /// releaseAudio, so it exists only while a track is loaded; c_slider_ValueChanged checks it
        /// for null before calling it.
        /// </summary>
        private Action<float> setVolume;

        //时长进度更新管理器
        private System.Timers.Timer progressTimer;
        //自动播放下一首计时器
        private System.Timers.Timer autoPlayTimer;

        //播放进度是否变化
        private bool isProgressChanging;

        //播放曲目在播放列表的位置
        private object playingIndex;

        //播放控制线程请求标志
        private object stopRequest;

        //播放器所有播放列表
        private Dictionary<PlayList, Dictionary<int, PlayItem>> playLists;

        //当前播放列表
        private object currentPlayList;

        //播放控制器
        private Models.Player player;

        /// <summary>
        /// The order matters: timers and boxed state exist before InitializeComponent. playerInit
        /// then wires the timer, builds playLists and registers this Player for the device.
        /// loadPlayerInfo runs last and may overwrite the Player's data from the config file and
        /// rebuild the lists.
        /// </summary>
        public us_play(Models.Player player, IPAddress devIp)
        {
            progressTimer = new System.Timers.Timer();
            autoPlayTimer = new System.Timers.Timer();
            // -1 means no item is playing; addPlayItemFromHead adds one to it, so the next
            // automatic play starts at index 0.
            playingIndex = -1;
            stopRequest = STOP.AUTO;
            playLists = new Dictionary<PlayList, Dictionary<int, PlayItem>>();
            // A default pair has a null Key, and every "GetCurrentPlayList().Key != null" test in
            // this class treats that as "no list selected".
            currentPlayList = new KeyValuePair<PlayList, Dictionary<int, PlayItem>>();
            DevIP = devIp;
            //播放控制器
            this.player = player;
            //界面控件初始化
            this.InitializeComponent();
            playerInit();
            registEvents();
            // Unloaded drops every subscription, so each load registers them again.
            this.Loaded += (s, e) => { unregistEvents(); registEvents(); };
            // Binds the injected Player as the view model; loadPlayerInfo calls this again after
            // loading data.
            setDataContext();
            loadPlayerInfo();
        }

        //当前播放列表
        private KeyValuePair<PlayList, Dictionary<int, PlayItem>> GetCurrentPlayList()
        {
            // currentPlayList is held as object so it can be locked; this cast unboxes it, and it
            // holds a KeyValuePair from the constructor onward.
            return (KeyValuePair<PlayList, Dictionary<int, PlayItem>>)currentPlayList;
        }

        //当前播放曲目位置
        private int GetPlayingIndex()
        {
            // playingIndex always holds a boxed int, so the cast cannot fail on the values this
            // class assigns.
            return (int)playingIndex;
        }

        //当前播放控制请求
        private STOP GetStopRequest()
        {
            // Unboxes the follow-up action that OnPlaybackStopped will take.
            return (STOP)stopRequest;
        }

        //加载配置文件
        private void loadPlayerInfo()
        {
            // Reads player.config from the executable's folder. Any failure (missing folder
            // access, bad JSON) is swallowed, so the player simply keeps its current data.
            try
            {
                // The path comes from the process's main module, not the working directory, so
                // launching from another folder still finds the file.
                string assemblyPath = Process.GetCurrentProcess().MainModule.FileName;
                string appDir = Path.GetDirectoryName(assemblyPath);
                string configPath = Path.Combine(appDir, "player.config");

                // 检查配置文件是否存在
                if (File.Exists(configPath))
                {
                    string json_pl = File.ReadAllText(configPath);
                    // If parsing yields null, the data is not copied, but the playlist events are
                    // still re-registered and the lists are still rebuilt.
                    Models.Player pp = DSP.Common.JsonHelper.JsonToObject<Models.Player>(json_pl);
                    if (pp != null)
                    {
                        player.SetData(pp);
                    }

                    player._PlayList.RegistEvent();
                    setDataContext();

                    // Rebuilds playLists from the playlist that may have just been replaced, so
                    // playback uses the loaded items.
                    coverFrom_PlayList_2_ListPL_List();
                }
            }
            catch (Exception ex)
            {

            }
        }

        //设置数据来源
        private void setDataContext()
        {
            this.DataContext = player;
        }

        //注册事件
        private void registEvents()
        {
            //播放控制器事件
            this.Unloaded += OnUnloaded;

            // Each subscription targets the manager for this device only, so events from other
            // devices' managers never reach this control.
            HelperCollection.DicMsgManager[DevIP].PlayItemDoubleClicked += PlayItemDoubleClickedHandler;
            HelperCollection.DicMsgManager[DevIP].AddedSongItems += OnAddedSongItems;
            HelperCollection.DicMsgManager[DevIP].DeleteSongItemEvent += SongItemDeleteHandler;
            HelperCollection.DicMsgManager[DevIP].ClearSongItemsEvent += OnClearSongItemsEvent;
            HelperCollection.DicMsgManager[DevIP].OpenSongListEvent += OnOpenSongListEvent;
            HelperCollection.DicMsgManager[DevIP].PlayerSliderProgressChanged += OnPlayerSliderProgressChanged;

            //网络控制事件
            CommonMsgManager.PlayerMsgRecived += PlayerMsgRecivedHandler;

            //播放器属性事件
            if (player != null)
            {
                // Property-level events of the Player; PlayDeviceChangedHandler has an empty body
                // and MyPropertyChanged does nothing even when it matches.
                player.TackTypeChanged += TackTypeChangedHandler;
                player.MediaGuidChanged += PlayDeviceChangedHandler;
                player.PropertyChanged += MyPropertyChanged;
            }

            //应用程序
            Application.Current.Exit += OnAppExit;
        }

        //卸载事件
        private void unregistEvents()
        {
            // Also called from the Loaded handler before registEvents; removing a handler that is
            // not attached is a no-op for C# events, so this pairing keeps every handler attached
            // once.
            this.Unloaded -= OnUnloaded;
            // Guards the lookup here, so unloading after the device's manager has been removed
            // does not throw.
            if (HelperCollection.DicMsgManager.ContainsKey(DevIP))
            {
                HelperCollection.DicMsgManager[DevIP].PlayItemDoubleClicked -= PlayItemDoubleClickedHandler;
                HelperCollection.DicMsgManager[DevIP].AddedSongItems -= OnAddedSongItems;
                HelperCollection.DicMsgManager[DevIP].DeleteSongItemEvent -= SongItemDeleteHandler;
                HelperCollection.DicMsgManager[DevIP].ClearSongItemsEvent -= OnClearSongItemsEvent;
                HelperCollection.DicMsgManager[DevIP].OpenSongListEvent -= OnOpenSongListEvent;
                HelperCollection.DicMsgManager[DevIP].PlayerSliderProgressChanged -= OnPlayerSliderProgressChanged;
            }

            //网络控制事件
            CommonMsgManager.PlayerMsgRecived -= PlayerMsgRecivedHandler;

            //播放器属性事件
            if (player != null)
            {
                player.TackTypeChanged -= TackTypeChangedHandler;
                player.MediaGuidChanged -= PlayDeviceChangedHandler;
                player.PropertyChanged -= MyPropertyChanged;
            }

            //应用程序
            Application.Current.Exit -= OnAppExit;
        }

        //卸载
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Detaching on unload keeps static events such as CommonMsgManager.PlayerMsgRecived
            // from holding this control.
            unregistEvents();
        }

        //响应进度条进度改变
        private void OnPlayerSliderProgressChanged(object sender, NetEventArgs e)
        {
            // e.obj carries a percentage. For example, 25 on a 200-second track seeks to 200 × 25
            // / 100 = 50 seconds.
            double progress = double.Parse(e.obj.ToString());
            if (wavePlayer != null && audioFileReader != null)
            {
                // Locking the reader serialises the seek with releaseAudio, which locks the same
                // reader object before disposing it.
                lock (audioFileReader)
                {
                    audioFileReader.CurrentTime = TimeSpan.FromSeconds(audioFileReader.TotalTime.TotalSeconds * progress / 100);
                }
            }
        }

        //远程网络关控制消息
        private void PlayerMsgRecivedHandler(object sender, NetEventArgs e)
        {
            // Finds the DevManager.Demos entry whose device IP equals the sender's IP. When
            // nothing matches, FirstOrDefault returns a pair with a null Value and the message is
            // ignored.
            var devs = DevManager.Demos.FirstOrDefault((c) => { return c.Value != null && c.Value.Device.IPAddr.Equals(e.IP); });
            if (devs.Value != null && devs.Key.Equals(DevIP))
            {
                //响应解析后关控制消息
                PlayerControler pctrl = e.obj as PlayerControler;
                // Only messages aimed at the PLAYER target are handled; every case is marshalled
                // to the UI thread because each one touches buttons or the output.
                if (pctrl != null && pctrl.target == Enum_ControlTarget.PLAYER)
                {
                    switch (pctrl.controlType)
                    {
                        case Enum_ControlType.PLAY:
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // playPause queues its own dispatcher work, so the actual play
                                    // or pause runs one dispatcher turn later.
                                    playPause(true);
                                }));
                                break;
                            }
                        case Enum_ControlType.PAUSE:
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    playPause(false);
                                }));
                                break;
                            }
                        case Enum_ControlType.STOP:
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // PLAYNEXT makes OnPlaybackStopped clear the current list and
                                    // the index instead of moving on to another track.
                                    lock (stopRequest)
                                    {
                                        stopRequest = STOP.PLAYNEXT;
                                        StopPlay();
                                    }
                                }));
                                break;
                            }
                        case Enum_ControlType.PRE:
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // The button handlers ignore their arguments, so the remote
                                    // command reuses them with nulls.
                                    btn_pre_Click(null, null);
                                }));
                                break;
                            }
                        case Enum_ControlType.NETX:
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    btn_next_Click(null, null);
                                }));
                                break;
                            }
                        default:
                            break;
                    }
                }
            }
        }

        //打开歌曲列表
        private void OnOpenSongListEvent(object sender, NetEventArgs e)
        {
            // The song list was reloaded, so the lists are rebuilt and playback ends with PLAYNEXT
            // rather than continuing into possibly different items.
            coverFrom_PlayList_2_ListPL_List();
            lock (stopRequest)
            {
                stopRequest = STOP.PLAYNEXT;
                StopPlay();
            }
        }

        //响应清理所有播放曲目命令
        private void OnClearSongItemsEvent(object sender, NetEventArgs e)
        {
            // Same as opening a list: rebuild, then end playback with PLAYNEXT.
            coverFrom_PlayList_2_ListPL_List();

            lock (stopRequest)
            {
                stopRequest = STOP.PLAYNEXT;
                StopPlay();
            }
        }

        //响应播放曲目删除事件
        private void SongItemDeleteHandler(object sender, NetEventArgs e)
        {
            if (e.obj == null)
            {
                return;
            }

            PlayItem deletedItem = e.obj as PlayItem;

            if (deletedItem != null)
            {
                // Lists are rebuilt first. The index then moves down when the deleted item came
                // before the playing one; for example, playing 3 and deleting 1 gives playingIndex
                // 2.
                coverFrom_PlayList_2_ListPL_List();

                if (deletedItem.Index < GetPlayingIndex())
                {
                    playingIndex = GetPlayingIndex() - 1;
                }

                else if (GetCurrentPlayList().Key != null && GetPlayingIndex() == deletedItem.Index)
                {
                    // The playing item itself was deleted, so the index is stepped back one and
                    // playback is stopped. With stopRequest AUTO, addPlayItemFromHead adds one
                    // again and plays whatever item now has the deleted item's index.
                    lock (playingIndex)
                    {
                        playingIndex = GetPlayingIndex() - 1;
                    }

                    StopPlay();
                }
            }
        }

        //响应播放曲目添加事件
        private void OnAddedSongItems(object sender, NetEventArgs e)
        {
            // Additions need only a rebuild; the current index and playback are left alone.
            coverFrom_PlayList_2_ListPL_List();
        }

        //应用程序退出响应
        private void OnAppExit(object sender, ExitEventArgs e)
        {

            // Timers are stopped and disposed before the audio is released, so no tick runs
            // against a disposed reader.
            if (progressTimer != null)
            {
                progressTimer.Stop();
                progressTimer.Dispose();
                progressTimer = null;
            }

            if (autoPlayTimer != null)
            {
                autoPlayTimer.Stop();
                autoPlayTimer.Dispose();
                autoPlayTimer = null;
            }

            releaseAudio();
        }

        //响应音轨类型事件
        private void TackTypeChangedHandler(object sender, EventArgs e)
        {
            // The new track type arrives as the sender, not as the Player; a sender of any other
            // type makes this cast throw.
            Enum_TrackType m_TackType = (Enum_TrackType)sender;
            // Stored only while an output exists; DirectSoundOut_Init copies player.TrackType
            // whenever it creates a new output.
            if (wavePlayer != null)
            {
                lock (wavePlayer)
                {
                    // Kept beside the output (NAudio's output has no track type).
                    trackType = m_TackType;
                }
            }
        }

        //响应播放哪个属性改变
        private void MyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender != null && e.PropertyName == "DspRunOut")
            {
            }
        }

        //响应播放设备改变
        private void PlayDeviceChangedHandler(object sender, EventArgs e)
        {
        }

        //播放器初始化
        private void playerInit()
        {
            // Progress refreshes once per second; DirectSoundOut_Init starts the timer when an
            // output is created.
            progressTimer.Interval = 1000;
            progressTimer.Elapsed += ProgressTimer_Elapsed;

            coverFrom_PlayList_2_ListPL_List();

            // The first control created for an IP registers its Player; later controls for the
            // same IP leave that entry unchanged.
            if (!PlayerViewModel.DicPlayers.ContainsKey(DevIP))
            {
                PlayerViewModel.DicPlayers.Add(DevIP, player);
            }
        }

        //Dispatcher线程显示音频进度
        private void ProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer fires on a pool thread, so the UI-bound refresh is queued at
            // Background priority on the dispatcher.
            this.Dispatcher.BeginInvoke(
                    new Action(Refresh_label_time), DispatcherPriority.Background);
        }

        //进度框内容刷新  
        private void Refresh_label_time()
        {

            try
            {
                // Without a loaded track, the progress bar is reset to 0.
                if (wavePlayer != null && audioFileReader != null)
                {
                    lock (wavePlayer)
                    {
                        // A stopped output reports zero elapsed time even if the reader position
                        // is elsewhere.
                        TimeSpan currentTime = (wavePlayer.PlaybackState == PlaybackState.Stopped) ? TimeSpan.Zero : audioFileReader.CurrentTime;
                        if (!isProgressChanging)
                        {
                            // Skipped while isProgressChanging is true, so the bar is not
                            // overwritten during a drag. For example, 30 s of 120 s gives 25;
                            // Math.Min caps the value at 100.
                            player.PlayProgress = Math.Min(100, (float)(100 * currentTime.TotalSeconds / audioFileReader.TotalTime.TotalSeconds));
                        }
                        // Minutes and two-digit seconds; for example, 125.4 s is shown as "2:05".
                        player.CurrentTime = string.Format("{0}:{1:00}", (int)currentTime.TotalMinutes, currentTime.Seconds);

                        // The playing status is re-sent on every tick, not only when a track
                        // starts.
                        sendCurrentPlayItemStatus();

                    }
                }
                else
                {
                    player.PlayProgress = 0;
                }

                // Any exception in the refresh is swallowed, so a failed tick leaves the previous
                // display in place.
                return;
            }
            catch (Exception ex)
            {

            }
        }

        //上报当前播放曲目状态
        private void sendCurrentPlayItemStatus()
        {
            // Reports only when a list is selected and the playing index exists in it; at -1
            // nothing is sent.
            if (GetCurrentPlayList().Key != null)
            {
                if (GetCurrentPlayList().Value != null && GetCurrentPlayList().Value.ContainsKey(GetPlayingIndex()))
                {
                    SendPlayItemStatus(true, GetCurrentPlayList().Value[GetPlayingIndex()]);
                }
            }
        }

        //播放一个曲目
        private void playItem(PlayItem model)
        {
            // playItem passes only non-null items on to playFile.
            if (model == null)
            {
                return;
            }

            playFile(model);
        }

        //播放一个文件
        private void playFile(PlayItem model)
        {
            // Has two roles: with an existing output it resumes a paused track (model may then be
            // null), otherwise it loads and starts model.
            if (wavePlayer != null)
            {
                lock (wavePlayer)
                {
                    //暂停状态下自动播放则不接受新的请求，那是用户手动点击播放按钮后的暂停状态
                    if (wavePlayer.PlaybackState == PlaybackState.Playing)
                    {
                        // A request that arrives while a track is playing is ignored, whatever
                        // model was passed.
                        return;
                    }
                    //暂停状态直接播放
                    else if (wavePlayer.PlaybackState == PlaybackState.Paused)
                    {
                        // Resuming restarts autoPlayTimer only in auto-play mode, then checks the
                        // play button so its state matches.
                        if (player.IsAutoPlay && autoPlayTimer != null)
                        {
                            autoPlayTimer.Start();
                        }
                        wavePlayer.Play();

                        //播放按钮需要处于点击状态,这个时候播放按钮应该停留在点击状态的
                        btn_play.IsChecked = true;
                        return;
                    }
                }
            }

            // Reached with null when nothing is paused; there is then nothing to resume or start.
            if (model == null)
            {
                return;
            }

            //文件不存在
            if (!File.Exists(model.FilePath))
            {
                //使用倒计时代替UI线程上的睡眠延时阻碍
                bool keepCountDown = true;
                // Missing file: waits a little over 2000 ms while DispatcherHelper.DoEvents keeps
                // the UI pumping, reports the item, then moves on through addPlayItemFromHead.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                while (keepCountDown)
                {
                    DispatcherHelper.DoEvents();

                    long timePassingIn3000 = sw.ElapsedMilliseconds;
                    // The loop ends once more than 2000 ms have elapsed.
                    if (timePassingIn3000 > 2000)
                    {
                        keepCountDown = false;
                        sw.Stop();
                        sw.Reset();
                    }
                }

                // The status is sent with the success flag even though the file was missing.
                SendPlayItemStatus(true, model);
                // Advances by the automatic rule (next index or list end) regardless of
                // stopRequest.
                addPlayItemFromHead();


                return;
            }

            //设备不存在错误则重置音频设备
            try
            {
                // Releases the old reader and output first. If the device is missing it returns
                // without creating an output, so wavePlayer is null and the check below ends
                // playFile.
                DirectSoundOut_Init();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("DirectSoundOut_Init [{0}]！", ex.Message));
                return;
            }


            // Everything from opening the file to Play runs under the output's lock, so timer
            // refreshes and other stop calls wait for a consistent state.
            if (wavePlayer != null)
            {

                lock (wavePlayer)
                {
                    ISampleProvider sampleProvider = null;
                    //新文件打开失败将返回停止播放
                    try
                    {
                        // Also assigns audioFileReader and setVolume, which TotalTime and the
                        // volume call below depend on.
                        sampleProvider = ReturnSampleProvider(model.FilePath);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }


                    if (sampleProvider == null)
                    {
                        return;
                    }


                    // Total length in the same form as the elapsed time; for example, 245 s is
                    // shown as "4:05".
                    player.TotalTime = string.Format("{0}:{1:00}", (int)audioFileReader.TotalTime.TotalMinutes, audioFileReader.TotalTime.Seconds);
                    //开始播放，出异常将停止播放
                    try
                    {
                        // A failure here shows a message and returns with the output created but
                        // not playing.
                        wavePlayer.Init(sampleProvider);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(string.Format("DirectSoundOut_Init [{0}]！", ex.Message), "马上跳过");
                        return;
                    }

                    // Gain is divided by 100, so a Gain of 80 gives a channel volume of 0.8.
                    setVolume(player.Gain / 100f);

                    wavePlayer.Play();

                    // The index changes only after Play succeeds, so a failed attempt leaves the
                    // previous index in place.
                    lock (playingIndex)
                    {
                        playingIndex = model.Index;
                    }

                    SendPlayItemStatus(true, model);

                    // Shows the file name as the title of the bound Player.
                    this.player.Title = model.FileName;

                    //开启进度播放按钮显示
                    btn_play.IsChecked = true;
                }
            }
        }

        //播放曲目播放结束响应函数
        private void OnPlaybackStopped(object sender, StoppedEventArgs e)
        {
            // Runs after every stop of the output, whether the track ended or StopPlay was called;
            // releaseAudio unhooks it before its own Stop, so releasing never lands here.
            try
            {
                // Special case when the stop carries an exception from WindowsBase or with one
                // specific localized message: the audio is released, the handler waits about 2 s
                // while pumping the dispatcher, and the follow-up is reset to AUTO.
                if (e != null
                    && e.Exception != null
                    && e.Exception.Source != null
                    && (e.Exception.Source.Equals("WindowsBase") || (e.Exception.Message != null && e.Exception.Message.Equals("线程上下文中缺少相应的同步上下文。"))))
                {
                    //使用倒计时代替UI线程上的睡眠延时阻碍
                    bool keepCountDown = true;
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    releaseAudio();
                    while (keepCountDown)
                    {
                        DispatcherHelper.DoEvents();

                        long timePassingIn3000 = sw.ElapsedMilliseconds;
                        if (timePassingIn3000 > 2000)
                        {
                            keepCountDown = false;
                            sw.Stop();
                            sw.Reset();
                        }
                    }

                    lock (stopRequest)
                    {
                        stopRequest = STOP.AUTO;
                    }

                }

                // Runs on every stop before the follow-up is chosen.
                player.InitData();

                // Reports the item that just stopped with the failure flag, which marks it as no
                // longer playing.
                if (GetCurrentPlayList().Key != null && GetCurrentPlayList().Value != null && GetCurrentPlayList().Value.ContainsKey(GetPlayingIndex()))
                {
                    SendPlayItemStatus(false, GetCurrentPlayList().Value[GetPlayingIndex()]);
                }
                // AUTO advances, PLAYLAST steps back and then returns to AUTO, LOOP replays the
                // same index, and PLAYNEXT ends playback.
                switch (GetStopRequest())
                {
                    case STOP.AUTO:
                        {
                            addPlayItemFromHead();
                            break;
                        }
                    case STOP.PLAYLAST:
                        {
                            playPreviousItem();
                            lock (stopRequest)
                            {
                                stopRequest = STOP.AUTO;
                            }
                            break;
                        }
                    case STOP.LOOP:
                        {
                            // stopRequest stays LOOP, so the same item repeats until something
                            // changes the request.
                            StopPlay_Loop();
                            break;
                        }
                    case STOP.PLAYNEXT:
                        {
                            // Ending playback clears the selected list and resets the index to -1,
                            // so the next play starts from the first list and item 0.
                            lock (currentPlayList)
                            {
                                currentPlayList = new KeyValuePair<PlayList, Dictionary<int, PlayItem>>();
                            }
                            lock (playingIndex)
                            {
                                playingIndex = -1;
                            }

                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                btn_play.IsChecked = false;
                            }));


                            lock (stopRequest)
                            {
                                stopRequest = STOP.AUTO;
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {

            }
        }

        //自动播放
        private void addPlayItemFromHead()
        {
            // Example with 5 items: at index 2, 4 > 2, so item 3 plays. At index 4 the else branch
            // runs: SINGAL mode wraps to index 0, and any other mode clears the current list and
            // unchecks the play button.
            try
            {
                if (GetCurrentPlayList().Key != null)
                {
                    if (GetCurrentPlayList().Value != null && GetCurrentPlayList().Value.Count - 1 > GetPlayingIndex())
                    {
                        //当前播放曲目index加1
                        lock (playingIndex)
                        {
                            playingIndex = GetPlayingIndex() + 1;
                            //播放
                            if (GetCurrentPlayList().Value.ContainsKey(GetPlayingIndex()))
                            {
                                playItem(GetCurrentPlayList().Value[GetPlayingIndex()]);
                            }
                        }
                    }
                    else
                    {

                        lock (playingIndex)
                        {

                            playingIndex = -1;

                            //自动播放、曲目结束，则依次播放下一个曲目
                            if (GetCurrentPlayList().Key.PlayMode == EnumPlayMode.SINGAL)
                            {
                                playingIndex = GetPlayingIndex() + 1;
                                //播放
                                if (GetCurrentPlayList().Value != null && GetCurrentPlayList().Value.ContainsKey(GetPlayingIndex()))
                                {
                                    playItem(GetCurrentPlayList().Value[GetPlayingIndex()]);
                                }
                            }
                            //其他情况
                            else
                            {
                                lock (currentPlayList)
                                {
                                    currentPlayList = new KeyValuePair<PlayList, Dictionary<int, PlayItem>>();
                                }

                                this.Dispatcher.BeginInvoke(new System.Action(() =>
                                {
                                    btn_play.IsChecked = false;
                                }));
                            }


                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while advancing leaves playback ended, with the play button
                // unchecked.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    btn_play.IsChecked = false;
                }));
            }

        }

        //重复当前
        private void StopPlay_Loop()
        {
            // Replays the current index; nothing happens when the index is not in the list.
            if (GetCurrentPlayList().Value != null && GetCurrentPlayList().Value.ContainsKey(GetPlayingIndex()))
            {
                playItem(GetCurrentPlayList().Value[GetPlayingIndex()]);
            }
        }

        //播放上一首
        private void playPreviousItem()
        {
            // Steps back one and wraps from the first item to the last; with 5 items, index 0
            // becomes 4 and index 3 becomes 2.
            lock (playingIndex)
            {
                if (GetPlayingIndex() > 0)
                {
                    playingIndex = GetPlayingIndex() - 1;
                }
                else
                {
                    //已经是第一首则转到最后一首
                    playingIndex = GetCurrentPlayList().Value.Count - 1;
                }
            }

            if (GetCurrentPlayList().Value != null && GetCurrentPlayList().Value.ContainsKey(GetPlayingIndex()))
            {
                playItem(GetCurrentPlayList().Value[GetPlayingIndex()]);
            }
        }

        //播放或暂停（远程控制）
        private void playPause(bool isPlay)
        {
            // Remote play acts only while the button is unchecked. With no list selected it
            // selects the first built list and plays item 0; otherwise playFile(null) resumes a
            // paused output.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (isPlay)
                {
                    if (!btn_play.IsChecked.Value)
                    {
                        if (GetCurrentPlayList().Key == null)
                        {
                            if (playLists.Count > 0)
                            {
                                lock (currentPlayList)
                                {
                                    currentPlayList = playLists.FirstOrDefault();
                                }

                                if (GetCurrentPlayList().Key != null && GetCurrentPlayList().Value != null && GetCurrentPlayList().Value.Count > 0)
                                {
                                    if (GetCurrentPlayList().Value.ContainsKey(0))
                                    {
                                        playItem(GetCurrentPlayList().Value[0]);
                                    }
                                }

                            }

                        }
                        else
                        {
                            playFile(null);
                        }
                    }
                }
                else
                {
                    // Remote pause acts only while a track is playing; it also stops autoPlayTimer
                    // and unchecks the button.
                    if (wavePlayer != null && wavePlayer.PlaybackState == PlaybackState.Playing)
                    {
                        PauseAudio();
                        if (autoPlayTimer != null)
                        {
                            autoPlayTimer.Stop();
                        }
                        btn_play.IsChecked = false;
                    }
                }
            }));
        }

        //播放按钮单击：按按钮状态播放或暂停
        private void playOrPause()
        {
            // Queued on the dispatcher and reads IsChecked after the click has changed it:
            // unchecked means pause, checked means resume or start.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!btn_play.IsChecked.Value)
                {
                    //按钮已弹起，暂停正在播放的曲目
                    if (wavePlayer != null && wavePlayer.PlaybackState == PlaybackState.Playing)
                    {
                        PauseAudio();
                        if (autoPlayTimer != null)
                        {
                            autoPlayTimer.Stop();
                        }
                    }
                    return;
                }

                //已有当前列表则继续播放
                if (GetCurrentPlayList().Key != null)
                {
                    // Resumes when paused. When the output is playing or absent, playFile returns
                    // without starting anything.
                    playFile(null);
                    return;
                }

                // With no selected list, the first built list is selected and its item 0 plays.
                if (playLists.Count > 0)
                {
                    lock (currentPlayList)
                    {
                        currentPlayList = playLists.FirstOrDefault();
                    }

                    //从列表第一首开始播放
                    if (GetCurrentPlayList().Key != null && GetCurrentPlayList().Value != null && GetCurrentPlayList().Value.Count > 0
                        && GetCurrentPlayList().Value.ContainsKey(0))
                    {
                        playItem(GetCurrentPlayList().Value[0]);
                    }
                }
            }));
        }

        //暂停
        private void PauseAudio()
        {
            // The levels are zeroed because no more meter events arrive while paused.
            if (wavePlayer != null)
            {
                if (wavePlayer.PlaybackState == PlaybackState.Playing)
                {
                    wavePlayer.Pause();

                    player.LevelLeft = 0;
                    player.LevelRight = 0;
                }
            }
        }

        //请求停止当前曲目
        private void StopPlay()
        {
            // Without an output nothing is stopped, so OnPlaybackStopped does not run and the
            // stopRequest just set stays in place for the next stop.
            if (wavePlayer != null)
            {
                lock (wavePlayer)
                {
                    // Marks the stop as requested. OnPlaybackStopped then acts on stopRequest.
                    isManuStop = true;
                    wavePlayer.Stop();
                }
            }
        }


        /// <summary>
        /// Releases any previous output and reader, then looks up the device whose Guid matches
        /// player.MediaGuid. If it is missing, it shows an error and returns without an output.
        /// Otherwise it creates the output, resets stopRequest from the list's play mode, hooks
        /// OnPlaybackStopped and starts the progress timer.
        /// </summary>
        private void DirectSoundOut_Init()
        {
            //释放资源
            releaseAudio();

            // DirectSoundOut latency in milliseconds.
            int latency = 100;

            bool exist = false;

            // The matched device decides IsDVS: true when its description contains "DVS", false
            // otherwise.
            foreach (var device in DirectSoundOut.Devices)
            {
                if (player.MediaGuid.Equals(device.Guid))
                {
                    exist = true;

                    //通道重置--DVS
                    if (device.Description.IndexOf("DVS") > -1)
                    {
                        player.IsDVS = true;
                    }
                    else
                    {
                        player.IsDVS = false;
                    }

                    break;
                }
            }


            if (!exist)
            {
                // Uses the localized "strSND_No_Exist" resource when it exists, otherwise a
                // built-in text; either is filled with player.ChanName.
                object resObj = this.TryFindResource("strSND_No_Exist");
                //报错---设备不存在
                string messageInfo = String.Format(resObj == null ? "声音设备（{0}）不存在，请插入声卡后重新打开！" : resObj.ToString(), player.ChanName);
                var pw = new DSP.Theme.Controls.Dialogs.PopupWindow();
                pw.ShowMessage(messageInfo,
                    DSP.Protocol.EnumButtonStyle.OK, DSP.Protocol.EnumMessageType.ERROR);

                // releaseAudio has already cleared wavePlayer, so this StopPlay has no output to
                // stop, and stopRequest is left as PLAYNEXT.
                lock (stopRequest)
                {
                    stopRequest = STOP.PLAYNEXT;
                    StopPlay();
                }
                return;
            }

            wavePlayer = new DirectSoundOut(player.MediaGuid, latency);
            if (wavePlayer != null)
            {
                // Each new output starts from AUTO, or LOOP when the list's mode is LOOP,
                // overwriting any earlier request.
                lock (stopRequest)
                {
                    stopRequest = STOP.AUTO;
                }
                if (GetCurrentPlayList().Key != null)
                {
                    if (GetCurrentPlayList().Key.PlayMode == EnumPlayMode.LOOP)
                    {
                        stopRequest = STOP.LOOP;
                    }
                }
                lock (wavePlayer)
                {
                    trackType = player.TrackType;
                    // OnPlaybackStopped is attached to each new output; releaseAudio detaches it
                    // before stopping, so replacing an output does not trigger next-track logic.
                    wavePlayer.PlaybackStopped += OnPlaybackStopped;
                    if (progressTimer != null)
                    {
                        progressTimer.Start();
                    }

                }

            }

        }

        /// <summary>
        /// Tears down in order: unhook the stop handler, stop the output, dispose the reader and
        /// drop setVolume, then dispose the output. Exceptions are logged, not rethrown.
        /// </summary>
        private void releaseAudio()
        {
            try
            {
                if (wavePlayer != null)
                {
                    lock (wavePlayer)
                    {
                        // Detaching first means the Stop below does not run OnPlaybackStopped and
                        // start another track.
                        wavePlayer.PlaybackStopped -= OnPlaybackStopped;
                        lock (stopRequest)
                        {
                            wavePlayer.Stop();
                        }
                    }
                }
                if (audioFileReader != null)
                {
                    lock (audioFileReader)
                    {
                        audioFileReader.Dispose();
                        setVolume = null;
                        audioFileReader = null;
                    }
                }

                if (wavePlayer != null)
                {
                    lock (wavePlayer)
                    {
                        wavePlayer.Dispose();
                        wavePlayer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("releaseAudio " + ex.Message);
            }
        }

        //返回一个音频组件
        private ISampleProvider ReturnSampleProvider(String filePath)
        {
            // Builds the chain reader → SampleChannel → MeteringSampleProvider and returns the
            // meter as the provider the output plays from.
            audioFileReader = new AudioFileReader(filePath);

            // The second argument makes SampleChannel force stereo, so mono files also yield two
            // channels for the meter.
            SampleChannel sampleChannel = new SampleChannel(audioFileReader, true);
            sampleChannel.PreVolumeMeter += new EventHandler<StreamVolumeEventArgs>(SampleChannel_PreVolumeMeter);

            // The volume is set on this particular channel, so a later track's closure replaces
            // this one.
            setVolume = (float vol) =>
            {
                sampleChannel.Volume = vol;
            };

            MeteringSampleProvider meteringProvider = new MeteringSampleProvider((ISampleProvider)sampleChannel);

            // Meter readings feed the level display through MeteringSampleProvider_StreamVolume.
            meteringProvider.StreamVolume += new EventHandler<StreamVolumeEventArgs>(MeteringSampleProvider_StreamVolume);
            return meteringProvider;
        }

        void SampleChannel_PreVolumeMeter(object sender, StreamVolumeEventArgs e)
        {

        }


        //响应音量监视
        private void MeteringSampleProvider_StreamVolume(object sender, StreamVolumeEventArgs e)
        {
            // Queued on the dispatcher and uses player.TrackType to choose which channel peaks to
            // show, scaled to 0 to 100; a peak of 0.5 shows as 50. Any other track type leaves the
            // levels unchanged.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                //音频示波
                switch (player.TrackType)
                {
                    case Enum_TrackType.MONOLFET:
                        player.LevelLeft = e.MaxSampleValues[0] * 100;
                        player.LevelRight = 0;
                        break;
                    case Enum_TrackType.MONORIGHT:
                        player.LevelLeft = 0;
                        player.LevelRight = e.MaxSampleValues[1] * 100;
                        break;
                    case Enum_TrackType.STEREO_NORMAL:
                        player.LevelLeft = e.MaxSampleValues[0] * 100;
                        player.LevelRight = e.MaxSampleValues[1] * 100;
                        break;
                    default:
                        break;
                }

                
            }));

        }

        //播放按钮选中事件
        private void btn_pre_MouseEnter(object sender, RoutedEventArgs e)
        {
            // Hovering sets the pressed flags on both neighbour buttons and swaps the play icon
            // for the pause icon; MouseLeave undoes all of it.
            btn_pre.IsNextPressed = true;

            btn_next.IsPrePressed = true;          

            rect_play.Visibility = Visibility.Hidden;
            rect_pause.Visibility = Visibility.Visible;
        }

        //播放按钮取消选中事件
        private void btn_pre_MouseLeave(object sender, RoutedEventArgs e)
        {
            btn_pre.IsNextPressed = false;

            btn_next.IsPrePressed = false;

            rect_play.Visibility = Visibility.Visible;
            rect_pause.Visibility = Visibility.Hidden;
        }

        //设置获取播放文件列表
        private void coverFrom_PlayList_2_ListPL_List()
        {
            // Replaces playLists with one entry built from player._PlayList, keyed by each item's
            // Index; two items with the same Index make Dictionary.Add throw.
            lock (playLists)
            {

                playLists.Clear();

                Dictionary<int, PlayItem> songItems = new Dictionary<int, PlayItem>();
                foreach (var item in player._PlayList.ListItem)
                {
                    songItems.Add(item.Index, item);
                }

                playLists.Add(player._PlayList, songItems);

                // The current list is looked up again by Equals against the new key. If none
                // matches, FirstOrDefault gives the default pair and the current list becomes
                // unselected.
                if (GetCurrentPlayList().Key != null)
                {
                    lock (currentPlayList)
                    {
                        currentPlayList = playLists.FirstOrDefault(a => { return a.Key.Equals(GetCurrentPlayList().Key); });
                    }

                    if (GetCurrentPlayList().Key != null)
                    {
                        lock (stopRequest)
                        {
                            // The play mode is turned into the follow-up for the next stop: LOOP
                            // gives LOOP, and every other mode gives AUTO.
                            switch (GetCurrentPlayList().Key.PlayMode)
                            {
                                case EnumPlayMode.SINGAL:
                                    {
                                        stopRequest = STOP.AUTO;
                                        break;
                                    }
                                case EnumPlayMode.LOOP:
                                    {
                                        stopRequest = STOP.LOOP;
                                        break;
                                    }
                                default:
                                    {
                                        //不管什么值一律按自动处理
                                        stopRequest = STOP.AUTO;
                                        break;
                                    }
                            }

                        }
                    }
                }




            }


        }

        //播放曲目双击事件
        private void PlayItemDoubleClickedHandler(object sender, NetEventArgs e)
        {
            //针对某一个音频进行播放
            if (e.obj == null)
            {
                return;
            }

            try
            {
                // e.obj is expected to be an object array holding a PlayList and a PlayItem; a
                // first element of the wrong type throws, and the catch swallows it.
                object[] playAction = e.obj as object[];
                //遍历播放进度管理
                if (playAction != null && playAction.Length > 1)
                {
                    PlayList playList = (PlayList)playAction[0];
                    PlayItem clickedItem = playAction[1] as PlayItem;
                    if (clickedItem != null)
                    {

                        if (GetCurrentPlayList().Key != null && GetCurrentPlayList().Value != null)
                        {
                            if (GetCurrentPlayList().Value.ContainsKey(GetPlayingIndex()))
                            {
                                // Marks the item being replaced as not playing.
                                SendPlayItemStatus(false, GetCurrentPlayList().Value[GetPlayingIndex()]);
                            }
                        }


                        lock (currentPlayList)
                        {
                            // The current list is always the first built list; the PlayList passed
                            // in only needs to cast.
                            currentPlayList = playLists.First();
                        }

                        if (GetCurrentPlayList().Key != null)
                        {
                            lock (stopRequest)
                            {

                                //先重置，若不重置，且前一个类型为无限循环播放，会触发无限循环播放
                                stopRequest = STOP.AUTO;


                                // When a track is loaded, the index is set one before the clicked
                                // item and the track is stopped with AUTO, so addPlayItemFromHead
                                // adds one and plays the clicked item. For example, clicking index
                                // 4 sets 3, and 4 plays.
                                if (GetCurrentPlayList().Value != null && GetCurrentPlayList().Value.ContainsKey(GetPlayingIndex()))
                                {
                                    SendPlayItemStatus(false, GetCurrentPlayList().Value[GetPlayingIndex()]);
                                }

                                //未在播放则直接播放双击的文件
                                if (audioFileReader == null || GetPlayingIndex() < 0)
                                {
                                    // Nothing is loaded or the index is unset, so the clicked item
                                    // starts directly.
                                    playItem(clickedItem);
                                    return;
                                }

                                //挪动双击的文件为当前文件
                                playingIndex = clickedItem.Index - 1;

                                //请求下一个播放曲目
                                StopPlay();
                            }
                        }



                    }

                }
            }
            catch (Exception ex)
            {
            }
        }

        //发送播放曲目状态
        private void SendPlayItemStatus(bool isPlaying, PlayItem model)
        {
            // isPlaying becomes the Success or Failure code, and the item rides in obj to the
            // device's message manager.
            NetEventArgs netItem = new NetEventArgs();
            netItem.result = isPlaying ? strCode.Success : strCode.Failure;
            netItem.obj = model;
            HelperCollection.DicMsgManager[DevIP].NotifyMsg_SongPlaying(netItem);
        }

        //播放按钮单击响应
        private void btn_play_Click(object sender, RoutedEventArgs e)
        {
            // All logic is in playOrPause, which is queued on the dispatcher.
            playOrPause();
        }

        // 播放按钮鼠标按下
        private void OnPlayBtnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the press handled when auto-play is on with no selected list, or when there
            // are no items to play.
            if (player.IsAutoPlay && GetCurrentPlayList().Key == null)
            {
                e.Handled = true;
                return;
            }
            // Count == 0 short-circuits first, so FirstOrDefault().Value is read only when a list
            // exists.
            if (playLists.Count == 0 || playLists.FirstOrDefault().Value.Count == 0)
            {
                e.Handled = true;
                return;
            }
        }

        //Stop按钮单击响应
        private void StopPlaybackBtn_Click(object sender, RoutedEventArgs e)
        {
            // The stop button ends playback: PLAYNEXT clears the current list and index.
            lock (stopRequest)
            {
                stopRequest = STOP.PLAYNEXT;
                StopPlay();
            }
        }

        //播放器前一曲目响应
        private void btn_pre_Click(object sender, RoutedEventArgs e)
        {
            // Previous works only while a track is playing or paused; PLAYLAST makes
            // OnPlaybackStopped step back.
            if (wavePlayer == null || wavePlayer.PlaybackState == PlaybackState.Stopped)
            {
                return;
            }

            lock (stopRequest)
            {
                stopRequest = STOP.PLAYLAST;
                StopPlay();
            }
        }

        //播放器后一曲目响应
        private void btn_next_Click(object sender, RoutedEventArgs e)
        {
            // Remote NETX reaches btn_next_Interval through this handler.
            btn_next_Interval();
        }

        //播放器后一曲目
        private void btn_next_Interval()
        {
            if (wavePlayer == null || wavePlayer.PlaybackState == PlaybackState.Stopped)
            {
                return;
            }

            // At the last item the index becomes -1, so the AUTO follow-up plays item 0. With 5
            // items, index 4 becomes -1, then item 0 plays.
            if ((GetCurrentPlayList().Key != null && GetCurrentPlayList().Value != null) && GetPlayingIndex() >= GetCurrentPlayList().Value.Count - 1)
            {
                //最后一个文件的next发送完成状态
                if (GetCurrentPlayList().Value != null && GetCurrentPlayList().Value.ContainsKey(GetPlayingIndex()))
                {
                    SendPlayItemStatus(false, GetCurrentPlayList().Value[GetPlayingIndex()]);
                }
                lock (playingIndex)
                {
                    playingIndex = -1;
                }
            }
            lock (stopRequest)
            {
                // AUTO replaces any LOOP request, so Next advances even in loop mode.
                stopRequest = STOP.AUTO;
                StopPlay();
            }
        }

        //双击播放,添加并播放
        private void Element_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button double click raises PlaylistClicked, and only then is the event
            // marked handled.
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                if (PlaylistClicked != null)
                {
                    PlaylistClicked(null, null);
                    e.Handled = true;
                }
            }
        }

        //增益改变响应
        private void c_slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Reads player.Gain rather than e.NewValue, and applies it only while a track is
            // loaded.
            if (setVolume != null)
            {
                setVolume(player.Gain / 100f);
            }
        }

        //释放资源
        public void Dispose()
        {
            // StopPlay triggers OnPlaybackStopped with whatever stopRequest holds, then both
            // timers are stopped and disposed.
            StopPlay();
            progressTimer.Stop();
            progressTimer.Dispose();
            autoPlayTimer.Stop();
            autoPlayTimer.Dispose();
        }
    }

    /// <summary>
    /// 曲目停止后的动作：AUTO 自动下一首，PLAYLAST 上一首，LOOP 重复当前，PLAYNEXT 结束播放
    /// </summary>
    public enum STOP
    {
        /// <summary>
        /// Set on each new output unless the list mode is LOOP, and by Next and the double-click
        /// path.
        /// </summary>
        AUTO,
        /// <summary>
        /// Set by the stop button, remote STOP, list open or clear, and a missing device.
        /// </summary>
        PLAYNEXT,
        /// <summary>
        /// Set by DirectSoundOut_Init and coverFrom_PlayList_2_ListPL_List when the list mode is
        /// LOOP.
        /// </summary>
        LOOP,
        /// <summary>
        /// Set only by btn_pre_Click; OnPlaybackStopped returns the request to AUTO after stepping
        /// back.
        /// </summary>
        PLAYLAST
    }
}
