/*
 * Shows one song row in a player's playlist and keeps its playing indicator and missing-file state
 * up to date. When the DataContext changes, the row moves its SongPlaying subscription to the
 * message manager keyed by the item's DevIP. Each event is handed to the UI dispatcher, matched to
 * this row by song Index, and then sets IsPlaying and the missing-file visuals. Loaded caches the
 * model and does the first file check. Delete removes the item from the device's play list and
 * then raises a delete notification through the same manager.
 */
using NAudio.Wave;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme;
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.View.Player
{
    /// <summary>
    /// us_playlistItem.xaml 的交互逻辑
    /// </summary>
    public partial class us_playlistItem : UserControl
    {
        /// <summary>
        /// Assigned from DataContext only on the first Loaded, and never replaced on later
        /// DataContext changes.
        /// </summary>
        PlayItem _model;

        public us_playlistItem()
        {
            InitializeComponent();
            Init();
        }
        void Init()
        {
            DataContextChanged += PlayItem_DataContextChanged;
        }

        private void PlayItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var old_player = e.OldValue as PlayItem;
            if (old_player != null)
            {
                // Detaches from the previous item's device manager so the row stops reacting to
                // that device's events.
                HelperCollection.DicMsgManager[old_player.DevIP].SongPlaying -= PlayerViewModel_SongPlaying;
            }
            var new_player = this.DataContext as PlayItem;
            if (new_player != null)
            {
                // Removing before adding leaves at most one attachment of this handler when the
                // same device's item is assigned again.
                HelperCollection.DicMsgManager[new_player.DevIP].SongPlaying -= PlayerViewModel_SongPlaying;
                HelperCollection.DicMsgManager[new_player.DevIP].SongPlaying += PlayerViewModel_SongPlaying;
            }
        }

        void UnInit()
        {
            DataContextChanged -= PlayItem_DataContextChanged;
        }

        private void PlayerViewModel_SongPlaying(object sender, NetEventArgs e)
        {
            if (e.obj == null)
                return;
            // BeginInvoke queues the work on the UI thread without blocking the raiser, because
            // the handler touches controls and bound model state.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // _model is only set in Loaded_state, so events that arrive before the row is
                // loaded are ignored.
                if (_model == null)
                    return;
                var song = e.obj as PlayItem;
                // Rows are matched by song Index, so every row receives every event but only the
                // matching row updates.
                if (song != null && song.Index.Equals(this._model.Index))
                {
                    // Complete shows the indicator and Failure hides it; any other code leaves
                    // IsPlaying unchanged, but the file check below still runs.
                    switch (e.result)
                    {
                        case Protocol.strCode.Complete:
                            _model.IsPlaying = Visibility.Visible;
                            break;
                        case Protocol.strCode.Failure:
                            _model.IsPlaying = Visibility.Hidden;
                            break;
                        default:
                            break;
                    }
                    // This check runs after the switch, so a missing file overrides a Complete
                    // result and hides the indicator again.
                    if (!System.IO.File.Exists(song.FilePath))
                    {
                        grid_fileStatus.Visibility = Visibility.Visible;
                        _model.IsPlaying = Visibility.Hidden;
                        label_fileName.Foreground = new SolidColorBrush(Colors.Gray);
                        // TryFindResource yields null when no "FileNoExist" resource is in scope,
                        // which falls back to the literal English text.
                        var text = this.TryFindResource("FileNoExist");
                        btn_openFolder.ToolTip = text==null?"File no found":text.ToString();
                    }
                    else
                    {
                        grid_fileStatus.Visibility = Visibility.Hidden;
                        label_fileName.Foreground = new SolidColorBrush(Colors.White);
                        btn_openFolder.ToolTip = null;
                    }
                }
            }));
        }

        private void btn_delete_Click(object sender, RoutedEventArgs e)
        {
            var player = (PlayItem)this.DataContext;
            if (player != null)
            {
                // The list and the manager are looked up by the cached model's DevIP, while the
                // item removed and reported is the current DataContext.
                PlayerViewModel.DicPlayers[_model.DevIP]._PlayList.ListItem.Remove(player);
                NetEventArgs e2 = new NetEventArgs();
                e2.obj = player;
                e2.result = Protocol.strCode.Complete;
                HelperCollection.DicMsgManager[_model.DevIP].NotifyMsg_DeleteSongItem(e2);
            }
        }

        private void btn_openFolder_Click(object sender, RoutedEventArgs e)
        {
            var item = this.DataContext as PlayItem;
            if (item != null)
            {
                // Keeps everything before the last backslash, so "C:\Music\a.mp3" opens "C:\Music"
                // in Explorer.
                System.Diagnostics.Process.Start("Explorer.exe", item.FilePath.Remove(item.FilePath.LastIndexOf("\\")));
            }

        }

        private void Loaded_state(object sender, RoutedEventArgs e)
        {
          
            // Later Loaded events keep the first cached model.
            if (_model == null)
                _model = (PlayItem)this.DataContext;
            // Only the missing-file state is applied here; resetting to the present-file look
            // happens in the SongPlaying handler.
            if (!System.IO.File.Exists(_model.FilePath))
            {
                grid_fileStatus.Visibility = Visibility.Visible;
                _model.IsPlaying = Visibility.Hidden;
                label_fileName.Foreground = new SolidColorBrush(Colors.Gray);
                var text = this.TryFindResource("FileNoExist");
                btn_openFolder.ToolTip = text == null ? "File no found" : text.ToString();
            }
        }

        /// <summary>
        /// While hovered, the config buttons replace the time label; MouseLeave swaps them back.
        /// </summary>
        private void mainBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            wrapPannel_config.Visibility = Visibility.Visible;
            label_time.Visibility = Visibility.Hidden;
        }

        private void mainBorder_MouseLeave(object sender, MouseEventArgs e)
        {
            wrapPannel_config.Visibility = Visibility.Hidden;
            label_time.Visibility = Visibility.Visible;
        }
    }
}
